/*
 * Player data store; its only member is a write-only Speed value.
 */
using Cyvezo.Common.DAO;
using Cyvezo.InfiniteRunner.Entity;

namespace Cyvezo.InfiniteRunner.DAO
{
    public interface IPlayerDAO : IDaoBase
    {
        float Speed { set; }
    }
}
