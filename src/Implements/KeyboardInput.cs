using UnityEngine;

namespace Cyvezo.InfiniteRunner.Implements
{
    /// <summary>
    /// Arrow keys: left and right change lane, up jumps, down slides. No key is taken while the
    /// game is paused, failed or over, or while the game locks input.
    /// </summary>
    public class KeyboardInput : PlayerInputAbstract
    {
        private bool mInputActive;

        public override bool CanReg
        {
            get { return Controller != null; }
        }

        protected override void onStartGame()
        {
            mInputActive = true;
        }

        protected override void onPauseGame(bool pause)
        {
            mInputActive = !pause;
        }

        protected override void onGameFail()
        {
            mInputActive = false;
        }

        protected override void onGameRevive()
        {
            mInputActive = true;
        }

        protected override void onGameOver()
        {
            mInputActive = false;
        }

        protected override void onUpdate()
        {
            base.onUpdate();
            if (!mInputActive || Controller == null)
                return;

            if (Input.GetKeyDown(KeyCode.LeftArrow))
                Controller.ChangeSlot(false);
            else if (Input.GetKeyDown(KeyCode.RightArrow))
                Controller.ChangeSlot(true);

            if (Input.GetKeyDown(KeyCode.UpArrow))
                Controller.Jump(false);
            else if (Input.GetKeyDown(KeyCode.DownArrow))
                Controller.Slide();
        }
    }
}
