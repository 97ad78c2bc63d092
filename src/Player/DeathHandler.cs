/*
 * Signature of the IPlayer.OnDie callback, which receives the death details.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player
{
    public delegate void DeathHandler(PlayerDeathEventArgs args);
}
