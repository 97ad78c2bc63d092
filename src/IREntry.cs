/*
 * Abstract singleton entry point for the runner. Constructing a subclass registers it as Instance,
 * and Init must then be called to build the layer manager and DAO. Subclasses can replace either
 * factory method and add their own setup in onInit, which runs after both exist. Other code
 * reaches the game through Instance.GameManager.
 */
using UnityEngine;
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.DAO;
using Cyvezo.InfiniteRunner.DAO.Impl;

namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// IR入口
    /// </summary>
    public abstract class IREntry
    {
        private static IREntry mInstance;

        private IREntryEntity mConfig;

        private GameAbstract mGame;

        private ILayerManager mLayerManager;

        private IIREntryDAO mDao;

        public abstract IGameManager GameManager
        {
            get;
        }

        /// <summary>
        /// Only the first instance is registered. A second one logs an error and returns early, so
        /// Instance still points to the first, and the new object never stores its config.
        /// </summary>
        protected internal IREntry(IREntryEntity config)
        {
            if(mInstance != null)
            {
                Debug.LogError("已存在IREntry的实例，该单例模式下无法再新建");
                return;
            }
            mInstance = this;
            mConfig = config;
        }

        public static IREntry Instance
        {
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// The order matters: the layer manager and DAO are both assigned before onInit runs, so an
        /// override of onInit can use LayerManager and DAO.
        /// </summary>
        public void Init()
        {
            mLayerManager = CreateLayerManager();

            mDao = CreateDao();

            onInit();
        }

        protected virtual void onInit()
        {

        }

        protected virtual IIREntryDAO CreateDao()
        {
            // The default DAO is built from the config passed to the constructor. A subclass that
            // overrides this can ignore that config.
            return new IREntryDAO(mConfig.defaultDaoConfig);
        }

        /// <summary>
        /// 创建无尽跑图层管理
        /// </summary>
        /// <returns></returns>
        protected virtual ILayerManager CreateLayerManager()
        {
            return new LayerManager();
        }

        public IIREntryDAO DAO
        {
            get
            {
                return mDao;
            }
        }

        public ILayerManager LayerManager
        {
            get
            {
                return mLayerManager;
            }
        }
    }
}
