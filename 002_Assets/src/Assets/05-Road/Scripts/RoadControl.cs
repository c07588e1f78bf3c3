/*
 * Spawns cars from random prefabs at timed intervals, up to a cap set by graphics quality. Each
 * car starts at the first or second track waypoint. Cars whose CarControl sets killMe are
 * destroyed, and killAll destroys every car. carList and carControl are kept index-aligned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class RoadControl : MonoBehaviour {

	public CarWaypoint[] trackPoints;
	public GameObject[] carObjects;
	public bool killAll;

	List<CarControl> carControl;
	List<GameObject> carList;

	float carTime;
	float carTimer;
	int maxCars;

	public RoadControl () {
		// NORMAL CAR SETUP
		carControl = new List<CarControl>();
		carList = new List<GameObject>();
		carTime = 20;
		maxCars = 20;
	}

	public virtual void  Start () {
		switch (MainVars.graphicQuality) {
			// Quality 0 gives a cap of 0, so no cars spawn.
			case 0 : maxCars = 0;
				carTime = 20;
				break;
			case 1 : maxCars = 10;
				carTime = 10;
				break;
			case 2 : maxCars = 20;
				carTime = 5;
				break;
		}
	}

	public virtual void  Update () {
		if (MainVars.started && (carObjects != null) && (trackPoints != null) && !killAll) {
			// Iterating backwards keeps removals from skipping entries and keeps both lists
			// aligned.
			for (int i = carControl.Count-1; i >= 0; i--) {
				if (carControl[i].killMe) {
					carControl[i] = null;
					Destroy(carList[i]);
					carControl.RemoveAt(i);
					carList.RemoveAt(i);
				}
			}
			if (carTimer > 0)
				carTimer -= Time.deltaTime;
			if ((carTimer <= 0) && (carControl.Count < maxCars) && !MainVars.GamePaused) {
				// The integer Range adds 0 to 9, so at quality 2 cars spawn every 5 to 14 s.
				carTimer = carTime+UnityEngine.Random.Range(0, 10);
				carStart();
			}
		} else if (killAll) {
			for (int i = carControl.Count-1; i >= 0; i--) {
				carControl[i] = null;
				Destroy(carList[i]);
				carControl.RemoveAt(i);
				carList.RemoveAt(i);
			}
		}
	}

	public virtual void carStart () {
		if (trackPoints.Length > 0) {
			// newID is the index the new car takes in both lists.
			int newID = carList.Count;
			int chCar = UnityEngine.Random.Range(0, carObjects.Length);
			int chT1 = UnityEngine.Random.Range(0, 1000);
			carList.Add((GameObject)Instantiate(carObjects[chCar]));
			carControl.Add((CarControl)carList[newID].GetComponent("CarControl"));
			carList[newID].SetActive(true);
			// Each car starts at the first or second waypoint, chosen about 50/50; it always uses
			// the first when only one waypoint exists.
			if ((chT1 < 500) || (trackPoints.Length == 1))
				carControl[newID].carStart(trackPoints[0]);
			else
				carControl[newID].carStart(trackPoints[1]);
		}
	}
}
