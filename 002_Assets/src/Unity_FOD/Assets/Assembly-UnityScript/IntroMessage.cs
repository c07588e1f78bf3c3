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

	private InputData inputData = new InputData(true, false);

	private AsyncOperation async;

	private bool isInit = false;

	public virtual void Start()
	{
		thisCamera.orthographicSize = 10.65f / (float)Screen.width * (float)Screen.height;
		UnityEngine.Object.DontDestroyOnLoad((UnityEngine.Object)IAPObject.transform);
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
		IntroMessage introMessage = this;
		if (!isInit)
		{
			isInit = true;
			MainVars.readVars();
			messages[MainVars.lngCode].SetActive(true);
		}
		if (!MainVars.InputLocked && !(Time.timeSinceLevelLoad <= 20f))
		{
			fadeControl.fadeOut();
		}
		introMessage.controlCheck();
	}

	private void controlCheck()
	{
		if (inputData.getButtonDown())
		{
			if ((UnityEngine.Object)clickSnd != (UnityEngine.Object)null)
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
		loadingBar.setValue(async.progress);
	}
}
