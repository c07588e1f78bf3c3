/*
 * A serializable achievement entry: dataType selects the rule in LevelData, and maxValue is its
 * threshold.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementData
{
	public AchievementData() {
		androidID = string.Empty;
		iosID = string.Empty;
		completed = true;
	}

    public int dataType;
    public float maxValue;
    public string androidID;
    public string iosID;
    public bool completed;
}
