using System;
using UnityEngine;

[Serializable]
public class LevelIndicator : MonoBehaviour
{
	public MenuLabel levelText;

	public PercentBar levelBar;

	private GameObject[] shields = new GameObject[90];

	private int lastLevel = -9999;

	private bool isInit = false;

	public virtual void Start()
	{
		LevelIndicator levelIndicator = this;
		if (!isInit)
		{
			isInit = true;
			levelIndicator.startObjects();
		}
	}

	public virtual void Update()
	{
	}

	public virtual void setValues()
	{
		string text = string.Empty;
		int num = 0;
		LevelData levelData = MainVars.AirportData[MainVars.CurrentAirport];
		if (levelData.CurrentLevel != lastLevel)
		{
			lastLevel = levelData.CurrentLevel;
			text = lastLevel.ToString("00");
			num = int.Parse(text.Substring(0, text.Length - 1));
			if (num > shields.Length - 1)
			{
				num = shields.Length - 1;
			}
			for (int i = 0; i < shields.Length; i++)
			{
				if ((UnityEngine.Object)shields[i] != (UnityEngine.Object)null)
				{
					shields[i].SetActive(i == num);
				}
			}
		}
		levelText.setText(levelData.CurrentLevel.ToString("0"));
		levelBar.setValue((float)levelData.LevelAircrafts, 0f, (float)levelData.MaxAircraft);
	}

	private void startObjects()
	{
		GameObject gameObject = ((Component)((Component)this).transform.FindChild("Shields")).gameObject;
		if (!((UnityEngine.Object)gameObject == (UnityEngine.Object)null))
		{
			for (int i = 0; i < shields.Length; i++)
			{
				int num = i;
				Component val = gameObject.transform.FindChild("Level" + num.ToString("0"));
				if ((UnityEngine.Object)val != (UnityEngine.Object)null)
				{
					shields[i] = val.gameObject;
				}
			}
		}
	}
}
