/*
 * Runs the main menu. Start connects callbacks into the windows, the fade, the loading bar and two
 * 3D lists. Update then does one-time setup, starts a delayed cloud login, plays a sound when cash
 * rises and polls input every frame. A press raycasts through two cameras to find a button by
 * name. The release dispatches that name in checkControl, which switches airports, buys items,
 * opens windows or moves between page 0 (airport choice) and page 1 (aircraft and fleet). Playing
 * leads to nextScreen, which loads the chosen airport scene asynchronously while the loading bar
 * shows progress.
 */
using System;

/// <summary>
/// One fleet-list row. It holds indexes into the current airport's aircraftData and that aircraft's
/// liveries. Selectable is false for default "_0" liveries, so fleetCheck never toggles them and
/// fleetDraw shows them without a checkbox.
/// </summary>
[System.Serializable]
internal class airportListAircraft
{
	public bool Selectable;
	public int Aircraft;
	public int Livery;
	
	public airportListAircraft( int ac,  int lv,  bool sel)
	{
		Aircraft = ac;
		Livery = lv;
		Selectable = sel;
	}
}

/// <summary>
/// Wraps a parameterless delegate as a Boo ICallable so menu components can call back into
/// MainMenu. Call ignores its arguments and returns null.
/// </summary>
internal class ActionCallable : Boo.Lang.ICallable
{
	private readonly System.Action action;
	
	public ActionCallable( System.Action action)
	{
		this.action = action;
	}
	
	public object Call( object[] args)
	{
		action();
		return null;
	}
}

/// <summary>
/// Wraps a delegate that takes an int as an ICallable for the list engines. Call expects at least
/// one argument and converts args[0] to the item index passed on.
/// </summary>
internal class IndexActionCallable : Boo.Lang.ICallable
{
	private readonly System.Action<int> action;
	
	public IndexActionCallable( System.Action<int> action)
	{
		this.action = action;
	}
	
	public object Call( object[] args)
	{
		action(System.Convert.ToInt32(args[0]));
		return null;
	}
}


[System.Serializable]
public class MainMenu : UnityEngine.MonoBehaviour
{
	public UnityEngine.Camera thisCamera;
	public UnityEngine.Camera windowsCamera;
	public FadeControl fadeControl;
	public LoadingBar loadingBar;
	public UnityEngine.GameObject[] menuButton;
	public UnityEngine.GameObject[] windowsButton;
	public UnityEngine.GameObject buttonBuy;
	public UnityEngine.GameObject buttonPlay;
	public PriceLabel airportPriceLabel;
	public PriceLabel liveryPriceLabel;
	public UnityEngine.GameObject liveryBuy;
	/// <summary>
	/// Positions within menuButton of the airport arrows. setAirport hides the left arrow at
	/// airport 0 and the right arrow at airport 4.
	/// </summary>
	public int leftSelectorIndex;
	public int rightSelectorIndex;
	public TitleBar titleBar;
	public LevelIndicator levelIndicator;
	public UnityEngine.GameObject[] airportTitle;
	public UnityEngine.GameObject[] aircraftTitle;
	public UnityEngine.GameObject[] airportImage;
	public SetupWindow wndSetup;
	public PurchaseWindow wndPurchase;
	public ExitWindow wndExit;
	public ResetWindow wndReset;
	public UnityEngine.AudioSource cashSnd;
	public UnityEngine.AudioSource coinsSnd;
	public UnityEngine.AudioSource clickSnd;
	public UnityEngine.GameObject exitBtn;
	public UnityEngine.GameObject backBtn;
	public SceneData[] sceneData;
	public UnityEngine.GameObject[] mainMeshes;
	public UnityEngine.GameObject[] aircraftLogos;
	public UnityEngine.GameObject flagObject;
	public HorizontalList3D liveryListEngine;
	public VerticalList3D fleetListEngine;
	public UnityEngine.Texture2D checkOn;
	public UnityEngine.Texture2D checkOff;

	public UnityEngine.GameObject aircraftSelectLeft;
	public UnityEngine.GameObject aircraftSelectRight;
	
	private MenuButton[] menuScript;
	private MenuButton[] windowsScript;

	private InputData inputData = new InputData(true, false);
	/// <summary>
	/// Name of the button hit on the last press. checkControl consumes it on release and then
	/// clears it, so a release with no earlier hit does nothing.
	/// </summary>
	private string buttonName = string.Empty;
	private bool isInit;
	private UnityEngine.AsyncOperation async;
	/// <summary>
	/// The value -1 means no cash has been read yet. The first reading therefore refreshes the
	/// title bar without playing the coin sound.
	/// </summary>
	private float oldCash = -1;
	private float currentCash;
	private UnityEngine.Animator transition;
	private UnityEngine.GameObject aircraftShow;
	private int aircraftIndex;
	private int liveryIndex;
	/// <summary>
	/// Price of the shown livery while it still has to be bought, otherwise 0. setLivery keeps it
	/// current.
	/// </summary>
	private float liveryPrice;
	private string liveryItem = string.Empty;
	/// <summary>
	/// Fleet rows for the aircraft page, ordered by aircraft and then livery. readAircraftSelected
	/// rebuilds it, a livery purchase appends to it, and transitionEnd empties it on page 0.
	/// </summary>
	private System.Collections.Generic.List<airportListAircraft> aptList = new System.Collections.Generic.List<airportListAircraft>();
	private bool exitApp;

	/// <summary>
	/// Seconds to wait after init before cloud login runs, once.
	/// </summary>
	private float startCloud = 0.5f;

	public virtual void  Start()
	{
		UnityEngine.Time.timeScale = 1;
		MainVars.GamePaused = false;
		// Without MainVars.started, the scene jumps to intro_message. Nothing below is set up, and
		// Update also stays idle.
		if (MainVars.started)
		{
			
			UnityEngine.QualitySettings.SetQualityLevel(2);
			UnityEngine.QualitySettings.anisotropicFiltering = UnityEngine.AnisotropicFiltering.ForceEnable;
			UnityEngine.Screen.sleepTimeout = -1;
			UnityEngine.Application.targetFrameRate = 24;
			
			UnityEngine.Resources.UnloadUnusedAssets();
			
			UnityEngine.Time.timeScale = 1;
			UnityEngine.AudioListener.volume = 1;
			UnityEngine.AudioListener.pause = MainVars.masterVolume == 0;
			
			MainVars.GamePaused = false;
			
			// Keeps the visible half-width at 10.65 world units on any aspect ratio. For example,
			// 1920x1080 gives 10.65/1920*1080 ≈ 5.99.
			thisCamera.orthographicSize = 10.65f / UnityEngine.Screen.width * UnityEngine.Screen.height;
			
			wndSetup.resetWindow(new ActionCallable(resetWindow));
			wndReset.resetData(new ActionCallable(resetData));
			
			// The fade control is given nextScreen and the loading bar is given dataLoad.
			// LoadingBar.Refresh invokes dataLoad.
			fadeControl.setFunction(new ActionCallable(this.nextScreen));
			loadingBar.setFunction(new ActionCallable(this.dataLoad));
			if (!object.ReferenceEquals(menuButton, null))
			{
				// menuScript[i] must stay paired with menuButton[i], because controlCheck and
				// clearButtons use the same index for both arrays.
				menuScript = new MenuButton[this.menuButton.Length];
				for (int i=0;i<this.menuButton.Length;i++)
				{
					menuScript[i] = (MenuButton)this.menuButton[i].GetComponent("MenuButton");
				}
			}
			if (!object.ReferenceEquals(windowsButton, null))
			{
				windowsScript = new MenuButton[this.windowsButton.Length];
				for (int i=0;i<this.windowsButton.Length;i++)
				{
					windowsScript[i] = (MenuButton)this.windowsButton[i].GetComponent("MenuButton");
				}
			}
			transition = (UnityEngine.Animator)this.gameObject.GetComponent("Animator");
			
			// The livery list gets select and draw callbacks. The fleet list also gets fleetCheck
			// for its checkboxes.
			liveryListEngine.SetProcess(new IndexActionCallable(this.liverySelect), new IndexActionCallable(this.liveryDraw));
			fleetListEngine.SetProcess(new IndexActionCallable(this.fleetSelect), new IndexActionCallable(this.fleetDraw), new IndexActionCallable(this.fleetCheck));			
		}
		else
		{
			UnityEngine.Application.LoadLevel("intro_message");
		}
	}
	
	public virtual void  Update()
	{
		if (MainVars.started)
		{
			// First frame after start: resets the button states and shows the current airport
			// before cloud sync begins.
			if (!isInit)
			{
				isInit = true;
				clearButtons();
				setAirport();
				
				MainVars.cloudSync();
			}
			else if (startCloud > 0 && !MainVars.GameCenterStart)
			{
				// Counts the 0.5 s down once. At zero it flags GameCenterStart, so this branch and
				// the login never repeat.
				startCloud -= UnityEngine.Time.deltaTime;
				if (startCloud <= 0)
				{
					MainVars.GameCenterStart = true;
					startCloud = 0;
					MainVars.cloudLogin();
				}
			}
			currentCash = MainVars.getCash();
			if (currentCash != oldCash)
			{
				// Plays the coin sound only on a rise after the first reading. Going from -1 to
				// 100 is silent, 100 to 150 plays it, and 150 to 120 only refreshes the title bar.
				if (coinsSnd != null && oldCash < currentCash && oldCash >= 0)
				{
					coinsSnd.Play();
				}
								
				titleBar.setValues();
				oldCash = currentCash;
			}
			controlCheck();
		}
	}
	
	private void resetWindow()
	{
		wndReset.WindowOpen();
	}
	
	private void resetData()
	{
		MainVars.dataReset();
		setAirport();
	}
	
	private void clearButtons()
	{
		if (!object.ReferenceEquals(menuScript, null))
		{
			for (int i=0;i<this.menuScript.Length;i++)
			{
				menuScript[i].setState(0);
			}
		
			for (int i=0;i<this.windowsScript.Length;i++)
			{
				windowsScript[i].setState(0);
			}
		}
	}
	
	private void controlCheck()
	{
		if (inputData.getButtonDown())
		{
			// On press, rays from both cameras go through the pointer. Buttons match by transform
			// name, not by reference, and only when idle (state 0). The windows camera is checked
			// second, so a match there overwrites buttonName.
			UnityEngine.Vector3 fp = inputData.getPosition();
			
			UnityEngine.Ray ray = thisCamera.ScreenPointToRay(fp);
			UnityEngine.Ray ray1 = windowsCamera.ScreenPointToRay(fp);
			UnityEngine.RaycastHit hit = new UnityEngine.RaycastHit();
			
			if (UnityEngine.Physics.Raycast(ray.origin, ray.direction, out hit, 1000f) && !object.ReferenceEquals(menuButton, null))
			{
				for (int i=0;i<this.menuButton.Length;i++)
					if (hit.transform.name == menuButton[i].transform.name  && menuScript[i].getState() == 0)
					{
						if (clickSnd != null)
						{
							clickSnd.Play();
						}
						buttonName = menuButton[i].transform.name;
						menuScript[i].setState(1);
						break;
					}
			}
			
			if (UnityEngine.Physics.Raycast(ray1.origin, ray1.direction, out hit, 1000f) && !object.ReferenceEquals(menuButton, null))
			{
				for (int i=0;i<this.windowsButton.Length;i++)
					if (hit.transform.name == windowsButton[i].transform.name  && windowsScript[i].getState() == 0)
					{
						if (clickSnd != null)
						{
							clickSnd.Play();
						}
						buttonName = windowsButton[i].transform.name;
						windowsScript[i].setState(1);
						break;
					}
			}
		}
		else if (inputData.getButtonUp())
		{
			// On release, every button is drawn unpressed before the stored name is acted on.
			clearButtons();
			checkControl();
		}
	}
	
	private void checkControl()
	{
		int i = MainVars.CurrentAirport;
		float price = 0;
		// Switch cases are button transform names, so renaming a button in the scene disconnects
		// its action.
		exitApp = false;
		switch (buttonName)
		{
		case "ButtonAircrafts":
			{
				// Enters page 1. It loads ownership and saved selection into the scene data and
				// aptList, then starts from the first aircraft and livery. Input stays locked
				// until transitionEnd releases it.
				aircraftSelectLeft.SetActive(false);
				aircraftSelectRight.SetActive(true);
				readAircraftSelected();
				liveryPriceLabel.setValue(0);
				liveryBuy.SetActive(false);
				aircraftIndex = 0;
				liveryIndex = 0;
				MainVars.InputLocked = true;
				MainVars.CurrentPage = 1;
				transition.SetTrigger("AircraftMenu");
				break;
			}
		case "ButtonPurchase":
			{
				wndPurchase.WindowOpen();
				break;
			}
		case "ButtonBuyAirport":
			{
				// If cash falls short, the purchase window gets the shortfall. For example, a
				// price of 500 with 320 cash opens it with 180. Otherwise a successful buy redraws
				// with forceUnlocked so Play replaces Buy at once.
				price = MainVars.getPrice("airport_" + i);
				if (currentCash < price)
				{
					wndPurchase.WindowOpen(price - currentCash);
				}
				else
				{
					if (MainVars.buyProduct("airport_" + i))
					{
						if (cashSnd != null)
						{
							cashSnd.Play();
						}
						setAirport(true);
					}
				}
				break;
			}
		case "ButtonBuyLivery":
			{
				// If cash falls short, the purchase window is opened with the full livery price.
				if (currentCash < liveryPrice)
				{
					wndPurchase.WindowOpen(liveryPrice);
				}
				else
				{
					if (MainVars.buyProduct(liveryItem))
					{
						if (cashSnd != null)
						{
							cashSnd.Play();
						}
						
						// After a buy, the livery is marked owned and selected and appended as a
						// selectable fleet row. Both lists are redrawn and the selection file is
						// rewritten.
						liveryPrice = 0;
						sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[liveryIndex].Buyed = true;
						sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[liveryIndex].Selected = true;
						
						aptList.Add(new airportListAircraft(aircraftIndex, liveryIndex, true));
						liveryListEngine.ListFill(sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries.Count, false);
						fleetListEngine.ListFill(aptList.Count, true);
						
						recalcIncome();
						setLivery();
						saveAircraftSelected();
					}
				}
				break;
			}
		case "ButtonSetup":
			{
				wndSetup.WindowOpen();
				break;
			}
		case "RightSelector":
			{
				nextAirport();
				break;
			}
		case "LeftSelector":
			{
				prevAirport();
				break;
			}
		case "AircraftLeftSelector":
			{
				// Aircraft arrows clamp aircraftIndex to 0..Count-1. setAircraft(true, 0) shows
				// the first livery of the new aircraft.
				aircraftIndex--;
				if (aircraftIndex < 0)
				{
					aircraftIndex = 0;
				}
				setAircraft(true,0);
				break;
			}
			case "AircraftRightSelector":
			{
				aircraftIndex++;
				if (aircraftIndex > this.sceneData[MainVars.CurrentAirport].aircraftData.Count - 1)
				{
					aircraftIndex = this.sceneData[MainVars.CurrentAirport].aircraftData.Count - 1;
				}
				setAircraft(true,0);
				break;
			}
		case "ButtonPlay":
			{
				fadeControl.fadeOut();
				break;
			}
		case "ButtonLeaderboard":
			{
				MainVars.showLeaderboard();
				break;
			}
		case "ButtonAchievements":
			{
				MainVars.showAchievements();
				break;
			}
		case "SelectAll":
			{
				// Checks every livery whose product id does not end in "_0", owned or not. On
				// reload, readAircraftSelected only re-selects ids that are owned. Each id must be
				// at least two characters long for Substring.
				for (int aa = 0; aa < this.sceneData[MainVars.CurrentAirport].aircraftData.Count; aa++)
				{
					for (int ll = 0; ll < this.sceneData[MainVars.CurrentAirport].aircraftData[aa].liveries.Count; ll++)
					{
						if (sceneData[MainVars.CurrentAirport].aircraftData[aa].liveries[ll].productID.Substring(sceneData[MainVars.CurrentAirport].aircraftData[aa].liveries[ll].productID.Length - 2).CompareTo("_0") != 0)
						{
							sceneData[MainVars.CurrentAirport].aircraftData[aa].liveries[ll].Selected = true;
						}
					}
				}
				// Redraws the rows already in aptList; aptList itself is unchanged.
				fleetListEngine.ListFill(aptList.Count, false);
				break;
			}
		case "UnselectAll":
			{
				for (int aa = 0; aa < this.sceneData[MainVars.CurrentAirport].aircraftData.Count; aa++)
				{
					for (int ll = 0; ll < this.sceneData[MainVars.CurrentAirport].aircraftData[aa].liveries.Count; ll++)
					{
						if (sceneData[MainVars.CurrentAirport].aircraftData[aa].liveries[ll].productID.Substring(sceneData[MainVars.CurrentAirport].aircraftData[aa].liveries[ll].productID.Length - 2).CompareTo("_0") != 0)
						{
							sceneData[MainVars.CurrentAirport].aircraftData[aa].liveries[ll].Selected = false;
						}
					}
				}
				fleetListEngine.ListFill(aptList.Count, false);
				break;
			}
																															
		case "ExitKey":
			{
				// On page 0 the exit confirmation opens. On page 1 the selection is saved and the
				// MainMenu animation plays, with input locked until transitionEnd.
				int page = MainVars.CurrentPage;
				if (page == 0)
 				{
					exitApp = true;
		            wndExit.WindowOpen();
				}
				else if (page == 1)
				{
					MainVars.InputLocked = true;
					saveAircraftSelected();
					MainVars.CurrentPage = 0;
    				transition.SetTrigger("MainMenu");
				}
				break;
			}
		default:
			{
				break;
			}
		}
		buttonName = string.Empty;
	}
	
	private void setAirport()
	{
		setAirport(false);
	}
	
	/// <summary>
	/// Shows the airport at MainVars.CurrentAirport. Only the title, image and aircraft-title
	/// objects at that index are active. A price of 0 counts as unlocked, which shows Play instead
	/// of Buy.
	/// </summary>
	private void setAirport( bool forceUnlocked)
	{
		int lv = MainVars.CurrentAirport;
		float price = MainVars.getPrice("airport_" + lv);
		if (forceUnlocked)
		{
			price = 0;
		}
		
		// Airport 0 is always free. If it still has a price, it is granted through giveItem and
		// treated as 0.
		if (price != 0 && lv == 0)
		{
			MainVars.giveItem("airport_" + lv, 1);
			price = 0;
		}
		
    	// airportImage is indexed by airportTitle's length, so it needs at least as many entries.
    	for (int i=0;i<this.airportTitle.Length;i++)
	    {
    		airportTitle[i].SetActive(i==lv);
    		airportImage[i].SetActive(i==lv);    		
    	}
		for (int i=0;i<this.aircraftTitle.Length;i++)
	    {
	    	aircraftTitle[i].SetActive(i==lv);
	    }
		titleBar.setValues();
		levelIndicator.setValues();
		
		airportPriceLabel.setValue(price);
		
		menuButton[leftSelectorIndex].SetActive(lv > 0);
		menuButton[rightSelectorIndex].SetActive(lv < 4);
		
		buttonPlay.SetActive(price == 0);
		buttonBuy.SetActive(!(price == 0));
	}
	
	private void nextAirport()
	{
		int lv = MainVars.CurrentAirport;
		// Airports run from 0 to 4, and these clamps match the arrow visibility in setAirport.
		if (lv < 4)
		{
			lv++;
		}
		
		MainVars.CurrentAirport = lv;
		setAirport();
	}
	
	private void prevAirport()
	{
		int lv = MainVars.CurrentAirport;
		if (lv > 0)
		{
			lv--;
		}
		MainVars.CurrentAirport = lv;
		setAirport();
	}
	
	public virtual void  nextScreen()
	{
		// Quits if the exit window flagged an exit. Otherwise it stores the airport and loads
		// "Airport" plus a two-digit index, for example airport 3 loads "Airport03".
		if (wndExit.exitApp)
		{
			UnityEngine.Application.Quit();
		}
		else
		{
			MainVars.SavedAirport = MainVars.CurrentAirport;
			async = UnityEngine.Application.LoadLevelAsync("Airport" + MainVars.CurrentAirport.ToString("00"));
			loadingBar.Open();
		}
	}
	
	public virtual void  dataLoad()
	{
		// Needs async from nextScreen. Progress is a 0–1 fraction that setValue turns into a
		// percent.
		loadingBar.setValue(async.progress);
	}
	
	public virtual void  transitionEnd()
	{
		// Completes a page change. Page 0 destroys the preview and empties the lists, while page 1
		// fills the fleet list and shows the first aircraft. Input is unlocked in both cases.
		int page = MainVars.CurrentPage;
		if (page == 0)
		{
			exitBtn.SetActive(true);
			backBtn.SetActive(false);
			aircraftClear();
			aptList.Clear();
			liveryListEngine.Clear();
			fleetListEngine.Clear();
		}
		else if (page == 1)
		{
			exitBtn.SetActive(false);
			backBtn.SetActive(true);
			fleetListEngine.ListFill(aptList.Count, true);
			setAircraft(true, 0);
		}
		MainVars.InputLocked = false;
	}
	
	private void aircraftClear()
	{
		if (aircraftShow != null)
		{
			UnityEngine.Object.Destroy(aircraftShow);
		}
		aircraftShow = null;		
	}
	
	private void setAircraft( bool startIndex,  int currentLivery)
	{
		// When startIndex is false, the current liveryIndex is kept.
		if (startIndex)
		{
			liveryIndex = currentLivery;
		}
		aircraftClear();
		
		// A new instance of the mesh chosen by meshIndex replaces the previous preview, which
		// aircraftClear destroys first.
		aircraftShow = ((UnityEngine.GameObject)(UnityEngine.Object.Instantiate(mainMeshes[sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].meshIndex])));
		
		liveryListEngine.ListFill(sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries.Count,  startIndex);
		
		setLivery();
		
		// The preview is parked at height 100.
		aircraftShow.transform.position = new UnityEngine.Vector3(0, 100, 0);
		
		aircraftShow.SetActive(true);
		
		aircraftSelectLeft.SetActive(aircraftIndex>0);
		aircraftSelectRight.SetActive(aircraftIndex<sceneData[MainVars.CurrentAirport].aircraftData.Count - 1);
		
		// Only the logo whose position equals the aircraft's meshIndex stays active.
		for (int i=0;i<this.aircraftLogos.Length;i++)
		{
			aircraftLogos[i].SetActive(sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].meshIndex == i);
		}
	}
	
	private void setLivery()
	{
		UnityEngine.Renderer renderer = ((UnityEngine.Renderer)(aircraftShow.GetComponent("Renderer")));
		if (renderer != null)
		{
			// Each texture entry with an empty object path goes to a material slot of the root
			// renderer. A non-empty path is resolved with getObjectIn. Nothing is applied if the
			// root has no Renderer.
			for (int i=0;i<this.sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[liveryIndex].Textures.Length;i++)
			{
				if (this.sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[liveryIndex].Textures[i].@object.Length == 0)
				{
					renderer.materials[this.sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[liveryIndex].Textures[i].materialIndex].SetTexture("_MainTex", this.sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[liveryIndex].Textures[i].texture);
				}
				else
				{
					UnityEngine.GameObject go = getObjectIn(aircraftShow,  this.sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[liveryIndex].Textures[i].@object);
					UnityEngine.Renderer renderer1 = ((UnityEngine.Renderer)(go.GetComponent("Renderer")));
					renderer1.materials[this.sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[liveryIndex].Textures[i].materialIndex].SetTexture("_MainTex",  this.sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[liveryIndex].Textures[i].texture);
				}
			}
		}
		
		if (flagObject != null)
		{
			renderer = ((UnityEngine.Renderer)(flagObject.GetComponent("Renderer")));
			if (renderer != null)
			{
				renderer.materials[0].SetTexture("_MainTex",  this.sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[liveryIndex].Flag);
			}
		}
		
		// Records the shown livery's product id and decides whether it can be bought.
		liveryItem = sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[liveryIndex].productID; 
		
		bool toBuy = !sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[liveryIndex].Buyed;
		float price = MainVars.getPrice(liveryItem);
		
		// A livery that is not owned but priced 0 is granted through giveItem and never shows as
		// buyable. For example, not owned at 200 sets liveryPrice to 200 and shows Buy, while an
		// owned livery gives 0 and hides it.
		if (toBuy && price == 0)
		{
			MainVars.giveItem(liveryItem, 1);
		}
		
		if (price == 0)
		{
			toBuy = false;
		}
		
		if (toBuy)
		{
			liveryPrice = price;
		}
		else
		{
			liveryPrice = 0;
		}
		liveryPriceLabel.setValue(liveryPrice);
		liveryBuy.SetActive(toBuy);
	}
	
	private UnityEngine.GameObject getObjectIn(UnityEngine.GameObject mainObj,  string objName)
	{
		UnityEngine.GameObject result = null;
		string objList = objName;
		
		string splitS = "";        
		// Walks a ";"-separated child path. For example, "Body;Wing" finds Body under mainObj,
		// then Wing under Body. Every segment must exist, because FindChild returns null for a
		// missing name and .gameObject then throws.
		int nextSplit = objList.IndexOf(";");

		while (nextSplit >= 0)
		{
            splitS = objList.Substring(0, nextSplit);
            objList = objList.Substring(nextSplit + 1);
            
            if (result == null)
            	result = mainObj.transform.FindChild(splitS).gameObject;
            else
            	result = result.transform.FindChild(splitS).gameObject;
            
	        nextSplit = objList.IndexOf(";");
		}
		// The last or only segment is resolved after the loop. A path without ";" is a direct
		// child of mainObj.
		if (result == null)
           	result = mainObj.transform.FindChild(objList).gameObject;
        else
            result = result.transform.FindChild(objList).gameObject;

		return result;
		
	}
	
	private void readAircraftSelected()
	{
				
		bool own = false;
		// File suffix is the airport number plus one in two digits, so airport 0 uses "01".
		int indexas = MainVars.CurrentAirport + 1;
		string fileName = "1A20B0C8D1EF0" + indexas.ToString("00");
		
		System.Collections.Generic.List<string> owneds = new System.Collections.Generic.List<string>();
		
		owneds.Clear();
		aptList.Clear();
		
		// The file holds a word count followed by that many encrypted product ids of selected
		// liveries. A missing or unreadable file leaves owneds empty.
		if (MainVars.checkFile(fileName))
		{
			BinaryFile fl = new BinaryFile(fileName);
			if (fl.fileOk())
			{
				int k = fl.readWord();
				for (int i=0;i<k;i++)
				{
					owneds.Add(fl.readEncryptString());
				}
			}
			fl.Close();
		}
		
		for (int i=0;i<sceneData[MainVars.CurrentAirport].aircraftData.Count;i++)
		{
			for (int j=0;j<sceneData[MainVars.CurrentAirport].aircraftData[i].liveries.Count;j++)
			{
				// With saved ids, Buyed comes from isOwn, and Selected is set only for ids that
				// are owned and listed. "_0" defaults are forced selected and added as
				// non-selectable rows, and other owned liveries become selectable rows.
				if (owneds.Count > 0)
				{
					own = MainVars.isOwn(sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].productID);
					sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].Selected = false;
					sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].Buyed = own;
					if (own)
					{
						for (int k=0;k<owneds.Count;k++)
						{
							if (owneds[k].CompareTo(sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].productID) == 0)
							{
								sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].Selected = true;
								break;
							}
						}
					}
					if (sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].productID.Substring(sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].productID.Length - 2).CompareTo("_0") == 0)
					{
						sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].Selected = true;
						aptList.Add(new airportListAircraft(i, j, false));

					}
					else if (own)
					{
						aptList.Add(new airportListAircraft(i, j, true));
					}
				}
				else
				{
					// With no saved ids, "_0" liveries are marked bought and selected. The others
					// take ownership from isOwn and start unselected.
					if (sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].productID.Substring(sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].productID.Length - 2).CompareTo("_0") == 0)
					{
						sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].Buyed = true;
						sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].Selected = true;
						aptList.Add(new airportListAircraft(i, j, false));
					}
					else
					{
						own = MainVars.isOwn(sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].productID);
						sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].Buyed = own;
						sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].Selected = false;
						if (own)
						{
							aptList.Add(new airportListAircraft(i, j, true));
						}
					}
				}
			}
		}
		recalcIncome();
	}

	private void saveAircraftSelected()
	{
		System.Collections.Generic.List<string> owneds = new System.Collections.Generic.List<string>();
		
		int indexas = MainVars.CurrentAirport + 1;
		string fileName = "1A20B0C8D1EF0" + indexas.ToString("00");
		
		// The old file is deleted and rewritten. It stores only selected ids not ending in "_0",
		// since loading re-selects the defaults anyway.
		MainVars.deleteFile(fileName);
		
		for (int i=0;i<sceneData[MainVars.CurrentAirport].aircraftData.Count;i++)
		{
			for (int j=0;j<sceneData[MainVars.CurrentAirport].aircraftData[i].liveries.Count;j++)
			{
				if (sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].productID.Substring(sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].productID.Length - 2).CompareTo("_0") != 0 && sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].Selected)
				{
					owneds.Add(sceneData[MainVars.CurrentAirport].aircraftData[i].liveries[j].productID);
				}
			}
		}
		
		
		BinaryFile fl = new BinaryFile(fileName);
		if (fl.fileOk())
		{
			fl.writeWord(owneds.Count);
			for (int k=0;k<owneds.Count;k++)
			{
				fl.writeEncryptString(owneds[k]);
			}
		}
		fl.Close();
	}

	private void recalcIncome()
	{
	}
	
	private void liveryDraw( int itemIndex)
	{
		// Draw callback for a livery row. The flag passed to setCompany is true only when the
		// livery is not owned and its price is above 0.
		string item = sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[itemIndex].productID;
		float price = MainVars.getPrice(item);
		bool show = !sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[itemIndex].Buyed;
		if (show)
		{
			show = price > 0;
		}
		liveryListEngine.setCompany(itemIndex, sceneData[MainVars.CurrentAirport].aircraftData[aircraftIndex].liveries[itemIndex].Icon, show);
	}
	
	private void liverySelect( int itemIndex)
	{
		if (clickSnd != null)
		{
			clickSnd.Play();
		}
		// Tapping a livery makes it the preview and refreshes the price and Buy state.
		liveryIndex = itemIndex;
		setLivery();
	}
	
	private void fleetDraw( int itemIndex)
	{
		// Row itemIndex maps through aptList to an aircraft and livery. Default rows get no
		// checkbox, and the others show checkOn or checkOff according to Selected.
		fleetListEngine.setModel(itemIndex, sceneData[MainVars.CurrentAirport].aircraftData[aptList[itemIndex].Aircraft].aircraftModel);
		fleetListEngine.setLivery(itemIndex, sceneData[MainVars.CurrentAirport].aircraftData[aptList[itemIndex].Aircraft].liveries[aptList[itemIndex].Livery].Name);
		fleetListEngine.setCompany(itemIndex, sceneData[MainVars.CurrentAirport].aircraftData[aptList[itemIndex].Aircraft].liveries[aptList[itemIndex].Livery].Icon);
		if (!aptList[itemIndex].Selectable)
		{
			fleetListEngine.setNoChecked(itemIndex);
		}
		else
		{
			if (sceneData[MainVars.CurrentAirport].aircraftData[aptList[itemIndex].Aircraft].liveries[aptList[itemIndex].Livery].Selected)
			{
				fleetListEngine.setChecked(itemIndex, checkOn);
			}
			else
			{
				fleetListEngine.setChecked(itemIndex, checkOff);
			}
		}
	}
	
	private void fleetSelect( int itemIndex)
	{
		if (clickSnd != null)
		{
			clickSnd.Play();
		}
		// A row for a different aircraft rebuilds the preview starting at that row's livery. A row
		// for the same aircraft only swaps the livery.
		if (aptList[itemIndex].Aircraft != aircraftIndex)
		{
			aircraftIndex = aptList[itemIndex].Aircraft;
			setAircraft(true, aptList[itemIndex].Livery);
		}
		else
		{
			liveryIndex = aptList[itemIndex].Livery;
			setLivery();
		}
	}
	
	private void fleetCheck( int itemIndex)
	{
		// Toggles Selected only for selectable rows. The change reaches the file only when ExitKey
		// or a livery purchase calls saveAircraftSelected.
		if (aptList[itemIndex].Selectable)
		{
			if (clickSnd != null)
			{
				clickSnd.Play();
			}
			bool selected = !sceneData[MainVars.CurrentAirport].aircraftData[aptList[itemIndex].Aircraft].liveries[aptList[itemIndex].Livery].Selected;
			sceneData[MainVars.CurrentAirport].aircraftData[aptList[itemIndex].Aircraft].liveries[aptList[itemIndex].Livery].Selected = selected;
			if (selected)
			{
				fleetListEngine.setChecked(itemIndex, checkOn);
			}
			else
			{
				fleetListEngine.setChecked(itemIndex, checkOff);
			}
			recalcIncome();
		}
	}
}
