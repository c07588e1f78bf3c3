/*
 * Shows text built by MainVars.correctString from three inspector strings, and scales the button
 * object to mark state 0 (full size) or 1 (95%).
 */
using UnityEngine;

[System.Serializable]
public class MenuButton : MonoBehaviour
{
	public GameObject button;
	public int buttonState = 0;
	public string[] buttonText;
	public TextMesh textMesh;
	
	public void Start() {
		if((textMesh != null) && (buttonText != null) && (buttonText.Length > 2)) {
			textMesh.richText = true;
			textMesh.text = MainVars.correctString(buttonText[0], buttonText[1], buttonText[2]);
		}
		startState();
	}
	
	public void Update() {
	}
	
	private void startState() {
		int aux = buttonState;
		// 99 matches no real state, so setState always applies the inspector value at start.
		buttonState = 99;
		setState(aux);
	}
	
	public void setState(int newState) {
		int aux = newState;
		// States other than 0 and 1 are stored but leave the scale unchanged.
		if(buttonState != aux) switch(aux) {
			case 0: button.transform.localScale = new Vector3(1, 1, 1); break;
			case 1: button.transform.localScale = new Vector3(0.95f, 0.95f, 1); break;
		}
		buttonState = aux;
	}
	
	public int getState() {
		return buttonState;
	}
}
