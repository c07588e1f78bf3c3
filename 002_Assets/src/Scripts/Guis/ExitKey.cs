/*
 * Handles a screen's Exit button. A press is traced by raycast from thisCamera to a registered
 * menu button, which plays a click and is marked pressed; the release then acts on it. On page 0
 * Exit opens the quit window. On page 1 it locks input, returns to page 0 and fires the MainMenu
 * animator trigger. Start must run first, since it builds the MenuButton array the checks use.
 */
using UnityEngine;

[System.Serializable]
public class ExitKey : MonoBehaviour
{
    public Camera							thisCamera;
    public GameObject[]						menuButton;
    public ExitWindow						wndExit;
    public AudioSource						clickSnd;
    public Animator							transition;
    MenuButton[]							menuScript;
    InputData								inputData;
    string									buttonName;

    public ExitKey()
    {
        inputData = new InputData(true, true);
        buttonName = string.Empty;
    }

    public virtual void Start()
    {
		if (menuButton != null) 
		{
			menuScript = new MenuButton[menuButton.Length];
			// menuScript[i] pairs index for index with menuButton[i]; the input loops rely on that
			// pairing.
			for (int i = 0; i < menuButton.Length; ++i) menuScript[i] = (MenuButton)menuButton[i].GetComponent("MenuButton");
        }
        clearButtons();
    }

    public virtual void Update()
    {
        controlCheck();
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
                        // Buttons are matched by object name, so any hit collider whose name
                        // equals a button's name counts as that button.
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
            // Every button returns to state 0 before the recorded action runs, so the pressed look
            // ends even when nothing was recorded.
            clearButtons();
            checkControl();
        }
    }

    void checkControl()
    {
        switch (buttonName)
        {
            case "Exit":
                // Pages other than 0 and 1 ignore Exit.
                switch (MainVars.CurrentPage)
                {
                    case 0:
                        wndExit.WindowOpen();
                        break;

                    case 1:
                        MainVars.InputLocked = true;
                        MainVars.CurrentPage = 0;
                        transition.SetTrigger("MainMenu");
                        break;
                }
                break;
        }
        // Cleared after each release, so a later release without a new press does nothing.
        buttonName = string.Empty;
    }

    public virtual void Main() { }
}
