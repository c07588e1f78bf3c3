/*
 * Shows buttonOn or buttonOff to match a boolean state, switching the objects only when the state
 * changes.
 */
using UnityEngine;

[System.Serializable]
public class MenuSelection : MonoBehaviour
{
	public bool buttonState = false;
	
	public GameObject buttonOn;
	public GameObject buttonOff;
	
	public void Start() {
		startState();
	}
	
	public void Update() {
	}
	
	private void startState() {
		bool aux = buttonState;
		// Inverting first makes setState see a change, so the inspector value is applied at start.
		buttonState = !buttonState;
		setState(aux);
	}
	
	public void setState(bool newState) {
		bool aux = newState;
		if(buttonState != aux) {
			buttonOn.SetActive(aux);
			buttonOff.SetActive(!aux);
		}
		buttonState = aux;
	}
	
	public bool getState() {
		return buttonState;
	}
}
