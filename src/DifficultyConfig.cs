/*
 * Scene component holding the guide difficulty, the platform used on death and the ordered
 * difficulty levels that DifficultyManager steps through.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    [System.Serializable]
    public class DifficultyConfig : MonoBehaviour
    {
        public DifficultyRandomData GuideDifficulty;
        public PlatformGroupContainer DiePlatform;
        public DifficultyRandomData[] DifficultyGroup;
    }
}
