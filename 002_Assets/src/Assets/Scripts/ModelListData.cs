/*
 * Describes one aircraft model with its landing, income and camera settings; on Start it rebuilds
 * the liveries list from each descendant object that has an AircraftLiveries component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ModelListData : MonoBehaviour
{
	public string aircraftModel;

	public int landingType;

	public int meshIndex;

	public float incomeLand;

	public List<AircraftLiveries> liveries = new List<AircraftLiveries>();

	public Texture lightMap;

	public Texture landingMap;

	public float camDistance = 7f;

	public float camHeight = 3.5f;

	public void Start()
	{
		AircraftLiveries aircraftLiveries = null;
		liveries.Clear();
		Component[] componentsInChildren = gameObject.GetComponentsInChildren(typeof(Transform));
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			// The root object is skipped, and this overload of GetComponentsInChildren finds only
			// active descendants.
			if (componentsInChildren[i] != gameObject.transform)
			{
				aircraftLiveries = (AircraftLiveries)componentsInChildren[i].gameObject.GetComponent("AircraftLiveries");
				if (aircraftLiveries != null)
				{
					liveries.Add(aircraftLiveries);
				}
			}
		}
	}
}
