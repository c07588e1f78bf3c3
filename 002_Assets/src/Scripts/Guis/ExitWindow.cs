/*
 * Runs the quit confirmation dialog through its Animator. WindowOpen locks input and windows,
 * pauses the game and fires Open; clicks are read only after WindowOpened sets wndOpen. A release
 * on btnYes logs out through MainVars, fades the screen out and closes; btnNo only closes.
 * WindowClosed lifts the locks and unpauses only when quitting was not chosen, so a confirmed exit
 * stays paused during the fade.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ExitWindow : MonoBehaviour
{
    public Camera					thisCamera;
    public GameObject[]				menuButton;
    public FadeControl				fadeControl;
    public AudioSource				clickSnd;
    MenuButton[]					menuScript;
    Animator						wndAnim;
    bool							wndOpen;
    InputData						inputData;
    string							buttonName;
    public bool						exitApp;

    public ExitWindow()
    {
        inputData = new InputData(false, false);
        buttonName = string.Empty;
    }

    public virtual void Start()
    {
        // The Animator must sit on this same object; every Open and Close trigger goes through it.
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
		// Input is ignored until WindowOpened runs, so clicks during the opening animation are
		// dropped.
		if (wndOpen) controlCheck();
    }

    void clearButtons()
    {
        if (menuScript != null)
        {
            for (int i = 0; i < menuScript.Length; ++i) menuScript[i].setState(0);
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
                    for (int i = 0; i < menuButton.Length; ++i)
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
            checkControl();
        }
    }

    void checkControl()
    {
        switch (buttonName)
        {
            case "btnYes":
                // Set before closing because WindowClosed reads it to decide whether to unpause.
                exitApp = true;
                MainVars.cloudLogout();
                fadeControl.fadeOut();
                WindowClose();
                break;

            case "btnNo":
                exitApp = false;
                WindowClose();
                break;
        }
        buttonName = string.Empty;
    }

    public virtual void WindowOpen()
    {
        Time.timeScale = 1f;
        // Reset so an earlier confirmed exit does not carry into this opening of the dialog.
        exitApp = false;
        MainVars.InputLocked = true;
        MainVars.WindowLocked = true;
        MainVars.GamePaused = true;
        wndAnim.SetTrigger("Open");
    }

    public virtual void WindowClose()
    {
        // Stops a second Close trigger while the dialog is closing or not yet fully open.
        if (wndOpen)
        {
            Time.timeScale = 1f;
            wndOpen = false;
            // Input stays locked through the closing animation; WindowClosed releases it.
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
        if (!exitApp) MainVars.GamePaused = false;
    }

    public virtual void WindowStarted() { }

    public virtual void Main() { }
}
