using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class PurchaseWindow : MonoBehaviour{
	public Camera				thisCamera;			//Camera that this window is at
	public GameObject[]			menuButton;			//The menu buttons on the window
	public MenuLabel			neededText;			//This is the label on how much coins the prupose needs
	
	public AudioSource 			clickSnd;			//Sound for clicking a button
	
	private MenuButton[]		menuScript;			//The scripts on the menu buttons
	
	private Animator 			wndAnim;			//This is the animator that controls the window
	
	private bool				wndOpen = false;	//Whether or not the window is open
	private InputData			inputData = new InputData(false, false);
	
	private string 				buttonName = "";	//The name of the button that had it pressed
	private float				needed = 0;			//The amount needed to make the purchase window right
	private string				coinPurchase = "";	//The coin purchase we're wanting to make?
	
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
						// must be unique.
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
			case "Coins1k":
				// The button name only picks a product id. The purchase itself waits for
				// WindowClosed, after the close animation.
				coinPurchase = "coins_1k";
				WindowClose();
				break;
			case "Coins2k":
				coinPurchase = "coins_2k";
				WindowClose();
				break;
			case "Coins5k":
				coinPurchase = "coins_5k";
				WindowClose();
				break;
			case "Coins10k":
				coinPurchase = "coins_10k";
				WindowClose();
				break;
			case "Coins15k":
				coinPurchase = "coins_15k";
				WindowClose();
				break;
			case "Coins25k":
				coinPurchase = "coins_25k";
				WindowClose();
				break;
			case "Coins50k":
				coinPurchase = "coins_50k";
				WindowClose();
				break;
			case "Coins100k":
				coinPurchase = "coins_100k";
				WindowClose();
				break;
			//DON'T WANT TO BUY? CLOSE!!! XD
			case "Close":
				WindowClose();
				break;
		}
		
		buttonName = "";
	}
	
	//Opens the window
	public virtual void WindowOpen(){	
		// An amount of 0 leaves the needed label blank.
		WindowOpen(0);
	}
	
	public virtual void WindowOpen(float isNeeded){
		Time.timeScale = 1.0f;
		needed = isNeeded;
		// Cleared on every open, so a choice from an earlier visit is not bought again.
		coinPurchase = "";
		MainVars.InputLocked = true;
		MainVars.WindowLocked = true;
		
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
		
		//A purchase has to be made
		if(coinPurchase != "")MainVars.buyCoins(coinPurchase);
	}
	
	//Calls first thing when the window is OpenClosed
	public virtual void WindowStarted(){
		// Zero or negative amounts show no text.
		if(needed > 0){
			// The label gets English, Portuguese and Spanish variants. ToString("0") rounds to a
			// whole number, so 149.6 shows as "YOU NEED $150".
			neededText.setText(MainVars.correctString("YOU NEED $", "VOCÊ PRECISA DE $", "NECESITAS DE $") + needed.ToString("0"));
		}
		else neededText.setText("");
	}
}
