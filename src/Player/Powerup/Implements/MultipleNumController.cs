/*
 * A powerup with no behaviour of its own; the manager reads its base-class Multiple by operation
 * type.
 */
using Cyvezo.InfiniteRunner;
using Cyvezo.InfiniteRunner.Player;
using Cyvezo.InfiniteRunner.Player.Powerup;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player.Powerup.Implements
{
    public class MultipleNumController : PowerupControllerAbstract
    {

        public MultipleNumController()
        {
        }
    }

}
