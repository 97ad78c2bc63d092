/*
 * Drives the runner with keyboard presses and direct Jump calls, then checks its lane, height,
 * collider and animations. startRunning adds a RecordingProxy before the intro. Its Calls list
 * then holds, in order, the names of the actions the controller performed, such as right, left,
 * jump, landed and slide.
 */
using System.Collections.Generic;
using Cyvezo.InfiniteRunner;
using Cyvezo.InfiniteRunner.Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Lanes, jump and slide, from the keyboard input through the controller.
    /// </summary>
    public class PlayerTests : GameTest
    {
        private RecordingProxy mProxy = new RecordingProxy();

        private void startRunning(params string[] track)
        {
            Start(true, track);
            Player.AddProxy(mProxy);
            RunIntro();
        }

        [Fact]
        public void ArrowsChangeLaneWithinThreeLanes()
        {
            startRunning();
            List<PlayerGuideEvent> guide = new List<PlayerGuideEvent>();
            Player.PlayerGuideEventHandler += guide.Add;

            // The right lane is at x 2 and the left lane at -2. A lane change takes less than 0.5
            // s.
            Press(KeyCode.RightArrow);
            Assert.True(Player.GetComponent<Animation>().IsPlaying("right"));
            Seconds(0.5f);
            Assert.Equal(SlotPosition.Right, Player.CurrentSlot);
            Assert.Equal(2f, Player.Trans.position.x, 3);

            // A second right press in the right lane is refused. The target stays Right, and
            // neither the proxy nor the guide handler hears of it, so only three entries are
            // expected.
            Press(KeyCode.RightArrow);
            Assert.Equal(SlotPosition.Right, Player.TargetSlot);

            Press(KeyCode.LeftArrow);
            Press(KeyCode.LeftArrow);
            Seconds(0.8f);
            Assert.Equal(SlotPosition.Left, Player.CurrentSlot);
            Assert.Equal(-2f, Player.Trans.position.x, 3);
            Assert.Equal(new[] { "right", "left", "left" }, mProxy.Calls);
            Assert.Equal(new[] { PlayerGuideEvent.Run_Right, PlayerGuideEvent.Run_Left, PlayerGuideEvent.Run_Left }, guide);
        }

        [Fact]
        public void UpJumpsAndLands()
        {
            startRunning();
            Press(KeyCode.UpArrow);
            Seconds(0.2f);
            Assert.True(Player.IsInAir);
            Assert.True(Player.Trans.position.y > 1);
            Seconds(1);
            Assert.False(Player.IsJumping);
            Assert.Equal(0f, Player.Trans.position.y, 3);
            Assert.Equal(new[] { "jump", "landed" }, mProxy.Calls);
        }

        [Fact]
        public void JumpAskedInTheAirIsKeptOnlyForTheCacheTime()
        {
            startRunning();
            // Asked 0.2 s before landing: done on landing
            Player.Jump(false);
            Seconds(0.52f);
            Player.Jump(false);
            Seconds(0.3f);
            // The third entry shows that the request made in the air was carried out after landing
            // and not lost.
            Assert.Equal(new[] { "jump", "landed", "jump" }, mProxy.Calls);

            // Asked long before landing: dropped
            Seconds(1);
            mProxy.Calls.Clear();
            Player.Jump(false);
            Seconds(0.05f);
            // This call comes 0.05 s after take-off and is dropped. A request made 0.2 s before
            // landing was kept, so the cache time lies between these two gaps.
            Player.Jump(false);
            Seconds(1.2f);
            Assert.Equal(new[] { "jump", "landed" }, mProxy.Calls);
        }

        [Fact]
        public void DownSlidesWithALowerColliderForTheSlideLength()
        {
            startRunning();
            CapsuleCollider capsule = Player.GetComponent<CapsuleCollider>();
            Press(KeyCode.DownArrow);
            Assert.True(Player.IsSliding);
            // Sliding halves the capsule, height from 2 to 1 and centre from 1 to 0.5. Both are
            // restored within 0.9 s.
            Assert.Equal(1f, capsule.height);
            Assert.Equal(0.5f, capsule.center.y);
            Assert.False(Player.IsInAir);

            Seconds(0.9f);
            Assert.False(Player.IsSliding);
            Assert.Equal(2f, capsule.height);
            Assert.Equal(1f, capsule.center.y);
            Assert.Equal(new[] { "slide" }, mProxy.Calls);
        }

        [Fact]
        public void NoSlideOnASlope()
        {
            Build();
            // The first platform prefab is made an upward slope before Activate. On it, the down
            // key gives no slide.
            Scene.PlatformPrefabs[0].slope = PlatformSlope.Up;
            Activate();
            RunIntro();
            Press(KeyCode.DownArrow);
            Assert.True(Player.IsInSlopePlatform);
            Assert.False(Player.IsSliding);
        }
    }
}
