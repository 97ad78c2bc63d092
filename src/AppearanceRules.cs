/*
 * Empty abstract component base with no members; CollidableAppearanceRules derives from it.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public abstract class AppearanceRules : MonoBehaviour
    {
    }
}
