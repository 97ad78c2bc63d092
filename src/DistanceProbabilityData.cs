/*
 * Empty component with no fields or methods.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public class DistanceProbabilityData : MonoBehaviour
    {
    }
}
