using System;
using UnityEngine;

/// <summary>
/// The flaps of an aircraft, through the Animator of this object.
/// </summary>
[Serializable]
public class FlapControl : MonoBehaviour
{
	private void trigger (string name)
	{
		Animator anim = (Animator)gameObject.GetComponent ("Animator");
		if (anim != null)
			anim.SetTrigger (name);
	}

	public virtual void FlapFull ()
	{
		trigger ("Full");
	}

	public virtual void FlapTO ()
	{
		trigger ("TakeOff");
	}

	public virtual void FlapRetract ()
	{
		trigger ("Retract");
	}
}
