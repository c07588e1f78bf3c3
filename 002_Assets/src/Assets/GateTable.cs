/*
 * Serializable holder pairing a Level value with a Gates value.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GateTable {
    public int Level;
    public int Gates;
}
