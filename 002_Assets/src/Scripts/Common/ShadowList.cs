/*
 * Serializable pair of a shadow name, empty by default, and a size vector.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ShadowList
{
    public string		shadowName;
    public Vector3		shadowSize;

    public ShadowList()
    {
        shadowName = string.Empty;
    }
}
