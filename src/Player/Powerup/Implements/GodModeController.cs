/*
 * God-mode powerup. While it is active, it sets the game's GodMode flag, which makes
 * ObstacleCollision ignore hits, turns the player collider into a trigger, and can show the god
 * effect and switch input off. When isBig is set, the player also grows, and Update moves
 * localScale toward the target. FixedUpdate starts shrinking once the remaining time reaches
 * ChangeSizeTime, and deactivation restores the scale, the collider and the flags.
 */
using Cyvezo.InfiniteRunner;
using Cyvezo.InfiniteRunner.Player;
using Cyvezo.InfiniteRunner.Player.Powerup;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player.Powerup.Implements
{
    public class GodModeController : PowerupControllerAbstract
    {
        public bool isBig = false;
        public bool isHaveEffect = false;
        public float ChangeSizeTime;
        public bool IsActiveMouse = false;
        public float Scale =3;
        GameAbstract mGame;
        PlayerControllerAbstract _player;
        Vector3 target;
        CapsuleCollider _collider=null;
        float startRadius=1;
        bool isCheack =false;
        bool isChangeing = false;
        float  speed =1;
        public GodModeController()
        {
        }

        protected override void onInit()
        {
            base.onInit();
            // Works only with a PlayerControllerAbstract. Otherwise _player stays null and
            // activation and deactivation do nothing.
            if (this.Player is PlayerControllerAbstract)
            {
                _player = this.Player as PlayerControllerAbstract;
                mGame = _player.Game as GameAbstract;
               _collider = _player.GetComponent<CapsuleCollider>();
                // The original radius is saved so shrinking can restore it.
                if(_collider != null)  startRadius =_collider.radius;
            }
        }

        protected override void onActivate()
        {
            base.onActivate();
            if (_player == null || mGame == null)
                return;
            mGame.GodMode = true;
            if(_collider != null) _collider.isTrigger =true;
            if(isHaveEffect)  _player.SetGodEffect(true);
            // Does nothing unless isBig is set.
            PlayChangeSize(true);
            if (IsActiveMouse)
                mGame.ActiveInput(false);
        }
		
		protected override void onDeactive()
        {
            base.onDeactive();
            if (_player == null || mGame == null)
                return;
            PlayChangeSize(false);
            // The controller is turned off next, so no Update finishes the shrink.
            if (isBig) Player.Trans.localScale = Vector3.one;
            mGame.GodMode = false;
            if (_collider != null) _collider.isTrigger = false;
            if (isHaveEffect) _player.SetGodEffect(false);
            if (IsActiveMouse)
                mGame.ActiveInput(true);
        }

        protected override void onFixedUpdate()
        {
            base.onFixedUpdate();
            if (!isCheack)
                return;
            // isCheack becomes true only once growth starts. With ChangeSizeTime 1, shrinking
            // begins when 1 second remains, and PlayChangeSize(false) then clears isCheack, which
            // stops this check.
            if (GetLeftTime() <= ChangeSizeTime)
                PlayChangeSize(false);
        }

        private void PlayChangeSize(bool big) {
            if (!isBig) return;
            if (!big)
            {
                target = Vector3.one;
                 isChangeing = true;
                // Shrinking runs at speed 6, much faster than growing at 0.5.
                speed = 6;
                if (_collider != null) _collider.radius = startRadius;
            }
            else {
                 target = Vector3.one * Scale;
                 isChangeing = true;
                speed = 0.5f;
                // The radius is fixed at 3 while big, whatever Scale is.
                if (_collider != null) _collider.radius = 3f;
            }
            isCheack = big;
        }


        protected override void onUpdate() {
            base.onUpdate();
            if (!isChangeing)
                return;
            ChangeingBig();
        }
        private void ChangeingBig() {
            Vector3 scale = Player.Trans.localScale;
            // Each frame covers the fraction deltaTime * speed of the remaining gap. Growing from
            // 1 to 3 at speed 0.5 and deltaTime 0.02 gives 1.02 after the first frame, and the
            // scale snaps to the target once within 0.1 of it.
            Vector3 change = (target - Player.Trans.localScale) * Time.deltaTime * speed;
            if (Mathf.Abs(Vector3.Distance(scale, target))<=0.1f)
            {
                scale = target;
                isChangeing = false;
            }
            else {
                scale += change;
            }
            Player.Trans.localScale = scale;
        }
    }

}
