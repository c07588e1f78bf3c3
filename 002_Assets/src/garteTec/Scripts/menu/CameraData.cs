/*
 * A named camera position; getTitle requires camName to hold at least three entries.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraData
{
    public string[] camName;
    public Vector3 camPosition;

    public virtual string getTitle()
    {
        return MainVars.correctString(this.camName[0], this.camName[1], this.camName[2]);
    }
}
