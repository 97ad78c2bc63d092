// Replacement of the maker's common library (Cyvezo.Common), written from its callers in src/.
using UnityEngine;

namespace Cyvezo.Common
{
    /// <summary>
    /// Static logging front for classes that are not behaviours.
    /// </summary>
    public static class CyvezoDebug
    {
        public static void LogError(object message)
        {
            Debug.LogError(message);
        }
    }
}
