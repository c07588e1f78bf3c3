/*
 * Sets the orthographic size so the view is always 21.3 world units wide, then places the object
 * at a fractional position in the camera's viewport plus a tilt offset.
 */
using UnityEngine;
using System;

[Serializable]
public class ScreenPosition : MonoBehaviour {

	public Camera thisCamera;
	public float PositionX;
	public float PositionY;
	public float tiltX;
	public float tiltY;

	public virtual void Start () {
		thisCamera.orthographicSize = (10.65f/Screen.width) * Screen.height;
		float sX = (Screen.width*thisCamera.rect.x);
		float sY = (Screen.height*(1-(thisCamera.rect.y+thisCamera.rect.height)));
		// With sY fixed at 0, PositionY is measured from the top of the screen.
		sY = 0;
		float sW = (Screen.width*thisCamera.rect.width);
		float sH = (Screen.height*thisCamera.rect.height);
		float finalX = sX+(sW*PositionX);
		float finalY = Screen.height-(sY+(sH*PositionY));
		Vector3 newPosition = thisCamera.ScreenToWorldPoint(new Vector3(finalX, finalY, 0));
		transform.position = new Vector3(newPosition.x+tiltX, newPosition.y+tiltY, transform.position.z);
	}
}
