/*
 * Checks how a game starts: a player spawns and the game goes active, input stays locked while the
 * camera moves and the start animation plays, and a missing character prefab is logged rather than
 * spawned. The game manager must also keep only one current game at a time.
 */
using Cyvezo.InfiniteRunner;
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.Implements;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void EntryStartsARunAfterTheIntro()
        {
            IGame game = Start();
            Assert.NotNull(game.CurrentPlayer);
            Assert.True(game.IsActive);
            Vector3 cameraStart = Scene.Cam.transform.position;

            // Input is locked during the intro
            Seconds(1);
            // One second into the intro, a right press is ignored and the player has not moved,
            // though the camera already has.
            Press(KeyCode.RightArrow);
            Assert.Equal(SlotPosition.Center, Player.TargetSlot);
            Assert.Equal(0f, Player.Trans.position.z);
            Assert.NotEqual(cameraStart, Scene.Cam.transform.position);

            Seconds(1.1f);
            Assert.True(Player.GetComponent<Animation>().IsPlaying("start"));
            RunIntro();
            Assert.True(Player.Trans.position.z > 5);
            Assert.Equal(0f, Player.Trans.position.y, 3);
            Press(KeyCode.RightArrow);
            Assert.Equal(SlotPosition.Right, Player.TargetSlot);
            Assert.Empty(Errors);
        }

        [Fact]
        public void CharacterWithoutPrefabIsLoggedAndNotSpawned()
        {
            Build();
            Scene.Entry.characterPrefabs.Clear();
            IGame game = Activate();
            Assert.NotNull(game);
            Assert.Null(game.CurrentPlayer);
            // The logged error must name id=1, the character left without a prefab.
            Assert.Contains(Errors, e => e.Contains("id=1"));
        }

        [Fact]
        public void SecondGameIsRefusedWhileOneExists()
        {
            IGame first = Start();
            GameManager manager = (GameManager)IREntry.Instance.GameManager;
            GameEntity config = GameEntry.ReadConfig<GameEntity>("GameEntity");
            config.SetCam(Scene.Cam);
            config.SetInput(Scene.Input);
            config.SetGameDAO(first.DAO);
            // Creating and initialising a second game must leave the first as current and log
            // exactly one error.
            RunnerGame second = manager.CreateGame(config);
            second.Init();
            Assert.Same(first, manager.CurrentGame);
            Assert.Single(Errors);

            first.GameOver(false);
            first.Dispose();
            // Once the first game is over and disposed, no game is current, and CreateGame makes
            // its result current at once, before any Init.
            Assert.Null(manager.CurrentGame);
            Assert.Same(manager.CreateGame(config), manager.CurrentGame);
        }
    }
}
