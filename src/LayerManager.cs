/*
 * Looks up the project's named Unity layers once at construction and stores each layer index with
 * a mask that includes only that layer. Each name is resolved with LayerMask.NameToLayer, which
 * returns -1 for a name that is not defined in the project. In that case an error is logged, but
 * construction continues and the -1 index and the mask built from it are still stored. Only the
 * layer indices are public; the masks are private.
 */
using UnityEngine;
using Cyvezo.Common.Utilities;

namespace Cyvezo.InfiniteRunner
{
    public class LayerManager : ILayerManager
    {
        /// <summary>
        /// These strings must match the layer names set up in the Unity project exactly, or the
        /// lookup below returns -1.
        /// </summary>
        public const string PLATFORM_NAME = "Platform";
        public const string PLAYER_NAME = "Player";
        public const string OBSTACLE_NAME = "Obstacle";

        public const string FLOOR_NAME = "Floor";
        public const string WALL_NAME = "Wall";
        public const string COIN_MAGNET = "CoinMagnet";

        public LayerManager()
        {
            PlatformLayer = LayerMask.NameToLayer(PLATFORM_NAME);
            if(PlatformLayer == -1)
            {
                Debug.LogError("PlatformLayer未在Unity的Layer中添加");
            }
            // The mask is computed even when the index is -1. The same applies to every layer
            // below.
            PlatformLayerMask = LayerMaskHelper.OnlyIncluding(PlatformLayer);

            PlayerLayer = LayerMask.NameToLayer(PLAYER_NAME);
            if (PlayerLayer == -1)
                Debug.LogError("PlayerLayer未在Unity的Layer中添加");
            PlayerLayerMask = LayerMaskHelper.OnlyIncluding(PlayerLayer);

            ObstacleLayer = LayerMask.NameToLayer(OBSTACLE_NAME);
            if (ObstacleLayer == -1)
                Debug.LogError("ObstacleLayer未在Unity的Layer中添加");
            ObstacleLayerMask = LayerMaskHelper.OnlyIncluding(ObstacleLayer);

            FloorLayer = LayerMask.NameToLayer(FLOOR_NAME);
            if (FloorLayer == -1)
                Debug.LogError("Floor layer未在Unity的Layer中添加");
            FloorLayerMask = LayerMaskHelper.OnlyIncluding(FloorLayer);

            WallLayer = LayerMask.NameToLayer(WALL_NAME);
            if (WallLayer == -1)
                Debug.LogError("WallLayer未在Unity的Layer中添加");
            WallLayerMask = LayerMaskHelper.OnlyIncluding(WallLayer);


            CoinMagnetLayer = LayerMask.NameToLayer(COIN_MAGNET);
            if (CoinMagnetLayer == -1)
                Debug.LogError("CoinMagnetLayer未在Unity的Layer中添加");
            CoinMagnetLayerMask = LayerMaskHelper.OnlyIncluding(CoinMagnetLayer);
        }

        /// <summary>
        /// Each index is set once in the constructor and read-only outside this class.
        /// </summary>
        public int PlatformLayer { get; private set; }
        private int PlatformLayerMask { set; get; }

        public int PlayerLayer { get; private set; }
        private int PlayerLayerMask { set; get; }

        public int ObstacleLayer { get; private set; }
        private int ObstacleLayerMask { set; get; }

        public int FloorLayer { get; private set; }
        private int FloorLayerMask { set; get; }

        public int WallLayer { get; private set; }
        private int WallLayerMask { set; get; }

        public int CoinMagnetLayer { get; private set; }
        private int CoinMagnetLayerMask { set; get; }

    }
}
