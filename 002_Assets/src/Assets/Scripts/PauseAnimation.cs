/*
 * Disables this object's Animator while the game is paused and re-enables it on resume. The
 * Animator is looked up once, on the first Update.
 */
using UnityEngine;
using System;

[Serializable]
public class PauseAnimation : MonoBehaviour {

	Animator thisAnimation;
	bool isPaused;
	bool isInit;

	public virtual void  Start () {
	}

	public virtual void  Update () {
		if (!isInit) {
			isInit = true;
			thisAnimation = (Animator)transform.GetComponent("Animator");
		}
		if ((thisAnimation != null) && (isPaused != MainVars.GamePaused)) {
			isPaused = MainVars.GamePaused;
			thisAnimation.enabled = !isPaused;
		}
	}
}
