/*
 * Spawns passenger figures at random intervals along a waypoint chain, using a pool of slots sized
 * by graphics quality: 3, 5 or 7. The first Update allocates the pool. Later Updates destroy
 * figures whose PeopleControl has set killMe, or every figure while paxEnd is set, and then run
 * the spawn timer unless the game is paused. Each spawn takes the next entry from a shuffled list
 * of clothing-texture indices, with male textures first and then female ones. That entry picks the
 * prefab and texture, luggage is added, and the figure starts walking from the out or in waypoint
 * depending on paxDirection. paxStart, paxStop and paxKill switch spawning on and off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class PaxControl : MonoBehaviour {

	public int paxType;
	public CarWaypoint paxOutWaypoint;
	public CarWaypoint paxInWaypoint;
	public PaxData paxData;
	public float paxDrift;

	float nextPax;
	int paxMode; // 0 - none, 1 - normal
	bool paxEnd;
	List<int> paxList;
	int paxListIndex;

	GameObject[] paxObj;
	PeopleControl[] paxControl;

	int paxDirection; // 0 - to airport, 1 - to ramp

	public PaxControl () {
		paxEnd = true;
		paxList = new List<int>();
		paxListIndex = -1;
	}

	public virtual void Update () {
		// Frames spent allocating do not spawn; spawning can start from the next frame.
		if (paxObj == null) {
			switch (MainVars.graphicQuality) {
				case 0 : paxObj = new GameObject[3]; paxControl = new PeopleControl[3];
					break;
				case 1 : paxObj = new GameObject[5]; paxControl = new PeopleControl[5];
					break;
				case 2 : paxObj = new GameObject[7]; paxControl = new PeopleControl[7];
					break;
			}
		} else {
			for (int i = 0; i < paxObj.Length; i++) {
				// While paxEnd is true, every live figure is destroyed on every frame.
				if ((paxObj[i] != null) && (paxControl[i] != null))
					if (paxControl[i].killMe || paxEnd)
						destroyPax(i);
			}
			if (!MainVars.GamePaused)
				checkPax();
		}
	}

	public virtual void paxStart () {
		paxStart(0);
	}

	public virtual void paxStart (int pDir) {
		paxDirection = pDir;
		paxMode = 1;
		paxEnd = false;
	}

	/// <summary>
	/// Mode 0 stops new spawns, but figures already walking carry on, because paxEnd stays false.
	/// </summary>
	public virtual void paxStop () {
		paxMode = 0;
		paxEnd = false;
	}

	public virtual void paxKill () {
		paxEnd = true;
		for (int i = 0; i < paxObj.Length; i++) {
			if ((paxObj[i] != null) && (paxControl[i] != null)) {
				destroyPax(i);
			}
		}
	}

	void destroyPax (int paxIndex) {
		if (paxObj[paxIndex] != null) {
			// The paxObj slot is not cleared here; once Unity has destroyed the object it compares
			// equal to null, and that frees the slot for addPax.
			Destroy(paxObj[paxIndex]);
			paxControl[paxIndex] = null;
		}
	}

	void addPax () {
		// paxListIndex starts at -1, so the first spawn builds the shuffled list.
		if (paxListIndex < 0)
			paxRebuild();
		if ((paxList.Count > 0) && (paxData != null) && (paxInWaypoint != null) && (paxOutWaypoint != null)) {
			int cPax = paxList[paxListIndex];
			int cType = paxType;
			for (int i = 0; i < paxObj.Length; i++) {
				if ((paxObj[i] == null)) {
					// Indices at or above the male count are female: with 4 male and 3 female
					// textures, entry 5 uses femaleClothes[1].
					if (cPax >= paxData.maleClothes.Length) {
						// paxType 0 uses the ramp prefabs; any other value uses the gate prefabs.
						if (paxType == 0)
							paxObj[i] = (GameObject)Instantiate(paxData.femaleObjectRamp);
						else
							paxObj[i] = (GameObject)Instantiate(paxData.femaleObjectGate);
					} else {
						if (paxType == 0)
							paxObj[i] = (GameObject)Instantiate(paxData.maleObjectRamp);
						else
							paxObj[i] = (GameObject)Instantiate(paxData.maleObjectGate);
					}
					paxControl[i] = (PeopleControl)paxObj[i].transform.GetComponent("PeopleControl");
					// Gate passengers always carry one of two cases, chosen roughly 50/50. Ramp
					// passengers get Case1 about 40% of the time and are then animated as type 1.
					if (paxType > 0) {
						if (UnityEngine.Random.Range(0, 1000) > 500)
							paxObj[i].transform.FindChild("Object").transform.FindChild("Case1").gameObject.SetActive(true);
						else
							paxObj[i].transform.FindChild("Object").transform.FindChild("Case2").gameObject.SetActive(true);
					} else {
						if (UnityEngine.Random.Range(0, 1000) > 600) {
							cType = 1;
							paxObj[i].transform.FindChild("Object").transform.FindChild("Case1").gameObject.SetActive(true);
						}
					}
					Renderer tMaterial = (Renderer)paxObj[i].transform.FindChild("Object").transform.FindChild("H_DDS_CrowdRes").gameObject.GetComponent("Renderer");
					if (tMaterial != null) {
						if (cPax >= paxData.maleClothes.Length)
							tMaterial.materials[0].SetTexture("_MainTex", paxData.femaleClothes[cPax - paxData.maleClothes.Length]);
						else
							tMaterial.materials[0].SetTexture("_MainTex", paxData.maleClothes[cPax]);
					}
					// Direction 0 starts at paxOutWaypoint; any other value starts at
					// paxInWaypoint.
					if (paxDirection == 0)
						paxControl[i].paxStart(cType, paxOutWaypoint, paxDrift);
					else
						paxControl[i].paxStart(cType, paxInWaypoint, paxDrift);
					// Once every texture has been used, a new shuffle starts, so no texture
					// repeats within a cycle.
					paxListIndex++;
					if (paxListIndex >= paxList.Count)
						paxRebuild();
					// At most one figure is spawned per call. If no slot is free, nothing spawns
					// and the list index does not advance.
					break;
				}
			}
		}
	}

	void checkPax () {
		nextPax -= Time.deltaTime;
		// Clamping to 0 is what lets the equality test below detect an expired timer.
		if (nextPax <= 0)
			nextPax = 0;
		if (!paxEnd && (paxMode > 0)) {
			if (nextPax == 0) {
				addPax();
				// The interval shrinks as the pool grows: 3 slots gives 5 to 8.33 s, and 7 slots
				// gives about 2.14 to 3.57 s.
				nextPax = UnityEngine.Random.Range((float)15/paxObj.Length, (float)25/paxObj.Length);
			}
		}
	}

	void paxRebuild () {
		List<int> iList = new List<int>();
		paxListIndex = 0;
		paxList.Clear();
		iList.Clear();
		for (int i = 0; i < paxData.maleClothes.Length + paxData.femaleClothes.Length; i++) {
			iList.Add(i);
		}
		// This draws without replacement. Each pass picks a random remaining index and removes it,
		// so every index appears exactly once.
		for (int i = 0; i < paxData.maleClothes.Length + paxData.femaleClothes.Length; i++) {
			int tChoose = 0;
			if (iList.Count > 1)
				tChoose = UnityEngine.Random.Range(0, iList.Count);
			paxList.Add(iList[tChoose]);
			iList.RemoveAt(tChoose);
		}
	}
}
