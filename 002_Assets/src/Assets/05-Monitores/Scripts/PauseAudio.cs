/*
 * Pauses all audio while the game is paused. On resuming, it stays paused if the master volume is
 * 0.
 */
using UnityEngine;
using System;

[Serializable]
public class PauseAudio : MonoBehaviour {

	bool isPaused;

	public virtual void  Start () {
	}

	public virtual void  Update () {
		if (isPaused != MainVars.GamePaused) {
			isPaused = MainVars.GamePaused;
			if (isPaused)
				AudioListener.pause = true;
			else
				AudioListener.pause = MainVars.masterVolume == 0;
		}
	}
}
