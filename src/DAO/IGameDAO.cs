/*
 * Holds the data for one run: score, coins, collected boxes, distance reached and revive count.
 * Each value has a getter and is changed only through its Add method or Revive, and Reset clears
 * it. Forward and sideways speeds come from the distance travelled.
 */
using System.Collections.Generic;
using Cyvezo.Common.DAO;
using Cyvezo.InfiniteRunner.Entity;

namespace Cyvezo.InfiniteRunner.DAO
{
    public interface IGameDAO : IDaoBase
    {
        DefaultAudioConfig GetDefaultAudioConfig();

        void Reset();

        float GetSpeed(float distance);

        float GetHorizontalSpeed(float distance);

        void GetMinMaxSpeed(out float min, out float max);

        /// <summary>
        /// 分数
        /// </summary>
        int Score { get; }

        /// <summary>
        /// 金币
        /// </summary>
        int Coin { get; }

        List<BoxRandomData> BoxList { get; }

        /// <summary>
        /// 某一阶段最终抵达的距离
        /// </summary>
        float FinishedDistance { get; }

        /// <summary>
        /// 复活次数
        /// </summary>
        int RevivedCount { get; }

        void AddDistance(float distance);

        void AddCoin(int coinValue);

        /// <summary>
        /// Takes a float while Score is an int, so the implementation decides how fractions are
        /// rounded.
        /// </summary>
        void AddScore(float score);

        void AddBoxList(BoxRandomData goods);

        void Revive();

        /// <summary>
        /// 玩家数据
        /// </summary>
        IPlayerDAO PlayerDAO { get; }
    }
}
