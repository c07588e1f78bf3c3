/*
 * Updates a tutorial weather monitor: wind arrow, speed and runway texts, and one precipitation
 * image picked by index.
 */
using System;

[System.Serializable]
public class Monitor2Engine : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject windArrow;
	public UnityEngine.TextMesh windSpeed;
	public UnityEngine.TextMesh runway;
	public string[] runwayText;
	public UnityEngine.GameObject[] precipImage;	
	
	private int lastPrecip;	
	
	public virtual void setWind( float wDir,  float wSpeed,  int wRwy)
	{
		// The arrow turns 180° from wDir about Z, so wind 90 gives 270. The "00" format rounds
		// speed, so 7.4 shows "SPEED 07KT". wRwy must be a valid runwayText index.
		windArrow.transform.eulerAngles = new UnityEngine.Vector3(0, 0, wDir + 180);
		windSpeed.text = "SPEED " + wSpeed.ToString("00") + "KT";
		runway.text = "RWY " + runwayText[wRwy];
	}
	
	public virtual void precipitation( int precip)
	{
		// lastPrecip starts at 0, so a first call with 0 leaves the images as set in the scene.
		if (precip != lastPrecip)
		{
		    for (int i=0;i<this.precipImage.Length;i++)
			{
			    precipImage[i].SetActive(precip == i);
			}
			lastPrecip = precip;
		}
	}
}
