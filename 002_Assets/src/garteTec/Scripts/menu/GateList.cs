using UnityEngine;
using System;

[Serializable]
public class GateList : MonoBehaviour
{
	public GateControl[] gateList;

	public GateList() {}
	// Mata todas las puertas.
	public virtual void killAll() {
		// A missing array is ignored, but a null element throws on forceKill.
		if(gateList != null) {
			// Recorremos cada puerta.
			for(int gateCounter=0; gateCounter < gateList.Length; gateCounter++) {
				gateList[gateCounter].forceKill();
			} // for
		} // if
	} // killAll
	public virtual void Main(){}
} // GateList
