/*
 * Holds the audio clip for obstacle collisions, assigned in the inspector.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public class PlayerSoundConfig : MonoBehaviour
    {
        public AudioClip obstacleCollision;
    }
}
