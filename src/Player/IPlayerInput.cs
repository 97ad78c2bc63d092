namespace Cyvezo.InfiniteRunner.Player
{
    /// <summary>
    /// Player input; it follows the game through the listener callbacks, and OnGamePause also locks
    /// and unlocks it (GameAbstract.ActiveInput).
    /// </summary>
    public interface IPlayerInput : IGameListener
    {
    }
}
