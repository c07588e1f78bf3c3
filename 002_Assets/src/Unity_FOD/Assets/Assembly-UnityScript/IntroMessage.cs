/*
 * Runs the intro screen. It shows a message in the player's language, fades out on a click or
 * after 20 seconds, then loads main_menu asynchronously while a loading bar shows progress. Start
 * hands nextScreen and dataLoad to the fade and the loading bar as their callbacks.
 */
using System;
using UnityEngine;

[Serializable]
public class IntroMessage : MonoBehaviour
{
	public Camera thisCamera;

	public GameObject[] messages;

	public FadeControl fadeControl;

	public LoadingBar loadingBar;

	public GameObject IAPObject;

	public AudioSource clickSnd;

	/// <summary>
	/// A window lock blocks clicks here, but pause does not.
	/// </summary>
	private InputData inputData = new InputData(true, false);

	private AsyncOperation async;

	private bool isInit = false;

	public virtual void Start()
	{
		thisCamera.orthographicSize = 10.65f / Screen.width * Screen.height;
		DontDestroyOnLoad(IAPObject.transform);
		// -1 is SleepTimeout.NeverSleep.
		Screen.sleepTimeout = -1;
		Application.targetFrameRate = 300;
		Resources.UnloadUnusedAssets();
		Time.timeScale = 1f;
		fadeControl.setFunction(new ActionCallable(nextScreen));
		loadingBar.setFunction(new ActionCallable(dataLoad));
		MainVars.FBStart();
	}

	public virtual void Update()
	{
		if (!isInit)
		{
			// Runs once on the first frame; readVars must come first because lngCode picks the
			// message.
			isInit = true;
			MainVars.readVars();
			messages[MainVars.lngCode].SetActive(true);
		}
		// Repeats every frame after 20 s until input is locked.
		if (!MainVars.InputLocked && Time.timeSinceLevelLoad > 20f)
		{
			fadeControl.fadeOut();
		}
		controlCheck();
	}

	private void controlCheck()
	{
		if (inputData.getButtonDown())
		{
			if (clickSnd != null)
			{
				clickSnd.Play();
			}
			fadeControl.fadeOut();
		}
		else if (inputData.getButtonUp())
		{
		}
	}

	public virtual void nextScreen()
	{
		async = Application.LoadLevelAsync("main_menu");
		loadingBar.Open();
	}

	public virtual void dataLoad()
	{
		// async is set only by nextScreen, which must run before this.
		loadingBar.setValue(async.progress);
	}
}
