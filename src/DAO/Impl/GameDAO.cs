/*
 * Per-run game data store. It keeps score, coins, distance, revive count and collected box
 * rewards, and looks up forward and horizontal speeds by distance from lists built from the
 * config. The score, coin and distance mutators, Reset and Revive call triggerUpdated so listeners
 * see changes; AddBoxList does not. Reset clears the run totals and speed lists but leaves the box
 * list as it is.
 */
using Cyvezo.Common.DAO;
using Cyvezo.InfiniteRunner.Entity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.DAO.Impl
{
    /// <summary>
    /// 游戏DAO
    /// </summary>
    public class GameDAO : DaoBase, IGameDAO
    {
        private DefaultAudioConfig mDefaultAudioConfig;
        private DistanceValueList mForwardSpeeds;
        private DistanceValueList mHorizontalSpeeds;

        private int mCharacterId = -1;
        /// <summary>
        /// Score accumulates fractional amounts and the Score property floors the total. For
        /// example, 2.4 plus 0.7 reads as 3.
        /// </summary>
        private float mScore = 0;
        private int mCoin = 0;
        private int mCollisionCount = 0;
        private int mExp = 0;
        private float mDistance = 0;
        private int mRevivedCount = 0;
        private PlayerDAO mPlayerDAO;

        public GameDAO(GameDAOConfig config)
        {
            mCharacterId = -1;
            mDefaultAudioConfig = config.defaultAudio;
            mForwardSpeeds = new DistanceValueList(config.forwardSpeeds);
            mHorizontalSpeeds = new DistanceValueList(config.horizontalSpeeds);
            // Both lists are initialised before any lookup uses them.
            mForwardSpeeds.Init();
            mHorizontalSpeeds.Init();
            mPlayerDAO = new PlayerDAO();
        }

        public void Reset()
        {
            mScore = 0;
            mCoin = 0;
            mCollisionCount = 0;
            mExp = 0;
            mDistance =  0;
            mRevivedCount = 0;
            mForwardSpeeds.Reset();
            mHorizontalSpeeds.Reset();
            // Also zeroes the player's relative speed, which raises the player DAO's own update
            // only if the speed was not already zero.
            PlayerDAO.Speed = 0;
            triggerUpdated();
        }

        public void Revive()
        {
            mCollisionCount = 0;
            // The collision count restarts for the new life, while the revive total keeps rising
            // until Reset.
            mRevivedCount ++;
            triggerUpdated();
        }

        public DefaultAudioConfig GetDefaultAudioConfig()
        {
            return mDefaultAudioConfig;
        }

        /// <summary>
        /// Forward speed for the given distance travelled, read from the distance-keyed list.
        /// </summary>
        public float GetSpeed(float distance)
        {
            return mForwardSpeeds.GetValue(distance);
        }
        public float GetHorizontalSpeed(float distance)
        {
            return mHorizontalSpeeds.GetValue(distance);
        }

        public void GetMinMaxSpeed(out float min, out float max)
        {
            mForwardSpeeds.GetMinMaxValue(out min, out max);
        }

        public int Score
        {
            get { return Mathf.FloorToInt(mScore); }
        }
        public int Coin
        {
            get { return mCoin; }
        }
        public float FinishedDistance
        {
            get { return mDistance; }
        }
        public int RevivedCount
        {
            get { return mRevivedCount; }
        }

        public void AddDistance(float distance)
        {
            mDistance += distance;
            triggerUpdated();
        }
        public void AddScore(float score)
        {
            mScore += score;
            triggerUpdated();
        }
        public void AddCoin(int coinValue)
        {
            mCoin += coinValue;
            triggerUpdated();
        }

        private List<BoxRandomData> boxList;
        public void AddBoxList(BoxRandomData goods)
        {
            // The list is created on the first add, so BoxList is null until a box reward has been
            // collected.
            if (boxList == null) boxList = new List<BoxRandomData>();
            boxList.Add(goods);
        }

        public IPlayerDAO PlayerDAO
        {
            get { return mPlayerDAO; }
        }

        public List<BoxRandomData> BoxList
        {
            get { return boxList; }
        }
    }

    [Serializable]
    public class GameDAOConfig
    {
        public DefaultAudioConfig defaultAudio;
        public DistanceListEntity forwardSpeeds; //游戏速度(米/秒)
        public DistanceListEntity horizontalSpeeds; //横向移动速度(米/秒)
    }
}
