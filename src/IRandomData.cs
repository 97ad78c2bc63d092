/*
 * A weighted item that WeightRandomHelper can draw, with an added referenceID.
 */
using Cyvezo.Common.Utilities;

namespace Cyvezo.InfiniteRunner
{
    public interface IRandomData : IWeightObject
    {
        int referenceID { get; }
    }
}
