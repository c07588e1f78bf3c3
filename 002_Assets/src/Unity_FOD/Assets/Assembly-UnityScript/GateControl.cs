/*
 * Runs one airport gate: a jet bridge whose Animator triggers are named after the docked aircraft,
 * a timed passenger out/in sequence handed to a PaxControl, and an optional walking figure spawned
 * from fingerObject. A gate is started with gateStart, gateStartBoarding or gateStartClosed.
 * Update then counts currentTime down and fires each passenger phase once, in order, using paxOk
 * as a step counter. The figure is a small state machine in workingFunc, moved on by fingerStart,
 * fingerApproach, fingerStop and fingerAbort and ended by fingerKill. The selection and lock flags
 * are only stored here and read back through gateFree, gateFull and gateLocked.
 */
using System;
using UnityEngine;

[Serializable]
public class GateControl : MonoBehaviour
{
	/// <summary>
	/// Start passes this to MainVars.isOwn; a gate that is not owned starts locked with its Pad
	/// shown.
	/// </summary>
	public string storeName = string.Empty;

	/// <summary>
	/// When false, gateStart and gateStartBoarding only record the aircraft name, so no countdown
	/// runs.
	/// </summary>
	public bool haveGate = false;

	public PaxControl paxControl;

	public AirportWaypoint startPoint;

	public int gateType = 0;

	public string gateName = string.Empty;

	public GameObject fingerObject;

	public float fingerDist = 6f;

	/// <summary>
	/// Heading in degrees for DegreesXY: 0 points along +z and 90 along +x.
	/// </summary>
	public float workingDir = 0f;

	public float groundAlt = 0.15f;

	private string aircraftName = string.Empty;

	private float waitTime = 0f;

	private float outTimeStart = 0f;

	private float outTimeEnd = 0f;

	private float inTimeStart = 0f;

	private float inTimeEnd = 0f;

	private float currentTime = 0f;

	private bool isFull = false;

	private bool isFree = true;

	private bool isWaiting = false;

	private bool isOpen = false;

	/// <summary>
	/// Step counter: 0 before out, 1 out running, 2 out stopped, 3 in running, 4 done. Each check
	/// in Update fires only from the step before it.
	/// </summary>
	private int paxOk = 0;

	private bool isLocked = false;

	private Animator gateAnimator;

	private GameObject padObject;

	private bool fingerInit = false;

	private GameObject paxObj;

	private Animator paxAnimator;

	private float paxSpeed = 1.1f;

	/// <summary>
	/// Added to workingDir: 180 makes the figure face and walk back toward the gate, and 0 makes it
	/// face away.
	/// </summary>
	private float localDir = 0f;

	/// <summary>
	/// Figure states: 0 walking in, 1 standing, 2 stopped and waiting, 3 turning, 4 walking away.
	/// Update has no case for 1, so the figure stays put until fingerStop or fingerAbort.
	/// </summary>
	private int workingFunc = 0;

	private float workingSec = 0f;

	private float stopTime = 0f;

	private bool fingerApproaching = false;

	public virtual void Start()
	{
		gateAnimator = (Animator)transform.GetComponent("Animator");
		padObject = transform.FindChild("Pad").gameObject;
		// This runs after padObject is found because gateLock and gateUnlock only toggle the pad
		// when it is set.
		if (MainVars.isOwn(storeName))
		{
			gateUnlock();
		}
		else
		{
			gateLock();
		}
	}

	public virtual void Update()
	{
		if (MainVars.GamePaused)
		{
			return;
		}
		float deltaTime = Time.deltaTime;
		if (fingerInit && paxAnimator != null)
		{
			switch (workingFunc)
			{
			case 0:
				workingSec -= deltaTime;
				if (workingSec <= 0f)
				{
					workingSec = 0f;
					if (fingerApproaching)
					{
						paxAnimator.SetTrigger("Approach");
					}
					else
					{
						paxAnimator.SetTrigger("Idle");
					}
					workingFunc = 1;
				}
				else
				{
					// The figure walks at 0.132 units per second, so the 20 s walk covers 2.64 of
					// the fingerDist + 2 start offset.
					paxObj.transform.position = DegreesXY(workingDir + localDir, deltaTime * 0.132f, paxObj.transform.position);
				}
				break;
			case 2:
				stopTime -= deltaTime;
				if (stopTime <= 0f)
				{
					stopTime = 0f;
					paxAnimator.SetTrigger("Walk");
					workingFunc = 3;
				}
				break;
			case 3:
				// Turns at 180° per second, so going from 180 back to 0 takes one second while the
				// figure keeps moving.
				localDir -= deltaTime * 180f;
				if (localDir <= 0f)
				{
					localDir = 0f;
					workingFunc = 4;
				}
				paxObj.transform.eulerAngles = new Vector3(0f, workingDir + localDir);
				paxObj.transform.position = DegreesXY(workingDir + localDir, deltaTime * 0.132f, paxObj.transform.position);
				break;
			case 4:
				workingSec += deltaTime;
				// After 30 s walking away (about 3.96 units) the figure is destroyed.
				if (workingSec >= 30f)
				{
					workingSec = 0f;
					fingerKill();
				}
				else
				{
					paxObj.transform.position = DegreesXY(workingDir + localDir, deltaTime * 0.132f, paxObj.transform.position);
				}
				break;
			}
		}
		if (haveGate && isWaiting)
		{
			currentTime -= deltaTime;
			// With cTime 100 from gateStart, the bridge extends below 98, passengers go out from
			// 75 to 60 and come in from 40 to 25, and the bridge retracts at 0.
			if (currentTime < waitTime - 2f && !isOpen && gateAnimator != null)
			{
				isOpen = true;
				gateAnimator.SetTrigger(aircraftName + "Extend");
			}
			if (currentTime < outTimeStart && paxOk == 0 && paxControl != null)
			{
				paxOk = 1;
				paxControl.paxStart(0);
			}
			if (currentTime < outTimeEnd && paxOk == 1 && paxControl != null)
			{
				paxOk = 2;
				paxControl.paxStop();
			}
			if (currentTime < inTimeStart && paxOk == 2 && paxControl != null)
			{
				paxOk = 3;
				paxControl.paxStart(1);
			}
			if (currentTime < inTimeEnd && paxOk == 3 && paxControl != null)
			{
				paxOk = 4;
				paxControl.paxStop();
			}
			// Retracting needs isOpen and ends the wait, so Update stops counting.
			if (currentTime <= 0f && isOpen && gateAnimator != null)
			{
				isWaiting = false;
				isOpen = false;
				currentTime = 0f;
				gateAnimator.SetTrigger(aircraftName + "Retract");
			}
		}
	}

	/// <summary>
	/// The bridge extends with no countdown; isWaiting stays false, so Update never retracts it.
	/// </summary>
	public virtual void gateStartClosed(string acName)
	{
		aircraftName = acName;
		isWaiting = false;
		if (gateAnimator != null)
		{
			isOpen = true;
			gateAnimator.SetTrigger(aircraftName + "Extend");
		}
	}

	public virtual void gateStartBoarding(string acName, float cTime)
	{
		aircraftName = acName;
		if (haveGate)
		{
			isWaiting = false;
			waitTime = cTime;
			// Out times of -1 and paxOk 2 skip the outgoing phase. Boarding starts 25 s after the
			// start and stops 25 s before the end; cTime 60 boards from 35 down to 25.
			outTimeStart = -1f;
			outTimeEnd = -1f;
			inTimeStart = waitTime - 25f;
			inTimeEnd = 25f;
			currentTime = waitTime;
			paxOk = 2;
			isWaiting = true;
		}
	}

	public virtual void gateStart(string acName, float cTime)
	{
		aircraftName = acName;
		if (haveGate)
		{
			isWaiting = false;
			waitTime = cTime;
			// The checks in Update run one after another in a single frame. A short cTime such as
			// 30 gives 5, 18, 12 and 25, so all four passenger calls fire in the frame where
			// currentTime drops below 5.
			outTimeStart = waitTime - 25f;
			outTimeEnd = waitTime * 0.6f;
			inTimeStart = waitTime * 0.4f;
			inTimeEnd = 25f;
			currentTime = waitTime;
			paxOk = 0;
			isWaiting = true;
		}
	}

	public virtual void gateUnselect()
	{
		isFull = false;
		isFree = true;
	}

	public virtual void gateSelect()
	{
		isFull = true;
		isFree = false;
	}

	/// <summary>
	/// Clears only isFree; isFull keeps whatever gateSelect or gateUnselect set.
	/// </summary>
	public virtual void freeGate()
	{
		isFree = true;
	}

	public virtual bool gateFree()
	{
		return isFree;
	}

	public virtual bool gateFull()
	{
		return isFull;
	}

	public virtual void forceKill()
	{
		if (paxControl != null)
		{
			paxControl.paxKill();
		}
		fingerKill();
	}

	public virtual void gateLock()
	{
		isLocked = true;
		if (padObject != null)
		{
			padObject.SetActive(true);
		}
	}

	public virtual void gateUnlock()
	{
		isLocked = false;
		if (padObject != null)
		{
			padObject.SetActive(false);
		}
	}

	public virtual bool gateLocked()
	{
		return isLocked;
	}

	public virtual void fingerStart()
	{
		// Does nothing unless graphicQuality > 0, fingerObject is set and no figure exists yet.
		if (MainVars.graphicQuality > 0 && fingerObject != null && paxObj == null)
		{
			fingerApproaching = false;
			paxObj = (GameObject)Instantiate(fingerObject);
			paxAnimator = (Animator)paxObj.transform.FindChild("Object").GetComponent("Animator");
			localDir = 180f;
			paxObj.transform.eulerAngles = new Vector3(0f, workingDir + localDir, 0f);
			// The figure spawns 2 units beyond fingerDist along workingDir, at groundAlt, facing
			// back toward the gate.
			Vector3 tPos = DegreesXY(workingDir, fingerDist + 2f, transform.position);
			tPos.y = groundAlt;
			paxObj.transform.position = tPos;
			workingFunc = 0;
			workingSec = 20f;
			paxAnimator.SetTrigger("Walk");
			fingerInit = true;
		}
	}

	public virtual void fingerKill()
	{
		if (fingerInit)
		{
			fingerInit = false;
			fingerApproaching = false;
			Destroy(paxObj);
			paxObj = null;
			paxAnimator = null;
		}
	}

	public virtual void fingerApproach()
	{
		// Approach fires at once only while standing (state 1). While the figure is still walking,
		// the flag makes case 0 pick Approach instead of Idle when it arrives.
		if (paxAnimator != null && !fingerApproaching)
		{
			fingerApproaching = true;
			if (workingFunc == 1)
			{
				paxAnimator.SetTrigger("Approach");
			}
		}
	}

	/// <summary>
	/// Plays Stop, waits 5 s in state 2, then turns and walks away through states 3 and 4.
	/// </summary>
	public virtual void fingerStop()
	{
		if (paxAnimator != null)
		{
			paxAnimator.SetTrigger("Stop");
			stopTime = 5f;
			workingFunc = 2;
		}
	}

	/// <summary>
	/// Skips the 5 s wait of fingerStop and turns away at once.
	/// </summary>
	public virtual void fingerAbort()
	{
		if (paxAnimator != null)
		{
			paxAnimator.SetTrigger("Walk");
			workingFunc = 3;
		}
	}

	/// <summary>
	/// Moves tPos by Rad along heading Degs on the XZ plane and keeps y. Degs 0 adds Rad to z, and
	/// Degs 90 adds Rad to x.
	/// </summary>
	private Vector3 DegreesXY(double Degs, double Rad, Vector3 tPos)
	{
		Vector3 ret = tPos;
		ret.x = (float)(tPos.x + Math.Cos((Degs - 90.0) * (Math.PI / 180)) * Rad);
		ret.z = (float)(tPos.z - Math.Sin((Degs - 90.0) * (Math.PI / 180)) * Rad);
		return ret;
	}
}
