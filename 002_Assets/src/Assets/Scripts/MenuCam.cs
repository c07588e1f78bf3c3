/*
 * Places one column of animated buttons across an orthographic camera's viewport. A press inside
 * that viewport becomes a column index, passed to a Boo callable on release. SetMenu sets each
 * column's Animator trigger and optional storm object, caching the status in buttonData so
 * triggers fire only on change. Input is ignored while MainVars.GamePaused is set.
 */
using UnityEngine;

[System.Serializable]
public class LngButtons
{
	public GameObject[] button;
}

[System.Serializable]
public class MenuCam : MonoBehaviour
{
	/// <summary>
	/// Each entry holds three variants. Start keeps active only the one whose index equals
	/// MainVars.lngCode.
	/// </summary>
	public LngButtons[] buttons;
	public GameObject[] btnStorm;
	
	private InputData inputData = new InputData(true, true);
	private Boo.Lang.ICallable processCell = null;
	
	private float tchX;
	private float tchY;
	private float tchW;
	private float tchH;
	
	private int touchFinger = -1;
	private int selectedButton = -1;
	private int[] buttonData;
	
	public void Start() {
		camera.orthographicSize = 10.65f / Screen.width * Screen.height;
		tchX = Screen.width * camera.rect.xMin;
		tchY = Screen.height * (1 - camera.rect.yMax);
		tchW = Screen.width * camera.rect.width;
		tchH = Screen.height * camera.rect.height;
		
		// Columns share the viewport width. With width 800 and four entries, the centres fall at
		// 100, 300, 500 and 700 px.
		float btnW = Screen.width * camera.rect.width / buttons.Length;
		float btnY = Screen.height - Screen.height * 0.125f;
		float btnX = btnW / 2;
		
		buttonData = new int[buttons.Length];
		for(var b = 0; b < buttons.Length; b++) {
			buttonData[b] = 0;
			// Only the x of the converted point is used. y and z come from this transform.
			var vectorAux = camera.ScreenToWorldPoint(new Vector3(btnX, btnY, 0));
			for(var l = 0; l < 3; l++) {
				buttons[b].button[l].transform.position = new Vector3(vectorAux.x, transform.position.y, transform.position.z);
				buttons[b].button[l].SetActive(MainVars.lngCode == l);
			}
			
			if(btnStorm[b] != null) {
				btnStorm[b].transform.position = new Vector3(vectorAux.x, transform.position.y, transform.position.z);
				btnStorm[b].SetActive(false);
			}
			btnX += btnW;
		}
	}
	
	public void Update() {
		if(!MainVars.GamePaused) controlCheck();
	}
	
	public void SetProcess(Boo.Lang.ICallable pFunc) {
		processCell = pFunc;
	}
	
	private void SetStatus(int btn, int cStatus) {
		for(int i = 0; (i < 3); i ++) if(buttons[btn].button[i].activeSelf) {
			var anim = (Animator)buttons[btn].button[i].GetComponent("Animator");
			if(anim != null) {
				switch(cStatus) {
					case 0: anim.SetTrigger("Disable"); break;
					case 1: anim.SetTrigger("On"); break;
					case 2: anim.SetTrigger("Blink"); break;
				}
			}
		}
	}
	
	public void SetMenu(bool[] btEnabled, bool[] btAlert, bool isStorm) {
		var stm = isStorm;
		for(var i = 0; (i < buttons.Length); i++) {
			stm = isStorm;
			// 1 is on and 2 blinks for an alert. Disabled (0) overrides an alert and also hides
			// the storm object.
			int btnStts = 1;
			if(btAlert[i]) btnStts = 2;
			if(!btEnabled[i]) btnStts = 0;
			if(btnStts == 0) stm = false;
			
			if(buttonData[i] != btnStts) SetStatus(i, btnStts);
			if((btnStorm[i] != null) && (btnStorm[i].activeSelf != stm)) btnStorm[i].SetActive(stm);
			
			buttonData[i] = btnStts;
		}
	}
	
	private void controlCheck() {
		Vector3 inputPos = inputData.getPosition();
		float x = inputPos.x;
		// Flips y to a top-left origin to match tchY, which was derived from 1 - rect.yMax.
		float y = Screen.height - inputPos.y;
		
		if(inputData.getButtonDown()) {
			if(x >= tchX && x < tchX + tchW &&
			   y >= tchY && y < tchY + tchH &&
		       (touchFinger < 0)) {
				touchFinger = 0;
				selectedButton = (int)(x / (tchW / buttons.Length));
				if((selectedButton < 0) || (selectedButton > buttons.Length - 1)) selectedButton = -1;
				// Presses on a column whose cached status is 0 are dropped.
				if((selectedButton >= 0) && (buttonData[selectedButton] == 0)) selectedButton = -1;
			}
		} else if(inputData.getButtonUp()) {
			// Fires on release wherever the pointer is, using the column chosen at press time.
			if((selectedButton >= 0) && (processCell != null)) processCell.Call(new object[] { selectedButton });
			touchFinger = -1;
			selectedButton = -1;
		}
	}
}
