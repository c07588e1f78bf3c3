/*
 * Runs a purchase dialog for a gate. WindowOpen builds the title from one of three
 * MainVars.correctString variants plus the gate name, builds the price from MainVars.getPrice, and
 * fires Open. WindowStarted copies both onto the labels, and input is read only after
 * WindowOpened. Any button release closes the dialog, and WindowClosed runs the setFunction
 * callback only for btnYes. WindowClose clears the choice first, so closing from outside never
 * buys.
 */
using UnityEngine;

[System.Serializable]
public class GateBuyWindow : MonoBehaviour
{
    public Camera					thisCamera;
    public GameObject[]				menuButton;
    public TextMesh					titleText;
    public MenuLabel				priceLabel;
    public AudioSource				clickSnd;
    MenuButton[]					menuScript;
    Animator						wndAnim;
    bool							wndOpen;
    InputData						inputData;
    string							buttonName;
    /// <summary>
    /// Callback run with no arguments after a confirmed purchase; when it is null, nothing runs.
    /// </summary>
    Boo.Lang.ICallable				wndFunction;
    string							sTitle;
    string							sValue;
	
    public GateBuyWindow()
    {
        inputData = new InputData(false, false);
        buttonName = string.Empty;
        sTitle = string.Empty;
        sValue = string.Empty;
    }

    public virtual void Start()
    {
        wndAnim = (Animator)gameObject.GetComponent("Animator");
		if (menuButton != null)
		{
			menuScript = new MenuButton[menuButton.Length];
			for (int i = 0; i < menuButton.Length; ++i) menuScript[i] = (MenuButton)menuButton[i].GetComponent("MenuButton");
        }
        clearButtons();
    }

    public virtual void Update()
    {
        if (wndOpen) controlCheck();
    }

    public virtual void setFunction(Boo.Lang.ICallable newFunc)
    {
        wndFunction = newFunc;
    }

    void clearButtons()
    {
		if (menuScript != null)
		{
            for (int b = 0; b < menuScript.Length; b++) menuScript[b].setState(0);
		}
    }

    void controlCheck()
    {
        if (inputData.getButtonDown())
        {
            Ray r = thisCamera.ScreenPointToRay(inputData.getPosition());
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(r.origin, r.direction, out hit, 1000f))
            {
                if (menuButton != null)
                {
                    for (int i = 0; i < menuButton.Length; i++)
                    {
                        if (hit.transform.name == menuButton[i].transform.name)
                        {
                            if (menuScript[i].getState() == 0)
                            {
                                if (clickSnd != null) clickSnd.Play();
                                buttonName = menuButton[i].transform.name;
                                menuScript[i].setState(1);
                            }
                            break;
                        }
                    }
                }
            }
        }
        else if (inputData.getButtonUp())
        {
            clearButtons();
            // Any recorded button, yes or no, closes the window; the choice stays in buttonName
            // for WindowClosed.
            if (buttonName != string.Empty) WindowExit();
        }
    }

    public virtual void WindowOpen(string gateID, string gateName)
    {
        Time.timeScale = 1f;
        // Cleared here so a choice from the previous opening cannot trigger the callback.
        buttonName = string.Empty;
        MainVars.InputLocked = true;
        MainVars.WindowLocked = true;
        sTitle = MainVars.correctString("PURCHASE GATE", "COMPRAR PORTÃO", "COMPRAR PARKING") + " " + gateName;

        // The price is shown with no decimals, e.g. a price of 1500 becomes "$1500".
        sValue = "$" + MainVars.getPrice(gateID).ToString("0");
		
        wndAnim.SetTrigger("Open");
    }

    public virtual void WindowClose()
    {
        if (wndOpen)
        {
            Time.timeScale = 1f;
            buttonName = string.Empty;
            wndOpen = false;
            MainVars.InputLocked = true;
            MainVars.WindowLocked = true;
            wndAnim.SetTrigger("Close");
        }
    }

    void WindowExit()
    {
        if (wndOpen)
        {
            Time.timeScale = 1f;
            wndOpen = false;
            MainVars.InputLocked = true;
            MainVars.WindowLocked = true;
            wndAnim.SetTrigger("Close");
        }
    }

    public virtual void WindowOpened()
    {
        MainVars.InputLocked = false;
        wndOpen = true;
    }

    public virtual void WindowClosed()
    {
        MainVars.InputLocked = false;
        MainVars.WindowLocked = false;
        // The locks are lifted before the callback runs, so code inside it sees input and windows
        // unlocked.
        if (wndFunction != null) if (buttonName == "btnYes") wndFunction.Call(new object[0]);
    }

    public virtual void WindowStarted()
    {
        // Labels change only when this method runs, not in WindowOpen, so the previous text stays
        // until then.
        titleText.text = sTitle;
        priceLabel.setText(sValue);
    }

    public virtual void Main() { }
}
