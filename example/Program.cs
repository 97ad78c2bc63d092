// Plays Unity's part: builds the scene, then runs frames and presses keys as standard input says.
using System;
using System.Globalization;
using System.Linq;
using Cyvezo.InfiniteRunner;
using Cyvezo.InfiniteRunner.Player;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public const float FrameTime = 1f / 50;

        private static string sState = "None";
        private static int sHits;

        /// <summary>
        /// Each line of standard input is a step: a key to press (LeftArrow, RightArrow, UpArrow,
        /// DownArrow, or a GUI key: P pause, R resume, Return restart, M main menu, N main menu
        /// restart, S start), the word Revive, and/or a number of frames to run (1 by default).
        /// A status line follows each step. --first-run starts with empty prefs: a guide run.
        /// </summary>
        public static void Main(string[] args)
        {
            // A returning player: the marker DifficultyManager.GuideOver saves, as loaded from disk.
            if (!args.Contains("--first-run"))
                PlayerPrefs.SetInt("IsFirstTimeInGame", 500000);
            UnityHost.SetPlatform(RuntimePlatform.WindowsPlayer);

            SceneBuilder scene = SceneBuilder.Build();
            scene.AddClickReceiver(GUIClickType.Pause, KeyCode.P);
            scene.AddClickReceiver(GUIClickType.Resume, KeyCode.R);
            scene.AddClickReceiver(GUIClickType.Restart, KeyCode.Return);
            scene.AddClickReceiver(GUIClickType.MainMenu, KeyCode.M);
            scene.AddClickReceiver(GUIClickType.MainMenuRestart, KeyCode.N);
            scene.AddClickReceiver(GUIClickType.StartGame, KeyCode.S);
            scene.World.SetActive(true);
            UnityHost.Step(FrameTime);
            watch(IREntry.Instance.GameManager.CurrentGame);
            Console.WriteLine(Status());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                int frames = 1;
                foreach (string word in line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    KeyCode key;
                    if (int.TryParse(word, out frames))
                        continue;
                    frames = 1;
                    if (word == "Revive")
                        revive();
                    else if (Enum.TryParse(word, out key))
                        UnityHost.PressKey(key);
                    else
                        Console.WriteLine("unknown: " + word);
                }
                for (int i = 0; i < frames; i++)
                    UnityHost.Step(FrameTime);
                Console.WriteLine(Status());
            }
        }

        /// <summary>
        /// A revive as the game's UI would ask for it: the game revives the runner and lays the
        /// respawn section under it.
        /// </summary>
        private static void revive()
        {
            IGame game = IREntry.Instance.GameManager.CurrentGame;
            if (!game.Service.CanRevive)
            {
                Console.WriteLine("no revive left");
                return;
            }
            bool wasActive = game.IsActive;
            game.Revive();
            if (wasActive || !game.IsActive)
                Console.WriteLine("no failed run to revive");
        }

        private static void watch(IGame game)
        {
            if (game == null || game.CurrentPlayer == null)
                return;
            sState = "Intro";
            game.CurrentPlayer.OnStartRun += () => sState = "Running";
            game.CurrentPlayer.OnDie += args => sState = "Failed";
            ((PlayerController)game.CurrentPlayer).OnObstacleCollision += (obstacle, position) => sHits++;
            game.OnGameStart += fromRestart => sState = fromRestart ? "Running" : "Intro";
            game.OnPauseGame += paused => sState = paused ? "Paused" : (game.IsActive ? "Running" : sState);
            game.OnGameOver += () => sState = "Over";
        }

        public static string Status()
        {
            IGame game = IREntry.Instance.GameManager.CurrentGame;
            if (game == null || game.CurrentPlayer == null)
                return string.Format(CultureInfo.InvariantCulture, "t={0:F2} state=None", Time.time);
            if (sState == "Failed" && game.IsActive)
                sState = "Running";
            PlayerController player = (PlayerController)game.CurrentPlayer;
            Vector3 pos = player.Trans.position;
            string powerups = string.Join(",", PlayerPowerupManager.GetInstance().mActivedList.Select(p => p.type.ToString()));
            return string.Format(CultureInfo.InvariantCulture,
                "t={0:F2} state={1} dist={2:F1} score={3} coins={4} lane={5} move={13} pos=({6:F2},{7:F2},{8:F2}) speed={9:F1} hits={10} powerups=[{11}] boxes={12}",
                Time.time, sState, game.DAO.FinishedDistance, game.DAO.Score, game.DAO.Coin, player.CurrentSlot,
                pos.x, pos.y, pos.z, player.ForwardSpeed, sHits, powerups, game.DAO.BoxList == null ? 0 : game.DAO.BoxList.Count,
                player.IsInAir ? "Air" : player.IsSliding ? "Slide" : "Ground");
        }
    }
}
