/*
 * Gameplay screen whose only member is its power-up UI.
 */
namespace Cyvezo.InfiniteRunner.UI
{
    /// <summary>
    /// 无尽跑酷游戏画面
    /// </summary>
    public interface IGamePlayUI
    {
        IPowerupUI PowerupUI { get; }
    }
}
