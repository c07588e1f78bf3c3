/*
 * Sets the orthographic size so the camera view is 21.3 world units wide at any aspect ratio.
 */
using UnityEngine;
using System;

[Serializable]
public class NullCamera : MonoBehaviour {

	public Camera thisCamera;

	public virtual void  Start () {
		thisCamera.orthographicSize = (10.65f/Screen.width) * Screen.height;
	}

	public virtual void  Update () {
	
	}
}
