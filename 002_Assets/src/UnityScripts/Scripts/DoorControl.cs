/*
 * Drives up to four door Animators from a service clock. setDoors starts the clock at zero and
 * clears every door's need. The four setters then give each door its need and its open and close
 * times, so they must come after setDoors. Update advances the clock while the game is not paused,
 * and fires Open or Close only when a door's wanted state changes.
 */
using System;
using UnityEngine;

/// <summary>
/// The doors of an aircraft on the ground: each opens some seconds into the service and closes near its end,
/// through its Animator's Open and Close.
/// </summary>
[Serializable]
public class DoorControl : MonoBehaviour
{
	public Animator serviceDoor;

	public Animator cargo1Door;

	public Animator cargo2Door;

	public Animator mainDoor;

	/// <summary>
	/// Seconds since the service started, -1 when none.
	/// </summary>
	private float serviceClock = -1;

	private bool[] needed = new bool[4];

	private float[] closeAt = new float[4];

	private float[] openAt = new float[4];

	/// <summary>
	/// Kept across setDoors, so a door left open from the last service gets Close on the next
	/// Update.
	/// </summary>
	private bool[] isOpen = new bool[4];

	private Animator[] doors ()
	{
		return new Animator[] { serviceDoor, cargo1Door, cargo2Door, mainDoor };
	}

	public virtual void setDoors (float serviceTime)
	{
		serviceClock = 0;
		for (int i = 0; i < needed.Length; i++)
			needed [i] = false;
	}

	private void setDoor (int door, bool isNeeded, float closeTime, float openTime)
	{
		needed [door] = isNeeded;
		closeAt [door] = closeTime;
		openAt [door] = openTime;
	}

	public virtual void setServiceDoor (bool isNeeded, float closeTime, float openTime)
	{
		setDoor (0, isNeeded, closeTime, openTime);
	}

	public virtual void setCargo1Door (bool isNeeded, float closeTime, float openTime)
	{
		setDoor (1, isNeeded, closeTime, openTime);
	}

	public virtual void setCargo2Door (bool isNeeded, float closeTime, float openTime)
	{
		setDoor (2, isNeeded, closeTime, openTime);
	}

	public virtual void setMainDoor (bool isNeeded, float closeTime, float openTime)
	{
		setDoor (3, isNeeded, closeTime, openTime);
	}

	public virtual void Update ()
	{
		if (serviceClock < 0 || MainVars.GamePaused)
			return;
		serviceClock += Time.deltaTime;
		Animator[] anim = doors ();
		for (int i = 0; i < needed.Length; i++) {
			// A door is open for openAt <= clock < closeAt; with openAt 5 and closeAt 30 it opens
			// at 5 s and closes at 30 s.
			bool open = needed [i] && serviceClock >= openAt [i] && serviceClock < closeAt [i];
			if (open != isOpen [i]) {
				isOpen [i] = open;
				if (anim [i] != null)
					anim [i].SetTrigger (open ? "Open" : "Close");
			}
		}
	}
}
