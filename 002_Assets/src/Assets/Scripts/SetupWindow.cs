using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class SetupWindow : MonoBehaviour{
	public Camera				thisCamera;			//Camera that this window is at
	public GameObject[]			menuButton;			//The menu buttons on the window
	public GameObject[]			menuSelection;		//The menu selections on the thing
	
	public AudioSource 			clickSnd;			//Sound for clicking a button
	
	private MenuButton[]		menuScript;			//The scripts on the menu buttons
	private MenuSelection[]		selectionScript;	//The scripts on the menu selections
	
	private Animator 			wndAnim;			//This is the animator that controls the window
	
	private bool				wndOpen = false;	//Whether or not the window is open
	private InputData			inputData = new InputData(false, false);
	
	private string 				buttonName = "";	//The name of the button that had it pressed
	private ICallable			resetFunc = null;	//This is the function that we call to execute a reset.
	private	bool				isReset = false;	//Whether or not you want to reset or not
	
	//Use this for initialization
	public virtual void Start(){
		// The Animator must be on this same object, because the Open and Close triggers are sent
		// to it.
		wndAnim = (Animator) gameObject.GetComponent("Animator");
		
		if(menuButton != null){
			// menuScript <- an array that contains the length of menuButtons. The length is not defined on this script, but it's based on how many buttons the player puts into this script.
			menuScript = new MenuButton[menuButton.Length];
			for (var i = 0; i < menuButton.Length; i++)
        menuScript[i] = (MenuButton) menuButton[i].GetComponent("MenuButton");
		}
		
		// This has to be built before clearButtons below, since clearButtons calls setValues,
		// which indexes selectionScript.
		if(menuSelection != null){
			selectionScript = new MenuSelection[menuSelection.Length];
			for (var j = 0; j < menuSelection.Length; j++)
        selectionScript[j] = (MenuSelection) menuSelection[j].GetComponent("MenuSelection");
		}
		clearButtons();
	}	
	
	//Update is called once per frame
	public virtual void Update(){
		if(wndOpen)controlCheck();
	}
	
	//Sets the reset function
	public virtual void resetWindow(ICallable rstFunc){
		resetFunc = rstFunc;
	}
	//Clears the buttons of their pressed state
	private void clearButtons(){
		if(menuScript != null)
		{
			foreach (MenuButton s in menuScript)
                s.setState(0);
		}
		
		setValues();
	}	
	
	//Sets the values of the selections
	private void setValues(){
		// menuSelection needs at least six entries, in this order: quality 0, 1 and 2, subtitles,
		// voices, volume.
		selectionScript[0].setState(MainVars.graphicQuality == 0);
		selectionScript[1].setState(MainVars.graphicQuality == 1);
		selectionScript[2].setState(MainVars.graphicQuality == 2);
		selectionScript[3].setState(MainVars.pilotSubtitles);
		selectionScript[4].setState(MainVars.pilotVoices);
		// The volume selection shows as set while the sound is muted.
		selectionScript[5].setState(MainVars.masterVolume == 0);
		// This is reapplied on every release, because clearButtons calls setValues.
		AudioListener.pause = (MainVars.masterVolume == 0);
	}
	
	//Checks for user input
	private void controlCheck(){
		if(inputData.getButtonDown()){
			Ray ray = thisCamera.ScreenPointToRay(inputData.getPosition());
			RaycastHit hit;
			
			if(Physics.Raycast(ray.origin, ray.direction, out hit, 1000)){
				if(menuButton != null){
					for(var i = 0; i < menuButton.Length; i++){
						if(hit.transform.name == menuButton[i].transform.name){
							if(menuScript[i].getState() == 0){
								//Play the sound if we have
								if(clickSnd != null)clickSnd.Play();
								
								buttonName = menuButton[i].transform.name;
								menuScript[i].setState(1);
							}
							break;
						}
					}
					
					// Selections are only handled if no button set buttonName during this press.
					// "selection" matches no case in checkControl, so the release only clears it.
					for(var j = 0; j < menuSelection.Length; j++){
						if(hit.transform.name == menuSelection[j].transform.name && buttonName == ""){
							//Play the sound if we have
							if(clickSnd != null)clickSnd.Play();
								
							buttonName = "selection";
							switch(menuSelection[j].transform.name){
								case "Low":
									MainVars.graphicQuality = 0;
									break;
								case "Med":
									MainVars.graphicQuality = 1;
									break;
								case "High":
									MainVars.graphicQuality = 2;
									break;
								// Subtitles and voices are never both off. Turning subtitles off
								// forces voices on and the volume back to 1.
								case "Subtitles":
									MainVars.pilotSubtitles = !MainVars.pilotSubtitles;
									if(!MainVars.pilotSubtitles){
										MainVars.pilotVoices = true;
										MainVars.masterVolume = 1;
									}
									break;
								case "Voices":
									MainVars.pilotVoices = !MainVars.pilotVoices;
									// Turning voices off forces subtitles on, and turning voices
									// on restores the volume to 1.
									if(!MainVars.pilotVoices)MainVars.pilotSubtitles = true;
									if(MainVars.pilotVoices)MainVars.masterVolume = 1;
									break;
								case "Volume":
									if(MainVars.masterVolume == 0){
										MainVars.masterVolume = 1;
									}
									else{
										// Muting turns voices off and subtitles on, so the pilot
										// is still readable without sound.
										MainVars.masterVolume = 0;
										MainVars.pilotVoices = false;
										MainVars.pilotSubtitles = true;
									}
									break;
							}
							// The selections are refreshed at once, so the change shows before the
							// button is released.
							setValues();
							break;
						}
					}
				}
			}
		}
		else if(inputData.getButtonUp()){
			clearButtons();
			checkControl();	
		}	
	}	
	
	//Check the control
	private void checkControl(){
		switch (buttonName){
			//LET'S GO TO SOME MENU OPTION!
			case "Close":
				isReset = false;
				WindowClose();
				break;
			case "Reset":
				isReset = true;
				WindowClose();
				break;
		}
		
		buttonName = "";
	}
	
	//Opens the window
	public virtual void WindowOpen(){
		Time.timeScale = 1.0f;
		MainVars.InputLocked = true;
		MainVars.WindowLocked = true;
		
		// Cleared on every open, so an earlier Reset is not carried over.
		isReset = false;
		
		wndAnim.SetTrigger("Open");
	}
	
	//Closes the window
	public virtual void WindowClose(){
		if(wndOpen){
			Time.timeScale = 1.0f;
			wndOpen = false;
			MainVars.InputLocked = true;
			MainVars.WindowLocked = true;
			
			wndAnim.SetTrigger("Close");
		}
	}
	
	//Calls after the window is opened
	public virtual void WindowOpened(){
		MainVars.InputLocked = false;
		wndOpen = true;
	}
	
	//Calls after the window is closed
	public virtual void WindowClosed(){
		MainVars.InputLocked = false;
		MainVars.WindowLocked = false;
		
		// Settings are saved on every close, for both Close and Reset.
		MainVars.saveVars();
		
		// The reset runs only after the save, and only for Reset.
		if(isReset && resetFunc != null)resetFunc.Call(new object[0]);
	}
	
	//Calls first thing when the window is OpenClosed
	public virtual void WindowStarted(){
	}
}
