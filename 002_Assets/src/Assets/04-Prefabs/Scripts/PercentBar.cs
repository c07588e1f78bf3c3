/*
 * Shows two values against a maximum by scaling two child bars along x: the green bar shows the
 * first value and the yellow bar the second. The second value is never shown below the first.
 * Start locates the bars by child name and applies the inspector values.
 */
using UnityEngine;
using System;

[Serializable]
public class PercentBar : MonoBehaviour {

	/*
	 * Nova versão - 2 valores pra mostrar boost
	 */

	public float maxBar;
	public float maxValue;
	public float currentValue1;
	public float currentValue2;
	GameObject greenBar;
	GameObject yellowBar;

	public PercentBar () {
		maxBar = 100;
		maxValue = 100;
	}

	public virtual void  Start () {
		Component t1 = transform.FindChild("levelbar_min");
		Component t2 = transform.FindChild("levelbar_max");
		if (t1 != null)
			greenBar = (GameObject)t1.gameObject;
		if (t2 != null)
			yellowBar = (GameObject)t2.gameObject;
		setValue();
	}

	public virtual void  Update () {	
	}

	void setValue () {
		float newValue1 = currentValue1;
		float newValue2 = currentValue2;
		setValue(newValue1, newValue2);
	}

	public virtual void setValue (float newValue1, float newValue2, float newMax) {
		maxValue = newMax;
		setValue(newValue1, newValue2);
	}

	public virtual void setValue (float newValue1, float newValue2) {
		// Nothing changes when either maximum is not positive, which avoids dividing by zero.
		if ((maxValue > 0) && (maxBar > 0)) {
			currentValue1 = newValue1;
			currentValue2 = newValue2;
			
			if (currentValue1 > maxValue)
				currentValue1 = maxValue;
			if (currentValue2 > maxValue)
				currentValue2 = maxValue;
			// This keeps the yellow bar at least as long as the green one.
			if (currentValue2 < currentValue1)
				currentValue2 = currentValue1;
			
			// Example: value 30, max 60 and maxBar 100 give a scale of 50. The 0.001 floor keeps
			// the scale nonzero.
			float newBar = ((currentValue1*maxBar)/maxValue);
			if (newBar < 0.001f)
				newBar = 0.001f;
			if (newBar > maxBar)
				newBar = maxBar;
			greenBar.transform.localScale = new Vector3(newBar, greenBar.transform.localScale.y, greenBar.transform.localScale.z);
			
			// The yellow bar is optional.
			if (yellowBar != null) {
				newBar = ((currentValue2*maxBar)/maxValue);
				if (newBar < 0.001f)
					newBar = 0.001f;
				if (newBar > maxBar)
					newBar = maxBar;
				yellowBar.transform.localScale = new Vector3(newBar, yellowBar.transform.localScale.y, yellowBar.transform.localScale.z);
			}
		}
	}
}
