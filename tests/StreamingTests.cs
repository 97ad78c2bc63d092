/*
 * Runs the player forward while sampling the scene pool every frame, then checks the sampled data.
 * Sections must be laid ahead, shown near the player and hidden behind, and levels must follow the
 * difficulty order. An unknown scene must be skipped, and a first run must lay the guide section
 * first. Finishing the guide and weighted picks are also covered.
 */
using System.Collections.Generic;
using System.Linq;
using Cyvezo.InfiniteRunner;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Level streaming, difficulty and the first-run guide.
    /// </summary>
    public class StreamingTests : GameTest
    {
        /// <summary>
        /// Platform ID seen at each scene z, sorted by z so that Values reads levels in track
        /// order; a scene reused at the same z overwrites its entry.
        /// </summary>
        private SortedDictionary<float, int> mLaid = new SortedDictionary<float, int>();
        /// <summary>
        /// Count of frame and scene pairs where a scene ahead was inactive, proving sections are
        /// laid before they are shown.
        /// </summary>
        private int mHiddenAhead;
        private float mFarthestShown;

        /// <summary>
        /// Runs to z, noting each frame which platform lies in each scene placed.
        /// </summary>
        private void runAndRecord(float z)
        {
            while (Player.Trans.position.z < z)
            {
                Frames(1);
                foreach (Transform scene in Scene.Entry.scenesPool.transform)
                {
                    // Includes inactive children, so platforms in hidden scenes are recorded too.
                    PlatformObject platform = scene.GetComponentInChildren<PlatformObject>(true);
                    if (platform != null)
                        mLaid[scene.position.z] = platform.RealID;
                    float ahead = scene.position.z - Player.Trans.position.z;
                    if (scene.gameObject.activeSelf)
                        mFarthestShown = Mathf.Max(mFarthestShown, ahead);
                    else if (ahead > 0)
                        mHiddenAhead++;
                }
            }
        }

        [Fact]
        public void SectionsAreLaidAheadShownNearAndRemovedBehind()
        {
            List<int> changes = new List<int>();
            SceneChangeDelegate onChange = scene => changes.Add(((SceneObject)scene).RealID);
            SceneManager.SceneChangeEvent += onChange;
            try
            {
                Start();
                RunIntro();
                runAndRecord(200);
            }
            finally
            {
                // The event is static, so the handler is removed even if the run throws, keeping
                // it out of later tests.
                SceneManager.SceneChangeEvent -= onChange;
            }

            float z = Player.Trans.position.z;
            SceneManager manager = SceneManager.GetInstance();
            Assert.InRange(manager.Distance - z, 100, 150);
            Assert.True(mHiddenAhead > 0);
            Assert.InRange(mFarthestShown, 100, manager.SpawnDis);
            SceneObject[] scenes = Scene.Entry.scenesPool.GetComponentsInChildren<SceneObject>(true);
            // Scenes more than 60 behind the player must be hidden, and scenes less than 90 ahead
            // must be shown.
            Assert.All(scenes.Where(s => s.transform.position.z + 15 < z - 45), s => Assert.False(s.gameObject.activeSelf));
            Assert.All(scenes.Where(s => s.transform.position.z > z && s.transform.position.z - z < 90), s => Assert.True(s.gameObject.activeSelf));
            Assert.Contains(Scene.Entry.platformsPool.GetComponentsInChildren<PlatformObject>(true), p => !p.gameObject.activeSelf && p.transform.parent == Scene.Entry.platformsPool.transform);
            Assert.Equal(new[] { 1, 2 }, changes);
        }

        [Fact]
        public void ReturningRunTakesTheLevelsInOrderCappedAtTheLast()
        {
            Start();
            RunIntro();
            runAndRecord(160);
            // After levels 1 to 6 the order continues with 4, 5 and 6 instead of restarting at 1.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 4, 5, 6 }, mLaid.Values.Take(9));
        }

        [Fact]
        public void AFirstSectionWhoseSceneIsUnknownIsSkipped()
        {
            Build();
            // The first section is given SceneID 99; the run must still start without errors and
            // lay from level 2.
            Scene.Entry.difficultyConfig.DifficultyGroup[0].TemplateGroup[0].PlatformGroup[0].SceneID = 99;
            Activate();
            RunIntro();
            Assert.Empty(Errors);
            runAndRecord(100);
            Assert.Equal(new[] { 2, 3, 4, 5 }, mLaid.Values.Take(4));
            Assert.Equal(0f, Player.Trans.position.y, 3);
        }

        [Fact]
        public void FirstRunTakesTheGuideFirst()
        {
            Start(false);
            RunIntro();
            runAndRecord(160);
            // A first run lays an extra level 1 section before the usual 1 to 6 order.
            Assert.Equal(new[] { 1, 1, 2, 3, 4, 5, 6, 4 }, mLaid.Values.Take(8));
        }

        [Fact]
        public void GuideOverSavesTheMarkerForLaterRuns()
        {
            DifficultyManager first = DifficultyManager.GetInstance();
            Assert.True(DifficultyManager.IsFirstTimeInGame);
            first.GuideOver();
            Assert.False(DifficultyManager.IsFirstTimeInGame);
            DifficultyManager.IsFirstTimeInGame = true;
            // Construction reloads the flag as false, so the guide stays finished for a new
            // instance.
            new DifficultyManager();
            Assert.False(DifficultyManager.IsFirstTimeInGame);
        }

        [Fact]
        public void WeightedPicksFavourTheWeight()
        {
            List<BoxRandomData> goods = new List<BoxRandomData>
            {
                new BoxRandomData { GoodsID = 1, weight = 0 },
                new BoxRandomData { GoodsID = 2, weight = 10 },
            };
            for (int i = 0; i < 20; i++)
                Assert.Equal(2, WeightRandomHelper.GetInstance().GetRandomSingle(goods).GoodsID);
            // Asking for as many items as the list holds returns the same list instance.
            Assert.Same(goods, WeightRandomHelper.GetInstance().GetRandomList(goods, 2));
        }
    }
}
