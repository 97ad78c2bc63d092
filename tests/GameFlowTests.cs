/*
 * Exercises the game's life cycle around a run: pause and resume, the host's application pause,
 * revive after death, game over, restart, dispose and the keyboard shortcuts of the GUI receivers.
 * Each test builds a game through GameTest, either with one Start or as Build, config changes,
 * then Activate. Time is stepped with Seconds or Frames. Events such as OnPauseGame, OnGameOver
 * and OnGameDisposed are collected into lists or flags, so their order and count can be checked.
 */
using System.Collections.Generic;
using Cyvezo.InfiniteRunner;
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.Implements;
using Cyvezo.InfiniteRunner.Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Pause, revive, game over, restart, dispose and the GUI keys.
    /// </summary>
    public class GameFlowTests : GameTest
    {
        private const string Empty = "... ... ... ... ... ...";

        [Fact]
        public void PauseHoldsRunnerCameraAnimationsAndTimers()
        {
            Start(true, Empty);
            RunIntro();
            // A timed power-up and a slide are started before pausing, to show that pause freezes
            // both instead of ending them.
            PlayerPowerupManager.GetInstance().Active(PowerUpType.CoinMultiple_2);
            Press(KeyCode.DownArrow);
            Game.Pause(true);
            Vector3 runner = Player.Trans.position;
            Vector3 cam = Scene.Cam.transform.position;
            // 11 s outlasts both the 10 s CoinMultiple_2 and the slide. Both are still on
            // afterwards because pause holds their timers.
            Seconds(11);
            Assert.Equal(runner, Player.Trans.position);
            Assert.Equal(cam, Scene.Cam.transform.position);
            Assert.Equal(0f, Player.GetComponent<Animation>()["run"].speed);
            Assert.True(Player.IsSliding);
            Assert.True(PlayerPowerupManager.GetInstance().IsActive(PowerUpType.CoinMultiple_2));
            // Lane input is ignored while paused.
            Press(KeyCode.LeftArrow);
            Assert.Equal(SlotPosition.Center, Player.TargetSlot);

            Game.Pause(false);
            Seconds(1);
            // After resuming, one second carries the runner more than 5 units and ends the held
            // slide.
            Assert.True(Player.Trans.position.z > runner.z + 5);
            Assert.False(Player.IsSliding);
            Assert.NotEqual(cam, Scene.Cam.transform.position);
        }

        [Fact]
        public void ApplicationPauseGoesThroughMainThreadUnlessTheGameIsPaused()
        {
            Start();
            List<bool> pauses = new List<bool>();
            Game.OnPauseGame += pauses.Add;
            // The host's application pause reaches the game as true, then false. Once the game
            // itself is paused, an application resume adds nothing, which gives the list true,
            // false, true.
            UnityHost.SendApplicationPause(true);
            UnityHost.SendApplicationPause(false);
            Game.Pause(true);
            UnityHost.SendApplicationPause(false);
            Assert.Equal(new[] { true, false, true }, pauses);
        }

        [Fact]
        public void ReviveRespawnsTheRunnerWithGodModeOnANewSection()
        {
            Start(true, Empty, "... .X. ... ... ... ...");
            RunIntro();
            RunTo(40);
            Assert.False(Game.IsActive);
            // Revive is offered only once: after one revive, RevivedCount is 1 and CanRevive turns
            // false.
            Assert.True(Game.Service.CanRevive);

            Game.Revive();
            Assert.True(Game.IsActive);
            Assert.True(Player.enabled);
            Assert.Equal(1, Game.DAO.RevivedCount);
            Assert.False(Game.Service.CanRevive);
            // The revived runner gets the God power-up, is already playing the run animation, and
            // has the camera set 5 units behind it.
            Assert.True(PlayerPowerupManager.GetInstance().IsActive(PowerUpType.God));
            Assert.Equal(Player.Trans.position.z - 5, Scene.Cam.transform.position.z, 3);
            Assert.True(Player.GetComponent<Animation>().IsPlaying("run"));

            float z = Player.Trans.position.z;
            Seconds(1);
            Assert.True(Player.Trans.position.z > z + 5);
            Assert.Equal(0f, Player.Trans.position.y, 3);
        }

        [Fact]
        public void ReviveWithoutARespawnPlatformPutsTheRunnerAtTheNewScene()
        {
            Build(true, Empty, "... .X. ... ... ... ...");
            // Setting the die platform's ReferenceID to 99 leaves no respawn platform. Revive then
            // puts the runner at z 30 and the camera 5 units behind, at 25.
            Scene.Entry.difficultyConfig.DiePlatform.PlatformSingeGroup[0].ReferenceID = 99;
            Activate();
            RunIntro();
            RunTo(40);
            Game.Revive();
            Assert.True(Game.IsActive);
            Assert.Equal(30f, Player.Trans.position.z, 3);
            Assert.Equal(25f, Scene.Cam.transform.position.z, 3);
        }

        [Fact]
        public void GameOverTellsListenersClearsStreamingAndStopsCounting()
        {
            Start();
            RunIntro();
            int overs = 0;
            Game.OnGameOver += () => overs++;
            List<BebaviorType> behaviours = new List<BebaviorType>();
            GameBebaviorManager.GetInstance().GameBebaviorHandler += (type, count) => behaviours.Add(type);

            // IsActive turns false at once, but OnGameOver is only raised on the next frame, not
            // inside GameOver.
            Game.GameOver(true);
            Assert.False(Game.IsActive);
            Assert.Equal(0, overs);
            Frames(1);
            Assert.Equal(1, overs);
            // Game over resets the scene distance and stops behaviour counting, so a block added
            // afterwards reaches no handler.
            Assert.Equal(0, SceneManager.GetInstance().Distance);
            GameBebaviorManager.GetInstance().AddBebaviorCount(BebaviorType.block);
            Assert.Empty(behaviours);
        }

        [Fact]
        public void RestartRunsAtOnceWithTheCameraInPlace()
        {
            Start();
            RunIntro();
            Seconds(2);
            Game.RestartGame();
            Assert.Equal(0, Game.DAO.Score);
            // Restart skips the intro. The camera is placed at inGamePosition relative to the
            // runner at once, the run moves on the next frame, and lane input works.
            Assert.Equal(Player.Trans.TransformPoint(Scene.Cam.inGamePosition), Scene.Cam.transform.position);
            Frames(1);
            Assert.True(Player.Trans.position.z > 0);
            Press(KeyCode.RightArrow);
            Assert.Equal(SlotPosition.Right, Player.TargetSlot);
        }

        /// <summary>
        /// A restart lays the track anew: while running, after game over, far down the track and
        /// from pause.
        /// </summary>
        [Fact]
        public void RestartLaysTheTrackAgain()
        {
            Start();
            RunIntro();
            RunTo(50);
            int coins = Game.DAO.Coin;
            Assert.True(coins > 0);
            Game.RestartGame();
            while (Player.Trans.position.z < 50)
            {
                Frames(1);
                // On the relaid track the score never runs ahead of the distance, and the same 50
                // units give the same coins as the first run.
                Assert.True(Game.DAO.Score <= Game.DAO.FinishedDistance);
            }
            Assert.Equal(coins, Game.DAO.Coin);

            Game.RestartGame();
            RunTo(10);
            // A restart also brings the game back after GameOver(false).
            Game.GameOver(false);
            Game.RestartGame();
            RunTo(50);
            Assert.Equal(coins, Game.DAO.Coin);

            // Even far down the track, at 150, a restart puts the runner back on the ground and
            // running.
            RunTo(150);
            Game.RestartGame();
            Seconds(3);
            Assert.True(Player.Trans.position.z > 20);
            Assert.Equal(0f, Player.Trans.position.y, 3);

            // A restart from pause runs again, with the camera less than 10 units behind the
            // runner.
            Game.Pause(true);
            Game.RestartGame();
            Seconds(3);
            Assert.InRange(Player.Trans.position.z - Scene.Cam.transform.position.z, 0, 10);
        }

        [Fact]
        public void DisposeDestroysRootAndRunnerAndFreesTheManager()
        {
            IGame game = Start();
            GameObject runner = Player.gameObject;
            bool disposed = false;
            // GameManager is taken from IREntry.Instance because Dispose clears its CurrentGame.
            IREntry.Instance.GameManager.OnGameDisposed += () => disposed = true;
            game.Dispose();
            Assert.True(disposed);
            Assert.Null(IREntry.Instance.GameManager.CurrentGame);
            // Destroyed Unity objects compare equal to null through Unity's == operator, which
            // Assert.Null would not see, so the checks use ==.
            Assert.True(Scene.Root == null);
            Assert.True(runner == null);
        }

        [Fact]
        public void GuiKeysDriveTheGameOnWindowsOnly()
        {
            Build();
            GUIClickEventReceiver pause = Scene.AddClickReceiver(GUIClickType.Pause, KeyCode.P);
            Scene.AddClickReceiver(GUIClickType.Resume, KeyCode.R);
            Scene.AddClickReceiver(GUIClickType.MainMenu, KeyCode.M);
            Scene.AddClickReceiver(GUIClickType.Restart, KeyCode.Return);
            // The platform is Windows only while Activate runs and Linux afterwards. The keys
            // still work later, so the bindings are settled at activation.
            UnityHost.SetPlatform(RuntimePlatform.WindowsPlayer);
            Activate();
            UnityHost.SetPlatform(RuntimePlatform.LinuxPlayer);
            RunIntro();
            List<bool> pauses = new List<bool>();
            Game.OnPauseGame += pauses.Add;

            Press(KeyCode.P);
            Press(KeyCode.R);
            Assert.Equal(new[] { true, false }, pauses);
            Press(KeyCode.M);
            Assert.False(Game.IsActive);
            Press(KeyCode.Return);
            Assert.True(Game.IsActive);

            // A copy of the pause receiver made after activation adds no second pause: pressing P
            // gives only one more true.
            Object.Instantiate(pause.gameObject).GetComponent<GUIClickEventReceiver>();
            Press(KeyCode.P);
            Assert.Equal(new[] { true, false, true }, pauses);
        }
    }
}
