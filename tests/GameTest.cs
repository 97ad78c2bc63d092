using System;
using System.Collections.Generic;
using System.Reflection;
using Cyvezo.InfiniteRunner;
using Cyvezo.InfiniteRunner.Player;
using Example;
using UnityEngine;
using Xunit;

// The game keeps process-wide state (IREntry, the singletons): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts each test from an empty process state with the example's scene, and ends its game.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected SceneBuilder Scene;
        protected List<string> Errors = new List<string>();

        protected GameTest()
        {
            UnityHost.ClearScene();
            PlayerPrefs.DeleteAll();
            foreach (Type type in new[] { typeof(IREntry), typeof(SceneManager), typeof(DifficultyManager), typeof(PlayerPowerupManager),
                typeof(GameBebaviorManager), typeof(SceneFactory), typeof(PlatformFactory), typeof(VoiceSourceHelpper) })
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                {
                    if (field.FieldType == type)
                        field.SetValue(null, null);
                }
            }
            UnityHost.LogToConsole = false;
            Application.logMessageReceived += onLog;
        }

        public virtual void Dispose()
        {
            Application.logMessageReceived -= onLog;
            IGame game = IREntry.Instance != null ? IREntry.Instance.GameManager.CurrentGame : null;
            if (game != null)
            {
                game.GameOver(false);
                game.Dispose();
            }
        }

        private void onLog(string message, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception)
                Errors.Add(message);
        }

        /// <summary>
        /// Builds the scene (the example's track unless one is given) and runs its first frame,
        /// where the entry starts the game. A returning player has the guide's saved marker.
        /// </summary>
        protected IGame Start(bool returningPlayer = true, params string[] track)
        {
            Build(returningPlayer, track);
            return Activate();
        }

        protected SceneBuilder Build(bool returningPlayer = true, params string[] track)
        {
            if (returningPlayer)
                PlayerPrefs.SetInt("IsFirstTimeInGame", 500000);
            Scene = SceneBuilder.Build(track);
            return Scene;
        }

        protected IGame Activate()
        {
            Scene.World.SetActive(true);
            Frames(1);
            return Game;
        }

        protected IGame Game
        {
            get { return IREntry.Instance.GameManager.CurrentGame; }
        }

        protected PlayerController Player
        {
            get { return (PlayerController)Game.CurrentPlayer; }
        }

        protected static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                UnityHost.Step(Program.FrameTime);
        }

        protected static void Seconds(float seconds)
        {
            Frames((int)System.Math.Round(seconds / Program.FrameTime));
        }

        /// <summary>
        /// Runs past the 2 s intro and the start clip.
        /// </summary>
        protected void RunIntro()
        {
            Seconds(3.1f);
        }

        protected static void Press(KeyCode key)
        {
            UnityHost.PressKey(key);
            Frames(1);
        }

        /// <summary>
        /// Runs until the runner reaches z, at most 30 s.
        /// </summary>
        protected void RunTo(float z)
        {
            for (int i = 0; i < 1500 && Player.Trans.position.z < z; i++)
                Frames(1);
        }
    }
}

namespace Tests
{
    /// <summary>
    /// Records what the controller reports to its reaction proxies.
    /// </summary>
    public class RecordingProxy : IPlayerControllerReactionProxy
    {
        public List<string> Calls = new List<string>();

        public void OnDie(PlayerDeathEventArgs deathArgs) { Calls.Add("die"); }
        public void OnReset() { Calls.Add("reset"); }
        public void OnJump() { Calls.Add("jump"); }
        public void OnSlide() { Calls.Add("slide"); }
        public void OnStrafe(bool isRight) { Calls.Add(isRight ? "right" : "left"); }
        public void OnLanded(float gravitySpeed) { Calls.Add("landed"); }
    }
}
