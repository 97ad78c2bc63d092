/*
 * Concrete appearance-rules component with no members of its own.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public class CollidableAppearanceRules:AppearanceRules
    {
    }
}
