using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class PauseWindow : MonoBehaviour{
	public Camera				thisCamera;			//Camera that this window is at
	public GameObject[]			menuButton;			//The menu buttons on the window
	public FadeControl			fadeControl;		//This is a fade control
	
	public AudioSource 			clickSnd;			//Sound for clicking a button
	
	private MenuButton[]		menuScript;			//The scripts on the menu buttons
	
	private Animator 			wndAnim;			//This is the animator that controls the window
	
	private bool				wndOpen = false;	//Whether or not the window is open
	private InputData			inputData = new InputData(false, false);
	
	private string 				buttonName = "";	//The name of the button that had it pressed
	private bool				exitApp = false;	//Whether you're exiting the app or not
	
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
		clearButtons();
	}	
	
	//Update is called once per frame
	public virtual void Update(){
		// wndOpen only turns true in WindowOpened, so clicks made during the open animation are
		// ignored.
		if(wndOpen)controlCheck();
	}
	
	//Clears the buttons of their pressed state
	private void clearButtons(){
		if(menuScript != null)
		{
			foreach (MenuButton s in menuScript)
                s.setState(0);
		}
	}	
	
	//Checks for user input
	private void controlCheck(){
		if(inputData.getButtonDown()){
			Ray ray = thisCamera.ScreenPointToRay(inputData.getPosition());
			RaycastHit hit;
			
			if(Physics.Raycast(ray.origin, ray.direction, out hit, 1000)){
				if(menuButton != null){
					for(var i = 0; i < menuButton.Length; i++){
						// Buttons are matched by the name of the hit object, so each button name
						// must be unique and its collider must be on the named object.
						if(hit.transform.name == menuButton[i].transform.name){
							// A held button stays in state 1, so the sound plays once per press.
							if(menuScript[i].getState() == 0){
								//Play the sound if we have
								if(clickSnd != null)clickSnd.Play();
								
								buttonName = menuButton[i].transform.name;
								menuScript[i].setState(1);
							}
							break;
						}
					}
				}
			}
		}
		else if(inputData.getButtonUp()){
			// Buttons are reset before the action runs, and buttonName is cleared afterwards, so a
			// release with no fresh press does nothing.
			clearButtons();
			checkControl();	
		}	
	}	
	
	//Check the control
	private void checkControl(){
		switch (buttonName){
			//LET'S GO TO SOME MENU OPTION!
			case "btnExit":
				// exitApp keeps GamePaused true through WindowClosed, so the game stays paused
				// during the fade out.
				exitApp = true;
				fadeControl.fadeOut();
				WindowClose();
				break;
			case "btnContinue":
				exitApp = false;
				WindowClose();
				break;
		}
		
		buttonName = "";
	}
	
	//Opens the window
	public virtual void WindowOpen(){
		Time.timeScale = 1.0f;
		exitApp = false;
		MainVars.InputLocked = true;
		MainVars.WindowLocked = true;
		MainVars.GamePaused = true;
		
		wndAnim.SetTrigger("Open");
	}
	
	//Closes the window
	public virtual void WindowClose(){
		// The guard stops a second close from firing the Close trigger again.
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
		if(!exitApp)MainVars.GamePaused = false;
	}
	
	//Calls first thing when the window is OpenClosed
	public virtual void WindowStarted(){
	}
}
