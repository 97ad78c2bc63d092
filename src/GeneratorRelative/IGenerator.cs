/*
 * Contract for the track generator: the spacing between lanes, updates for each forward move, and
 * an event raised when the run crosses from one section to another.
 */
namespace Cyvezo.InfiniteRunner.GeneratorRelative
{
    public interface IGenerator
    {
        float SlotDistance { get; }

        void OnMove(float moveDistance);

        event OnSectionChangeHandler OnSectionChange;
    }

    public delegate void OnSectionChangeHandler(bool isSceneObject, int fromSection, int toSection, float distance);
}
