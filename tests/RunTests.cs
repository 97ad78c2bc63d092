/*
 * Checks run progress: a timed run turns forward travel into finished distance, score and a rising
 * speed, while a run started with Start(false) counts none of them. The distance-curve helpers and
 * the score and coin multipliers are also tested against fixed numbers.
 */
using Cyvezo.InfiniteRunner;
using Cyvezo.InfiniteRunner.DAO.Impl;
using Cyvezo.InfiniteRunner.Entity;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Speed, distance and score.
    /// </summary>
    public class RunTests : GameTest
    {
        [Fact]
        public void RunAddsDistanceAndAScorePerWholeMetre()
        {
            IGame game = Start();
            int speedUpdates = 0;
            // Counts PlayerDAO updates, to show the value is pushed every frame during the run
            // rather than set once.
            game.DAO.PlayerDAO.OnUpdated += () => speedUpdates++;
            RunIntro();
            Seconds(5);

            float distance = game.DAO.FinishedDistance;
            // Player speed exceeds 8, so five seconds of running should pass 40.
            Assert.True(distance > 40);
            Assert.Equal(Player.Trans.position.z, distance, 1);
            // Score counts whole metres and may lag by one: a distance of 47.6 allows a score of
            // 46 or 47.
            Assert.InRange(game.DAO.Score, (int)distance - 1, (int)distance);
            // The player's forward speed must equal the curve value at the current distance, to
            // two decimals.
            Assert.Equal(game.DAO.GetSpeed(distance), Player.OriginalForwardSpeed, 2);
            Assert.True(Player.OriginalForwardSpeed > 8);
            Assert.True(speedUpdates > 100);
        }

        [Fact]
        public void GuideRunCountsNoDistanceOrScore()
        {
            IGame game = Start(false);
            RunIntro();
            Seconds(3);
            Assert.True(Player.Trans.position.z > 20);
            Assert.Equal(0f, game.DAO.FinishedDistance);
            Assert.Equal(0, game.DAO.Score);
            // Speed stays at 8, the shipped curve's value at distance 0, because finished distance
            // never advanced.
            Assert.Equal(8f, Player.OriginalForwardSpeed);
        }

        [Fact]
        public void ShippedSpeedCurveGrowsWithDistance()
        {
            // Uses the shipped GameDAOConfig, so these numbers change if that config is edited.
            GameDAO dao = new GameDAO(GameEntry.ReadConfig<GameDAOConfig>("GameDAOConfig"));
            Assert.Equal(8f, dao.GetSpeed(0));
            Assert.Equal(11f, dao.GetSpeed(500), 3);
            Assert.Equal(14f, dao.GetSpeed(3000));
            Assert.Equal(10f, dao.GetHorizontalSpeed(700));
        }

        [Fact]
        public void DistanceValueIsLinearOrConstantWithinItsRange()
        {
            // Linear from 100→1 to 300→3, so 200 gives 1 + (200-100)/(300-100)×(3-1) = 2; outside
            // the range the value is 0.
            DistanceValue linear = new DistanceValue(100, 1, 300, 3, true);
            Assert.Equal(2f, linear.GetValue(200));
            Assert.Equal(0f, linear.GetValue(50));
            Assert.Equal(0f, linear.GetValue(301));
            // With the last flag false the end point is ignored: 5 holds from 100 onward, even at
            // 1000, and is 0 before 100.
            DistanceValue constant = new DistanceValue(100, 5, 300, 9, false);
            Assert.Equal(5f, constant.GetValue(1000));
            Assert.Equal(0f, constant.GetValue(99));
        }

        [Fact]
        public void DistanceValueListLoopsBackToItsIndex()
        {
            DistanceListEntity entity = new DistanceListEntity { loop = true, loopBackToIndex = 1 };
            entity.values.Add(new DistanceValueEntity { startDistance = 0, startValue = 1, useEndDistance = true, endDistance = 500, endValue = 1 });
            // The second entry rises from 10 to 20 over 500–1000, so 750 gives 10 + 250/500×10 =
            // 15.
            entity.values.Add(new DistanceValueEntity { startDistance = 500, startValue = 10, useEndDistance = true, endDistance = 1000, endValue = 20 });
            DistanceValueList list = new DistanceValueList(entity);
            list.Init();
            Assert.Equal(1f, list.GetValue(100));
            Assert.Equal(15f, list.GetValue(750));
            // 1250 is 250 into the looped part (500-1000 shifted to 0-500)
            Assert.Equal(15f, list.GetValue(1250));

            float min, max;
            // Min and max span all entries: 1 from the first entry, 20 from the end of the second.
            list.GetMinMaxValue(out min, out max);
            Assert.Equal(1f, min);
            Assert.Equal(20f, max);
        }

        [Fact]
        public void ScoreAndCoinsFollowTheirMultipliers()
        {
            IGame game = Start();
            game.Service.AddCollected(PowerUpOperateType.ScroeAddtion, 3);
            game.Service.AddCollected(PowerUpOperateType.CoinAddtion, 2);
            Assert.Equal(3, game.DAO.Score);
            Assert.Equal(2, game.DAO.Coin);

            // With both doublers active, score becomes 3 + 3×2 = 9 and coins 2 + 2×2 = 6.
            Cyvezo.InfiniteRunner.Player.PlayerPowerupManager.GetInstance().Active(PowerUpType.ScroeMultiple_2);
            Cyvezo.InfiniteRunner.Player.PlayerPowerupManager.GetInstance().Active(PowerUpType.CoinMultiple_2);
            game.Service.AddCollected(PowerUpOperateType.ScroeAddtion, 3);
            game.Service.AddCollected(PowerUpOperateType.CoinAddtion, 2);
            Assert.Equal(9, game.DAO.Score);
            Assert.Equal(6, game.DAO.Coin);
        }
    }
}
