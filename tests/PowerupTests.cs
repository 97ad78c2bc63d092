/*
 * Checks power-ups from pick-up to expiry through PlayerPowerupManager, the singleton that the
 * Powerups property returns. Some are taken from a G or H cell on the track, and others are turned
 * on directly with Active. The tests then read IsActive, the game's GodMode flag, the runner's
 * collider, scale and height, and the PowerupChanged and behaviour events.
 */
using System.Collections.Generic;
using Cyvezo.InfiniteRunner;
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.Player;
using Cyvezo.InfiniteRunner.Player.Powerup.Implements;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Power-ups: pick-up, duration, pause, the controllers' effects.
    /// </summary>
    public class PowerupTests : GameTest
    {
        private const string Empty = "... ... ... ... ... ...";

        private static PlayerPowerupManager Powerups
        {
            get { return PlayerPowerupManager.GetInstance(); }
        }

        [Fact]
        public void PickupActivatesItsControllerForItsDuration()
        {
            // The behaviour handler is attached before the intro, so the prop behaviour raised by
            // the pick-up is caught.
            Start(true, Empty, ".G. ... ... ... ... ...");
            List<BebaviorType> behaviours = new List<BebaviorType>();
            GameBebaviorManager.GetInstance().GameBebaviorHandler += (type, count) => behaviours.Add(type);
            RunIntro();
            RunTo(33);
            Assert.True(Powerups.IsActive(PowerUpType.God));
            Assert.True(((GameAbstract)Game).GodMode);
            // While God is on, GodMode is set and the runner's capsule is a trigger. A little over
            // 5 s later both are cleared.
            Assert.True(Player.GetComponent<CapsuleCollider>().isTrigger);
            Assert.Equal(new[] { BebaviorType.prop }, behaviours);
            // The pick-up adds exactly one GodModeController under the runner.
            Assert.Single(Player.GetComponentsInChildren<GodModeController>());

            Seconds(5.1f);
            Assert.False(Powerups.IsActive(PowerUpType.God));
            Assert.False(((GameAbstract)Game).GodMode);
            Assert.False(Player.GetComponent<CapsuleCollider>().isTrigger);
        }

        [Fact]
        public void ReactivationAddsTheTimeLeftAndPauseHoldsTheTimer()
        {
            Start(true, Empty);
            RunIntro();
            // 10 s, and 4 s later 10 s more: 16 s from then
            Powerups.Active(PowerUpType.CoinMultiple_2);
            Seconds(4);
            Powerups.Active(PowerUpType.CoinMultiple_2);
            Game.Pause(true);
            Seconds(10);
            Game.Pause(false);
            // The 10 s pause does not count. So 15.5 s after resuming the power-up is still on,
            // and at 16.5 s it is off.
            Seconds(15.5f);
            Assert.True(Powerups.IsActive(PowerUpType.CoinMultiple_2));
            Seconds(1);
            Assert.False(Powerups.IsActive(PowerUpType.CoinMultiple_2));
            // Reactivation reuses the one controller instead of adding another, inactive ones
            // included.
            Assert.Single(Player.GetComponentsInChildren<MultipleNumController>(true));
        }

        [Fact]
        public void GodAndSuperGodExcludeEachOther()
        {
            Start();
            Powerups.Active(PowerUpType.God);
            Powerups.Active(PowerUpType.SuperGod);
            Assert.False(Powerups.IsActive(PowerUpType.God));
        }

        [Fact]
        public void GodModeCanGrowAndShrinkBack()
        {
            Build();
            // isBig and ChangeSizeTime are set on the configured God controller before Activate.
            GodModeController god = (GodModeController)Scene.Entry.powerups.Find(p => p.type == PowerUpType.God);
            god.isBig = true;
            god.ChangeSizeTime = 1;
            Activate();
            RunIntro();
            Powerups.Active(PowerUpType.God);
            Seconds(3.5f);
            // The runner grows past scale 2 and is back to 1 by the end of the 5 s power-up.
            Assert.True(Player.Trans.localScale.x > 2);
            Seconds(1.6f);
            Assert.Equal(1f, Player.Trans.localScale.x);

            // Ended before the timed shrink: the end itself shrinks the runner
            Powerups.Active(PowerUpType.God);
            Seconds(2);
            Assert.True(Player.Trans.localScale.x > 1.5f);
            Powerups.Deactive(PowerUpType.God);
            Assert.Equal(1f, Player.Trans.localScale.x);
        }

        [Fact]
        public void StartBuffFromTheConfigIsActiveFromTheStart()
        {
            Build();
            // startBuffId takes the PowerUpType value as an int. The buff is on right after
            // Activate and doubles CoinAddtion.
            Scene.Entry.startBuffId = (int)PowerUpType.CoinMultiple_2;
            Activate();
            Assert.True(Powerups.IsActive(PowerUpType.CoinMultiple_2));
            Assert.Equal(2f, Powerups.GetRideMultiple(PowerUpOperateType.CoinAddtion));
        }

        [Fact]
        public void SuperJumpJumpsOnItsCurve()
        {
            Start();
            RunIntro();
            Powerups.Active(PowerUpType.SuperJump);
            // With SuperJump on, the peak over 60 frames is between 3.5 and 4.5, and the runner is
            // back on the ground by then.
            Press(KeyCode.UpArrow);
            float top = 0;
            for (int i = 0; i < 60; i++)
            {
                Frames(1);
                top = Mathf.Max(top, Player.Trans.position.y);
            }
            Assert.InRange(top, 3.5f, 4.5f);
            Assert.Equal(0f, Player.Trans.position.y, 3);
        }

        [Fact]
        public void HPReplyIsReportedAndUsedUp()
        {
            Start(true, Empty, ".H. ... ... ... ... ...");
            List<object> hp = new List<object>();
            Game.PowerupChanged += (type, data) =>
            {
                if (type == PowerUpOperateType.HPAddtion)
                    hp.Add(data);
            };
            RunIntro();
            RunTo(33);
            // HPReply reports 1 as its HPAddtion data and does not stay active.
            Assert.Equal(new object[] { 1 }, hp);
            Assert.False(Powerups.IsActive(PowerUpType.HPReply));
        }
    }
}
