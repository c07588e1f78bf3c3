/*
 * Deactivates the object when graphics quality is below minGraphics. Otherwise, for each
 * descendant whose name matches a ShadowList entry, it sets the scale of that descendant's nested
 * MasterObject/Shadow/Shadow child.
 */
using UnityEngine;
using System;

[Serializable]
public class QualityShadowControl : MonoBehaviour {

	public int minGraphics;
	public ShadowList[] shadowCorrect;

	public virtual void  Start () {
		if (MainVars.graphicQuality < minGraphics) {
			gameObject.SetActive(false);
		} else if ((shadowCorrect != null) && (shadowCorrect.Length > 0)) {
			// The result includes this object's own Transform.
			Component[] tTransforms = gameObject.GetComponentsInChildren(typeof(Transform));
			if (tTransforms != null) {
				for (int i = 0; i < tTransforms.Length; i++) {
					for (int j = 0; j < shadowCorrect.Length; j++) {
						if (shadowCorrect[j].shadowName == tTransforms[i].name) {
							Component mObject = tTransforms[i].gameObject.transform.FindChild("MasterObject");
							if (mObject != null) {
								Component sObject1 = mObject.gameObject.transform.FindChild("Shadow");
								if (sObject1 != null) {
									Component sObject2 = sObject1.gameObject.transform.FindChild("Shadow");
									if (sObject2 != null)
										sObject2.gameObject.transform.localScale = shadowCorrect[j].shadowSize;
								}
							}
							// Only the first entry matching a descendant's name is applied.
							break;
						}
					}
				}
			}
		}
	}
}
