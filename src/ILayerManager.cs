/*
 * Supplies the Unity layer indices for platforms, the player, obstacles, floor, walls and the coin
 * magnet.
 */
namespace Cyvezo.InfiniteRunner
{
    public interface ILayerManager
    {
        int PlatformLayer { get; }

        int PlayerLayer { get; }

        int ObstacleLayer { get; }

        int FloorLayer { get; }

        int WallLayer { get; }

        int CoinMagnetLayer { get; }
    }
}
