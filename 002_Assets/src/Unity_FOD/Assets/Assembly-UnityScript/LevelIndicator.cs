/*
 * Shows the current airport's level as text, a bar of LevelAircrafts out of MaxAircraft, and one
 * shield per ten levels. Start collects the Shields/Level0 to Level89 children once. setValues
 * switches shields only when the level changes and refreshes the text and bar on every call, so
 * Start must run before its first call.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelIndicator : MonoBehaviour
{
	public MenuLabel levelText;

	public PercentBar levelBar;

	private GameObject[] shields = new GameObject[90];

	/// <summary>
	/// A value no level has, so the first setValues always sets the shields.
	/// </summary>
	private int lastLevel = -9999;

	private bool isInit = false;

	public virtual void Start()
	{
		if (!isInit)
		{
			isInit = true;
			startObjects();
		}
	}

	public virtual void Update()
	{
	}

	public virtual void setValues()
	{
		string levelString = string.Empty;
		int shieldIndex = 0;
		LevelData levelData = MainVars.AirportData[MainVars.CurrentAirport];
		if (levelData.CurrentLevel != lastLevel)
		{
			lastLevel = levelData.CurrentLevel;
			levelString = lastLevel.ToString("00");
			// Drops the last digit: level 7 gives "07" and shield 0, 23 gives 2, and 145 gives 14.
			// The result is capped at 89.
			shieldIndex = int.Parse(levelString.Substring(0, levelString.Length - 1));
			if (shieldIndex > shields.Length - 1)
			{
				shieldIndex = shields.Length - 1;
			}
			for (int i = 0; i < shields.Length; i++)
			{
				if (shields[i] != null)
				{
					shields[i].SetActive(i == shieldIndex);
				}
			}
		}
		levelText.setText(levelData.CurrentLevel.ToString("0"));
		levelBar.setValue(levelData.LevelAircrafts, 0f, levelData.MaxAircraft);
	}

	private void startObjects()
	{
		GameObject shieldsObject = transform.FindChild("Shields").gameObject;
		if (shieldsObject != null)
		{
			for (int i = 0; i < shields.Length; i++)
			{
				Component shield = shieldsObject.transform.FindChild("Level" + i.ToString("0"));
				// A missing LevelN child leaves a null slot, which setValues skips.
				if (shield != null)
				{
					shields[i] = shield.gameObject;
				}
			}
		}
	}
}
