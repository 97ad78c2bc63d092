/*
 * Screen contract: it shows the gameplay, game-over, main-menu and pause screens, updates score,
 * speed and coins, and reaches the power-up UI.
 */
namespace Cyvezo.InfiniteRunner.UI
{
    public interface IGUIManager
    {
        IGamePlayUI GamePlayUI { get; }

        void ShowGamePlay();

        void GameOver();

        void ShowGameOver();

        void ShowMainMenu();

        void ShowPause();

        void SetScore(int score);

        void SetSpeed(float speed);

        void CoinUpdated(int coinValue);
    }
}
