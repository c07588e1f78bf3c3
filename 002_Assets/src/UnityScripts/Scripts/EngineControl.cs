using System;
using UnityEngine;

/// <summary>
/// The engines of an aircraft: running or off, their power following the aircraft's speed, reverse thrust,
/// an engine failing, through the AudioSource and Animator of this object.
/// </summary>
[Serializable]
public class EngineControl : MonoBehaviour
{
	/// <summary>
	/// The speed at full power.
	/// </summary>
	public float maxSpeed = 8;

	/// <summary>
	/// Engines running.
	/// </summary>
	public bool running;

	/// <summary>
	/// The power, 0 to 1.
	/// </summary>
	public float power;

	private void trigger (string name)
	{
		Animator anim = (Animator)gameObject.GetComponent ("Animator");
		if (anim != null)
			anim.SetTrigger (name);
	}

	private void sound (bool play)
	{
		AudioSource snd = (AudioSource)gameObject.GetComponent ("AudioSource");
		if (snd != null) {
			if (play)
				snd.Play ();
			else
				snd.Stop ();
		}
	}

	public virtual void setEngines (bool isOn)
	{
		running = isOn;
		power = 0;
		trigger (isOn ? "On" : "Off");
		sound (isOn);
	}

	public virtual void StartEngines ()
	{
		running = true;
		trigger ("Start");
		sound (true);
	}

	public virtual void ShutdownEngines ()
	{
		running = false;
		power = 0;
		trigger ("Shutdown");
		sound (false);
	}

	public virtual void setSpeed (float speed)
	{
		power = running ? Mathf.Clamp01 (speed / maxSpeed) : 0;
		AudioSource snd = (AudioSource)gameObject.GetComponent ("AudioSource");
		if (snd != null)
			snd.volume = 0.3f + 0.7f * power;
	}

	public virtual void ReverseEngine ()
	{
		trigger ("Reverse");
	}

	public virtual void BlowEngine ()
	{
		trigger ("Blow");
	}

	public virtual void SoundStop ()
	{
		sound (false);
	}
}
