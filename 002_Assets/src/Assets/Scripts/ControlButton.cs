/*
 * Tracks a button with three states: 0 disabled, 1 enabled and 2 checked. It swaps the normal and
 * selected child objects and fires Animator triggers. setEnabled starts a transition that blocks
 * setChecked until setTransition or enableSelect clears it. setPressed and setUnpressed only
 * rescale the effect object.
 */
using UnityEngine;

[System.Serializable]
public class ControlButton : MonoBehaviour
{
	public GameObject buttonNormal;
	public GameObject buttonSelect;
	public GameObject buttonEffect;
	public bool canSelect = true;
	private Animator buttonAnim;
	private int buttonState = 1;
	private bool transition = false;
	
	public void Start() {
		buttonAnim = (Animator)transform.GetComponent("Animator");
	}
	
	public void enableSelect() {
		canSelect = true;
		setTransition();
	}
	
	public void setTransition() {
		transition = false;
	}
	
	public void setEnabled(bool newState) {
		// Both branches clear canSelect and restore the normal look, so a checked button loses its
		// check when it is disabled.
		if(!newState && (buttonState > 0)) {
			buttonState = 0;
			transition = true;
			canSelect = false;
			buttonNormal.SetActive(true);
			buttonSelect.SetActive(false);
			if(buttonAnim != null) buttonAnim.SetTrigger("Disable");
		} else if(newState && (buttonState == 0)) {
			buttonState = 1;
			transition = true;
			canSelect = false;
			buttonNormal.SetActive(true);
			buttonSelect.SetActive(false);
			if(buttonAnim != null) buttonAnim.SetTrigger("Enable");
		}
	}

	public void setChecked(bool newState) {
		if(buttonState > 0) {
			// Checking needs an enabled, settled button. Calls made during a transition are
			// dropped, not queued.
			if(newState && (buttonState < 2) && !transition) {
				buttonState = 2;
				buttonNormal.SetActive(false);
				buttonSelect.SetActive(true);
			} else if(!newState && (buttonState == 2) && !transition) {
				buttonState = 1;
				buttonNormal.SetActive(true);
				buttonSelect.SetActive(false);
			}
		}
	}
	
	public void setPressed() {
		buttonEffect.transform.localScale = new Vector3(0.95f, 0.95f, 1);
	}
	
	public void setUnpressed() {
		buttonEffect.transform.localScale = new Vector3(1, 1, 1);
	}
	
	public int getState() {
		return buttonState;
	}
}
