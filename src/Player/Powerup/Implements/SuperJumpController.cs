/*
 * A powerup that supplies a curve-based jump processor built from its inspector settings. The
 * processor is created on the first request using the player's controller and is reused
 * afterwards. Settings changed after that first call therefore do not reach the processor.
 */
using Cyvezo.InfiniteRunner;
using Cyvezo.InfiniteRunner.Player;
using Cyvezo.InfiniteRunner.Player.Powerup;
using UnityEngine;
using Cyvezo.InfiniteRunner.Player.DefaultImplements;

namespace Cyvezo.InfiniteRunner.Player.Powerup.Implements
{
    public class SuperJumpController : PowerupControllerAbstract
    {
        public float height;
        public float Jumpduration;
        public float advancedHeight;
        public AnimationCurve curve;
        CurveJump mProcessor;
        public SuperJumpController()
        {
        }

        public override IJumpProcessor GetSuperJumpProcessor()
        {
            if (mProcessor == null)
            {
                mProcessor = new CurveJump(this.Player.Controller, height, Jumpduration, curve, advancedHeight);

            }
            return mProcessor;
        }
    }

}
