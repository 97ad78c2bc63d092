/*
 * Game-rule service that records collected items by effect category and value, and reports whether
 * a revive is allowed.
 */
using Cyvezo.InfiniteRunner.Entity;

namespace Cyvezo.InfiniteRunner.Service
{
    public interface IGameService
    {
        void AddCollected(PowerUpOperateType type, int value);

        /// <summary>
        /// 是否能够复活
        /// </summary>
        bool CanRevive { get; }
    }
}
