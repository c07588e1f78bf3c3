/*
 * Deactivates this object at start when graphics quality is below minGraphics.
 */
using UnityEngine;
using System;

[Serializable]
public class QualityControl : MonoBehaviour {

	public int minGraphics;

	public virtual void  Start () {
		if (MainVars.graphicQuality < minGraphics) {
			gameObject.SetActive(false);
		}
	}
}
