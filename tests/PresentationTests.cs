/*
 * Checks what the player sees and hears during a run: the camera follow, music fades, pooled
 * collidable sounds, the Animation and Animator drivers, and LayerManager's layer lookups. Each
 * test runs a game through GameTest and reads component state straight from the scene. Errors
 * collects the logged errors.
 */
using Cyvezo.InfiniteRunner;
using Cyvezo.InfiniteRunner.Implements;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Camera, audio, animation and layers.
    /// </summary>
    public class PresentationTests : GameTest
    {
        private const string Empty = "... ... ... ... ... ...";

        [Fact]
        public void CameraFollowsPullsBackOnSpeedAndHoldsHeightInJumps()
        {
            Start(true, Empty);
            RunIntro();
            Seconds(2);
            Transform cam = Scene.Cam.transform;
            // After 2 s of running, the camera trails 6 to 11 units behind on the centre line.
            float gap = Player.Trans.position.z - cam.position.z;
            Assert.InRange(gap, 6f, 11f);
            Assert.Equal(0f, cam.position.x, 3);

            // Doubling the speed ratio widens the gap by more than one unit within 10 frames.
            // RecoverSpeed and 2 s of running bring back the normal follow.
            Player.AdjustSpeedRatio(2);
            Frames(10);
            Assert.True(Player.Trans.position.z - cam.position.z > gap + 1);
            Player.RecoverSpeed();
            Seconds(2);

            float height = cam.position.y;
            Press(KeyCode.UpArrow);
            Seconds(0.3f);
            Assert.True(Player.Trans.position.y > 1);
            // The camera keeps its height, to one decimal, while the runner is more than 1 unit
            // up.
            Assert.Equal(height, cam.position.y, 1);
        }

        [Fact]
        public void MusicFadesInAndOutOnTheRootsFirstSource()
        {
            IGame game = Start();
            // The music is the first AudioSource on the root. It starts near silent and fades up
            // to 0.8 within about a second.
            AudioSource music = Scene.Root.GetComponents<AudioSource>()[0];
            Assert.Equal("bgm", music.clip.name);
            Assert.True(music.isPlaying && music.loop);
            Assert.True(music.volume < 0.1f);
            Seconds(1.1f);
            Assert.Equal(0.8f, music.volume, 3);

            // A new AudioManager for the same game stops the music with a fade. The volume is
            // partway down after 0.5 s, and the music has stopped after 1.1 s.
            new AudioManager(game).PlayBGM(false);
            Seconds(0.5f);
            Assert.InRange(music.volume, 0.2f, 0.6f);
            Seconds(0.6f);
            Assert.False(music.isPlaying);
        }

        [Fact]
        public void CollidableSoundsPlayFromOnePooledSourcePerClip()
        {
            Start(true, Empty, ".C. .C. ... ... ... ...");
            RunIntro();
            RunTo(40);
            Assert.Equal(2, Game.DAO.Coin);
            // Two coins share one pooled object in ClipMap, with one source for the coin clip and
            // a pitch between 1 and 1.25.
            GameObject pooled = Assert.Single(VoiceSourceHelpper.GetInstance().ClipMap).Value;
            AudioSource source = Assert.Single(pooled.GetComponents<AudioSource>());
            Assert.Equal("coin", source.clip.name);
            Assert.InRange(source.pitch, 1f, 1.25f);

            // With only a clip, the clip gets its pooled source too
            AudioClip hit = new AudioClip { name = "hit", length = 0.3f };
            Assert.True(VoiceSourceHelpper.GetInstance().PlayAudioSource(hit).isPlaying);
            Assert.Equal(2, VoiceSourceHelpper.GetInstance().ClipMap.Count);
        }

        [Fact]
        public void PlayerAnimationFollowsSpeedStrafeAndPause()
        {
            Start(true, Empty);
            RunIntro();
            Animation animation = Player.GetComponent<Animation>();
            Assert.True(animation.IsPlaying("run"));
            // The run speed is ForwardSpeed / 5, and pause sets every state's speed to 0.
            Assert.Equal(Player.ForwardSpeed / 5, animation["run"].speed, 3);
            Press(KeyCode.LeftArrow);
            Assert.True(animation.IsPlaying("left"));
            Game.Pause(true);
            foreach (AnimationState state in animation)
                Assert.Equal(0f, state.speed);
        }

        [Fact]
        public void PlayerAnimatorDrivesTheAnimator()
        {
            Build(true, Empty);
            // PlayerAnimation is removed and PlayerAnimator added before Activate, so only the
            // Animator path drives the runner.
            Object.DestroyImmediate(Scene.Character.GetComponent<PlayerAnimation>());
            Animator animator = Scene.Character.AddComponent<Animator>();
            Scene.Character.AddComponent<PlayerAnimator>().animComponent = Scene.Character.GetComponent<Animation>();
            Activate();
            animator = Player.GetComponent<Animator>();
            RunIntro();
            Player.AdjustSpeedRatio(1.2f);
            Frames(1);
            // RunSpeed is ForwardSpeed / 5 minus 1. The up key enters the Jump state, and pause
            // sets the animator speed to 0.
            Assert.Equal((Player.ForwardSpeed / 5 - 1), animator.GetFloat("RunSpeed"), 3);
            Assert.True(animator.GetFloat("RunSpeed") > 0.8f);
            Press(KeyCode.UpArrow);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Jump"));
            Game.Pause(true);
            Assert.Equal(0f, animator.speed);
        }

        [Fact]
        public void LayerManagerFindsTheNamedLayersAndLogsAMissingOne()
        {
            Start();
            ILayerManager layers = IREntry.Instance.LayerManager;
            // The named layers resolve to 8 through 13. Redefining 13 as Unused leaves
            // CoinMagnetLayer without a match, so a new LayerManager returns -1 and logs exactly
            // one error.
            Assert.Equal(new[] { 8, 9, 10, 11, 12, 13 }, new[] { layers.PlatformLayer, layers.PlayerLayer, layers.ObstacleLayer, layers.FloorLayer, layers.WallLayer, layers.CoinMagnetLayer });

            UnityHost.DefineLayer(13, "Unused");
            Assert.Equal(-1, new LayerManager().CoinMagnetLayer);
            Assert.Single(Errors);
        }
    }
}
