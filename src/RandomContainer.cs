/*
 * Draws one of the given entries by weight through WeightRandomHelper and returns its reference
 * ID.
 */
using System.Linq;

namespace Cyvezo.InfiniteRunner
{
    public class RandomContainer
    {
        public RandomContainer()
        {
        }

        public int Spawn(IRandomData[] datas)
        {
            return WeightRandomHelper.GetInstance().GetRandomSingle(datas.ToList()).referenceID;
        }
    }
}
