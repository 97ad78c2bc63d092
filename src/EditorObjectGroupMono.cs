/*
 * Unity component holding a list of EditorObjectData entries and a boolean state for each item,
 * keyed by object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public class EditorObjectGroupMono : MonoBehaviour
    {
        public List<EditorObjectData> EditorObjectGroup = new List<EditorObjectData>();
        public Dictionary<object, bool> EditorListItemStates = new Dictionary<object, bool>();
    }
}
