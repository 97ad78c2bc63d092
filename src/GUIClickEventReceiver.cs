/*
 * Lets a keyboard key trigger a game-flow action on the current game, such as start, restart,
 * pause or resume. Awake leaves the component enabled only in Windows editor, player or web player
 * builds, and only when a key other than KeyCode.None is set; elsewhere Update never runs.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public class GUIClickEventReceiver : MonoBehaviour
    {
        public GUIClickType clickType ;
        public KeyCode keyTrigger = (KeyCode)0;

        private void Awake()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    if (keyTrigger != (KeyCode)0)
                        this.enabled = true;
                    else
                        this.enabled = false;
                    break;
                default:
                    this.enabled = false;
                    break;
            }
        }

        void Update()
        {
            if (Input.GetKeyDown(this.keyTrigger))
            {
                OnClick();
            }
        }

        /// <summary>
        /// MainMenu ends the game at once instead of after the frame, and MainMenuRestart resets
        /// the game without starting it; a click type not listed here does nothing.
        /// </summary>
        private void OnClick()
        {
            IGame game = IREntry.Instance.GameManager.CurrentGame;
            switch (clickType)
            {
                case GUIClickType.StartGame:
                    game.StartGame(false);
                    break;
                case GUIClickType.Restart:
                    game.RestartGame();
                    break;
                case GUIClickType.MainMenu:
                    game.GameOver(false);
                    break;
                case GUIClickType.MainMenuRestart:
                    game.Reset();
                    break;
                case GUIClickType.Pause:
                    game.Pause(true);
                    break;
                case GUIClickType.Resume:
                    game.Pause(false);
                    break;
            }
        }
    }
}
