/*
 * Serializable pair of a prefab and an integer ID, with no behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class EditorObjectData
{
    public GameObject prefab;
    public int ID;
}
