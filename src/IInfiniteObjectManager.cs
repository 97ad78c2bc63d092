/*
 * Declares an empty interface in the runner namespace; it has no members to implement.
 */
namespace Cyvezo.InfiniteRunner
{
    public interface IInfiniteObjectManager
    {
    }
}
