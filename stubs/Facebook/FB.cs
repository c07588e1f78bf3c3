// Stand-in for the Facebook SDK's FB (global namespace): Init calls back initialised; ActivateApp logs.
using System;

public static class FB
{
	public static bool IsInitialized { get; private set; }

	public static void Init(Action onInitComplete, Action<bool> onHideUnity, string authResponse)
	{
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	public static void ActivateApp() { UnityEngine.Debug.Log("FB: app activated"); }
}
