/*
 * Serializable track sample: a position plus the speed and pitch at that point.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TrackPoint
{
    public Vector3		Position;
    public float		Speed;
    public float		Pitch;

    public TrackPoint()
    {
    }
}
