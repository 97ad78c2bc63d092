/*
 * Holds a maximum collision count given through Init; Approach returns false.
 */
using UnityEngine;
namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// 追兵控制脚本
    /// 追兵进场时自动执行
    /// 追兵离开时自动销毁
    /// </summary>
    class ChaseController:MonoBehaviour
    {
        private int _maxCollisionCount;
        
        public void Init(int maxCollisionCount)
        {
            _maxCollisionCount = maxCollisionCount;
        }

        // 靠近，用于玩家绊倒的情形
        public bool Approach()
        {
            return false;
        }
    }
}
