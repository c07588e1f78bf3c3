/*
 * Merges mouse and single-touch input into one interface for press, release and position. It picks
 * the mode last seen: a left mouse press selects mouse mode, and any active touch selects touch
 * mode. In touch mode btnPressed makes down and up fire once per touch. The constructor flags
 * choose whether WindowLocked and GamePaused block input, and MainVars.InputLocked always blocks
 * it.
 */
using System;
using UnityEngine;

[Serializable]
public class InputData
{
	private bool isMouse = false;

	private Vector3 lastTouch = Vector3.zero;

	private bool btnPressed = false;

	private bool onWindowLock;

	private bool onPauseLock;

	public InputData(bool tWindow, bool tPause)
	{
		onWindowLock = tWindow;
		onPauseLock = tPause;
	}

	public virtual bool getButtonDown()
	{
		bool result = false;
		if (MainVars.InputLocked || (onWindowLock && MainVars.WindowLocked) || (onPauseLock && MainVars.GamePaused))
		{
			result = false;
		}
		else
		{
			bool mouseButtonDown = Input.GetMouseButtonDown(0);
			if (mouseButtonDown)
			{
				isMouse = true;
			}
			if (Input.touchCount > 0)
			{
				isMouse = false;
			}
			if (isMouse)
			{
				result = mouseButtonDown;
			}
			else if (Input.touchCount == 1 && !btnPressed)
			{
				btnPressed = true;
				result = true;
			}
		}
		return result;
	}

	public virtual bool getButtonUp()
	{
		bool result = false;
		if (MainVars.InputLocked || (onWindowLock && MainVars.WindowLocked) || (onPauseLock && MainVars.GamePaused))
		{
			// Pressed state is cleared during a lock, so the first touch after unlocking counts as
			// a new down, but that touch's up is lost.
			btnPressed = false;
			result = false;
		}
		else
		{
			bool mouseButtonUp = Input.GetMouseButtonUp(0);
			if (mouseButtonUp)
			{
				isMouse = true;
			}
			if (Input.touchCount > 0)
			{
				isMouse = false;
			}
			if (isMouse)
			{
				result = mouseButtonUp;
			}
			else if (Input.touchCount == 0 && btnPressed)
			{
				btnPressed = false;
				result = true;
			}
		}
		return result;
	}

	public virtual Vector3 getPosition()
	{
		if (Input.GetMouseButtonDown(0))
		{
			isMouse = true;
		}
		if (Input.touchCount > 0)
		{
			isMouse = false;
		}
		Vector3 result = Vector3.zero;
		if (isMouse)
		{
			result = Input.mousePosition;
		}
		else
		{
			// Keeps the last single-touch position so the release frame, with touchCount 0, still
			// reports where the finger lifted.
			if (Input.touchCount == 1)
			{
				lastTouch = Input.GetTouch(0).position;
			}
			result = lastTouch;
		}
		return result;
	}
}
