/*
 * Draws a four-item IMGUI menu that waits three seconds, slides in from the right edge and reports
 * clicks by index through a Boo callable. setButtons must run first to build the texts and rects.
 * buttonsDraw then moves and draws them on each GUI pass. menuOut slides them back off-screen and
 * invokes its callback once they arrive.
 */
using UnityEngine;

[System.Serializable]
public class MenuButtons
{
	public bool enabled = false;
	private float startTime = 3;
	
	private GUIStyle btnStyle;
	private string[] btnText;
	private Rect[] btnRect;
	private Boo.Lang.ICallable btnCallback;
	
	private float menuPos;
	/// <summary>
	/// -1 slides left into place, 1 slides right off-screen, and 0 means at rest.
	/// </summary>
	private int transit = -1;
	private float menuSpeed;
	private float menuX;
	private Boo.Lang.ICallable outCallback;
	
	public virtual void setButtons(GUIStyle bStyle, Boo.Lang.ICallable bCallback) {
		btnStyle = bStyle;
		btnCallback = bCallback;
		transit = -1;
		menuPos = Screen.width;
		
		btnText = new string[4];
		btnText[0] = MainVars.correctString("PLAY", "JOGAR", "JUGAR");
		btnText[1] = MainVars.correctString("SETUP", "OPÇÕES", "OPCIONES");
		btnText[2] = MainVars.correctString("BUY CREDITS", "COMPRAR CRÉDITOS", "COMPRAR CRÉDITOS");
		btnText[3] = MainVars.correctString("EXIT", "SAIR", "SALIR");
		
		float btnWidth = Screen.width * 0.4f;
		float btnHeight = Screen.height * 0.1f;
		// Centers the column with 10px gaps. At 800x600, with button height 60, the first top is
		// (600 - (30 + 240)) / 2 = 165.
		float btnY = (Screen.height - ((btnText.Length - 1) * 10 + (btnText.Length * btnHeight))) * 0.5f;
		
		btnRect = new Rect[4];
		for(int c = 0; c < btnRect.Length; c++) {
			btnRect[c] = new Rect(menuPos, btnY, btnWidth, btnHeight);
			btnY += btnHeight + 10;
		}

		menuX = Screen.width * 0.5f + (Screen.width * 0.5f - btnWidth) * 0.5f;
		// Speed is four times the travel distance per second, so each slide lasts about a quarter
		// second. At width 800, menuX is 440 and the speed is 1440.
		menuSpeed = (Screen.width - menuX) * 4;
		enabled = true;
	}
	
	public virtual void menuIn() {
		transit = -1;
	}
	
	public virtual void menuOut(Boo.Lang.ICallable endCallback) {
		outCallback = endCallback;
		transit = 1;
	}
	
	public virtual void buttonsDraw() {
		if(startTime > 0) {
			startTime -= Time.deltaTime;
			if(startTime < 0) startTime = 0;
		} else if(transit != 0) {
			menuPos += transit * menuSpeed * Time.deltaTime;
			if((menuPos < menuX) && (transit < 0)) {
				transit = 0;
				menuPos = menuX;
			}
			if((menuPos >= Screen.width) && (transit > 0)) {
				transit = 0;
				menuPos = Screen.width;
				if(outCallback != null) outCallback.Call(new object[0]);
			}
			
			for(int c = 0; c < btnRect.Length; c++) btnRect[c].x = menuPos;
		}
		if(menuPos < Screen.width) {
			// A moving or disabled menu draws plain labels, so clicks only register once the menu
			// is at rest.
			if((transit != 0) || !enabled) {
				for(int c = 0; c < btnRect.Length; c++) GUI.Label(btnRect[c], btnText[c], btnStyle);
			} else {
				for(int c = 0; c < btnRect.Length; c++) if(GUI.Button(btnRect[c], btnText[c], btnStyle)) {
					if(btnCallback != null) btnCallback.Call(new object[] { c });
				}
			}
		}
	}
}
