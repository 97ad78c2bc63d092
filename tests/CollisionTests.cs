/*
 * Checks what the runner meets on the track by driving a built game frame by frame through the
 * GameTest helpers. Each test lays out track strings, and startRunning hooks the hit and behaviour
 * events before the intro, so mHits and mBehaviours record every event of the run. The asserts
 * then read speed, camera position, counters and the DAO.
 */
using System.Collections.Generic;
using Cyvezo.InfiniteRunner;
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Obstacles, coins and boxes on the track.
    /// </summary>
    public class CollisionTests : GameTest
    {
        /// <summary>
        /// Six groups of three dots with nothing in them. It is passed first so that the item under
        /// test lies on the following track string.
        /// </summary>
        private const string Empty = "... ... ... ... ... ...";
        /// <summary>
        /// Counts OnObstacleCollision events. xUnit makes a new instance for each test, so the
        /// count starts at zero every time.
        /// </summary>
        private int mHits;
        private List<BebaviorType> mBehaviours = new List<BebaviorType>();

        /// <summary>
        /// The handlers are added after Start, once Player exists, and before RunIntro, so no event
        /// of the run is missed.
        /// </summary>
        private void startRunning(bool returningPlayer, params string[] track)
        {
            Start(returningPlayer, track);
            Player.OnObstacleCollision += (obstacle, position) => mHits++;
            GameBebaviorManager.GetInstance().GameBebaviorHandler += (type, count) => mBehaviours.Add(type);
            RunIntro();
        }

        [Fact]
        public void ObstacleHitStumblesShakesTheCameraAndCountsABlock()
        {
            startRunning(true, Empty, "... .O. ... ... ... ...");
            RunTo(37f);
            Assert.Equal(1, mHits);
            // A hit drops the speed more than 2 below the original and shakes the camera sideways,
            // and the game goes on.
            Assert.True(Player.ForwardSpeed < Player.OriginalForwardSpeed - 2);
            Assert.NotEqual(0f, Scene.Cam.transform.position.x);
            Assert.Equal(new[] { BebaviorType.block }, mBehaviours);
            Assert.True(Game.IsActive);

            // After 0.6 s the speed is back to the original, to three decimals, and the shake has
            // settled within 0.05 of the centre.
            Seconds(0.6f);
            Assert.Equal(Player.OriginalForwardSpeed, Player.ForwardSpeed, 3);
            Assert.InRange(Scene.Cam.transform.position.x, -0.05f, 0.05f);
        }

        [Fact]
        public void HitWhileChangingLaneGoesBackToTheLane()
        {
            // The O is in the third position. Pressing right at 35.5 steers into it, so the hit
            // sends the target slot back to Center and x back to 0.
            startRunning(true, Empty, "... ..O ... ... ... ...");
            RunTo(35.5f);
            Press(KeyCode.RightArrow);
            Seconds(0.3f);
            Assert.Equal(1, mHits);
            Assert.Equal(SlotPosition.Center, Player.TargetSlot);
            Seconds(0.3f);
            Assert.Equal(0f, Player.Trans.position.x, 3);
        }

        [Fact]
        public void DeathTriggerFailsTheGameAndSwapsInTheRagdoll()
        {
            startRunning(true, Empty, "... .X. ... ... ... ...");
            bool died = false;
            Player.OnDie += args => died = true;
            RunTo(40);
            Assert.True(died);
            Assert.False(Game.IsActive);
            Assert.False(Player.enabled);
            Assert.True(Player.GetComponent<PlayerRagdollController>().ragdoll.activeSelf);
            Assert.False(Player.Renderer.enabled);

            // After death the runner takes no input and stops moving: a left press leaves the
            // target at Center and z unchanged.
            float z = Player.Trans.position.z;
            Press(KeyCode.LeftArrow);
            Seconds(0.5f);
            Assert.Equal(SlotPosition.Center, Player.TargetSlot);
            Assert.Equal(z, Player.Trans.position.z);
        }

        [Fact]
        public void HitThatReachesMaxCollisionsKills()
        {
            // There are three obstacles. The first two are counted hits, and the third kills
            // without raising another collision event, so mHits stays 2.
            startRunning(true, Empty, ".O. ... .O. ... .O. ...");
            RunTo(45);
            Assert.Equal(2, mHits);
            Assert.True(Game.IsActive);
            RunTo(55);
            Assert.False(Game.IsActive);
            Assert.Equal(2, mHits);
        }

        [Fact]
        public void GodModeIgnoresObstacles()
        {
            startRunning(true, Empty, "... .X. ... ... ... ...");
            ((GameAbstract)Game).GodMode = true;
            // With GodMode set through the GameAbstract cast, the death trigger is neither a hit
            // nor a death.
            RunTo(45);
            Assert.True(Game.IsActive);
            Assert.Equal(0, mHits);
        }

        [Fact]
        public void GuideRunCannotDie()
        {
            // guide: the first platform, then level 1: both platforms
            startRunning(false, Empty, "... .X. ... ... ... ...");
            // The death trigger still counts one hit, but the game stays active all the way to 75.
            RunTo(75);
            Assert.True(Game.IsActive);
            Assert.Equal(1, mHits);
        }

        [Fact]
        public void CoinsAddTheirValueFlyToTheRunnerAndArePutAway()
        {
            startRunning(true, Empty, ".C. .C. C.. ... ... ...");
            RunTo(31);
            // A coin is counted some frames after contact, so frames are stepped until the first
            // one reaches the DAO.
            while (Game.DAO.Coin == 0)
                Frames(1);
            // A taken coin is parented under the runner while it flies to it. After 0.5 s it is
            // unparented and deactivated.
            CoinObject coin = Player.GetComponentInChildren<CoinObject>();
            Assert.NotNull(coin);
            RunTo(38.5f);
            Assert.Equal(2, Game.DAO.Coin);
            Seconds(0.5f);
            Assert.Null(Player.GetComponentInChildren<CoinObject>());
            Assert.False(coin.gameObject.activeSelf);

            // The magnet's collider reaches the coin in the next lane
            PlayerPowerupManager.GetInstance().Active(PowerUpType.CoinMagnet);
            RunTo(45);
            Assert.Equal(3, Game.DAO.Coin);
        }

        [Fact]
        public void BoxAddsOneRewardAndOtherCollidablesTheirScore()
        {
            // The order is Build, change the prefab, then Activate, so the box Score of 50 is in
            // place before the game is activated.
            Build(true, Empty, "... .B. ... ... ... ...");
            Scene.Prefabs.transform.Find("Box").GetComponent<BoxCollidableObject>().Score = 50;
            Activate();
            RunIntro();
            RunTo(38);
            Assert.Single(Game.DAO.BoxList);
            Assert.Contains(Game.DAO.BoxList[0].GoodsID, new[] { 1, 2 });
            // Expects Score to be the distance plus the box's 50. The range of 49 to 50 allows for
            // FinishedDistance being cut to an int.
            Assert.InRange(Game.DAO.Score - (int)Game.DAO.FinishedDistance, 49, 50);
            // Boxes already passed, below z 40, must have left the scenes pool.
            Assert.DoesNotContain(Scene.Entry.scenesPool.GetComponentsInChildren<BoxCollidableObject>(), b => b.transform.position.z < 40);
        }

        [Fact]
        public void OrientPlacesAtTheRotatedStartOffset()
        {
            Start(true, Empty, "... .C. ... ... ... ...");
            PlatformObject platform = Scene.Entry.scenesPool.GetComponentInChildren<PlatformObject>();
            CoinObject coin = Object.Instantiate(Scene.Prefabs.transform.Find("Coin").gameObject, new Vector3(1, 0, 2), Quaternion.identity).GetComponent<CoinObject>();
            // The start position (1, 0, 2) turned 90 degrees about Y becomes (2, 0, -1). Adding
            // the offset (10, 0, 0) gives the expected x of 12 and z of -1.
            coin.Orient(platform, new Vector3(10, 0, 0), Quaternion.Euler(0, 90, 0));
            Assert.Equal(12f, coin.transform.position.x, 3);
            Assert.Equal(-1f, coin.transform.position.z, 3);
        }
    }
}
