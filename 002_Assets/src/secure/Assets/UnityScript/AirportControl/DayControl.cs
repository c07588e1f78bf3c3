using System;
using UnityEngine;

/// <summary>
/// Day and night of the airport: the time of day runs on, the light shows in RenderSettings.ambientLight,
/// the night lights go on and off, and rain darkens the sky. The state is kept in the airport's LevelData.
/// </summary>
[Serializable]
public class DayControl : MonoBehaviour
{
	/// <summary>
	/// Seconds of a whole day.
	/// </summary>
	public float dayLength = 600;

	/// <summary>
	/// Objects shown while the lights are on.
	/// </summary>
	public GameObject[] nightLights;

	private LevelData data;

	private bool isRaining;

	public virtual void startWeather ()
	{
		data = MainVars.AirportData [MainVars.CurrentAirport];
		data.weatherTime = data.weatherTime % dayLength;
		refresh (true);
	}

	public virtual void Update ()
	{
		if (data == null || MainVars.GamePaused)
			return;
		data.weatherTime = (data.weatherTime + Time.deltaTime) % dayLength;
		refresh ();
	}

	/// <summary>
	/// The sunlight, 1 at noon (weatherTime 0) to 0 at midnight.
	/// </summary>
	private float sunLight ()
	{
		return 0.5f + 0.5f * (float)Math.Cos (2 * Math.PI * data.weatherTime / dayLength);
	}

	private void refresh (bool start = false)
	{
		float sun = sunLight ();
		data.weatherState = (int)(data.weatherTime * 4 / dayLength);
		bool lights = sun < 0.4f;
		if ((start || lights != (data.weatherLights == 1)) && nightLights != null)
			for (int i = 0; i < nightLights.Length; i++)
				nightLights [i].SetActive (lights);
		data.weatherLights = lights ? 1 : 0;
		float light = 0.25f + 0.75f * sun;
		if (isRaining)
			light *= 0.6f;
		RenderSettings.ambientLight = new Color (light, light, light, 1);
	}

	public virtual bool lightStatus ()
	{
		return data != null && data.weatherLights == 1;
	}

	public virtual float smokeColor ()
	{
		float sun = data == null ? 1 : sunLight ();
		return Mathf.Floor ((0.3f + 0.5f * sun) * 20) / 20;
	}

	public virtual void startRain ()
	{
		isRaining = true;
		refresh ();
	}

	public virtual void stopRain ()
	{
		isRaining = false;
		refresh ();
	}
}
