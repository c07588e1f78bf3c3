/*
 * Runs a gate-choice dialog whose icons show each gate's state, and setGate switches one icon
 * between its Locked, Disabled, Filled and Free children. A release on a button passes that
 * button's array index to the setFunction callback and closes the window. The button named Close
 * only closes it. WindowOpen locks input and fires Open, and clicks are read only after
 * WindowOpened.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GateWindow : MonoBehaviour
{
    public Camera				thisCamera;
    public GameObject[]			menuIcons;
    public GameObject[]			menuButton;
    public TextMesh				titleText;
    public AudioSource			clickSnd;
    MenuButton[]				menuScript;
    Animator					wndAnim;
    bool						wndOpen;
    InputData					inputData;
    /// <summary>
    /// -1 means no button is pressed, 9999 marks the Close button, and any other value is a
    /// menuButton index.
    /// </summary>
    int							buttonIndex;
    Boo.Lang.ICallable			wndFunction;
	
    public GateWindow()
    {
        inputData = new InputData(false, false);
        buttonIndex = -1;
    }

    public virtual void Start()
    {
        wndAnim = (Animator)gameObject.GetComponent("Animator");
		if (menuButton != null)
		{
			menuScript = new MenuButton[menuButton.Length];
			for (int i = 0; i < menuButton.Length; i++) menuScript[i] = (MenuButton)menuButton[i].GetComponent("MenuButton");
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
	 
	    public virtual void setGate(int gateNum, int gateStatus)
    {
        // Each icon in menuIcons needs children named Locked, Disabled, Filled and Free.
        GameObject locked = menuIcons[gateNum].transform.FindChild("Locked").gameObject;
        GameObject disabled = menuIcons[gateNum].transform.FindChild("Disabled").gameObject;
        GameObject filled = menuIcons[gateNum].transform.FindChild("Filled").gameObject;
        GameObject free = menuIcons[gateNum].transform.FindChild("Free").gameObject;

        // Exactly one child is shown per status: 0 Locked, 1 Disabled, 2 Filled, 3 Free; any other
        // status leaves the icon unchanged.
        switch (gateStatus)
        {
            case 0:
                locked.SetActive(true);
                disabled.SetActive(false);
                filled.SetActive(false);
                free.SetActive(false);
                break;

            case 1:
                locked.SetActive(false);
                disabled.SetActive(true);
                filled.SetActive(false);
                free.SetActive(false);
                break;

            case 2:
                locked.SetActive(false);
                disabled.SetActive(false);
                filled.SetActive(true);
                free.SetActive(false);
                break;

            case 3:
                locked.SetActive(false);
                disabled.SetActive(false);
                filled.SetActive(false);
                free.SetActive(true);
                break;
        }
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
                                // Close is recognized by its name, so it can sit at any position
                                // in menuButton.
                                if (menuButton[i].transform.name == "Close") buttonIndex = 9999;
                                else buttonIndex = i;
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
            checkControl();
        }
    }

    void checkControl()
    {
        if (buttonIndex >= 0)
        {
            // Example: a release on the button at index 2 calls the callback with 2 and then
            // closes; a Close release only closes.
            if (buttonIndex != 9999) if (wndFunction != null) wndFunction.Call(new object[] { buttonIndex });
            WindowClose();
        }
        // Reset after every release, so a later release without a new press does nothing.
        buttonIndex = -1;
    }

    public virtual void WindowOpen(string sTitle)
    {
        Time.timeScale = 1f;
        MainVars.InputLocked = true;
        MainVars.WindowLocked = true;
        wndAnim.SetTrigger("Open");
        titleText.text = sTitle;
        buttonIndex = -1;
    }

    public virtual void WindowClose()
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
    }

    public virtual void WindowStarted() { }

    /// <summary>
    /// True only between WindowOpened and the next WindowClose.
    /// </summary>
    public virtual bool isOpened()
    {
        return wndOpen;
    }

    public virtual void Main() { }
}
