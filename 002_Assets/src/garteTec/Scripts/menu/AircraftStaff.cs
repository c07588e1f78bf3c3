using System;
using UnityEngine;

/// <summary>
/// Spawns one vehicle from mainObject, plus optional baggage wagons, and destroys them once the
/// vehicle's CarControl raises killMe.
/// </summary>
[Serializable]
public class AircraftStaff : MonoBehaviour
{
	public GameObject mainObject;
	public GameObject baggageObject;
	public CarWaypoint[] startWaypoint;
	public PaxControl paxControl;
	private GameObject visibleObject;
	private CarControl controlObject;
	private GameObject[] baggageObj;
	private CarControl[] baggage;
	private bool alive;
	private bool gateNeeded;

	public AircraftStaff() {}
	/// <summary>
	/// Polled every frame. Wagons are destroyed before the vehicle, and the references are cleared
	/// so this runs once.
	/// </summary>
	public virtual void Update() {
		// Nos aseguramos que existe el objeto y que tiene un CarControl.
		if (controlObject != null && visibleObject != null) {
			// Si hay que matarlo lo matamos
			if (controlObject.killMe) {
				alive = false;
				baggageKill();
				UnityEngine.Object.Destroy(visibleObject);
				controlObject = null;
				visibleObject = null;
			} // Si
		} // Si
	} // update

	public virtual void wagonStart (int startIndex, int minWagon, int maxWagon, float startTime, float waitingTime) {
		// Buscamos número de vagones
		int wagonCount = UnityEngine.Random.Range(minWagon,maxWagon);
		int deathWait = 0;

		// Activamos vagón.
		alive = true;

		// Instanciamos tractor
		visibleObject = (GameObject)UnityEngine.Object.Instantiate(mainObject);
		controlObject = (CarControl)visibleObject.GetComponent("CarControl");

		// Iniciamos tractor
		controlObject.carStart(startWaypoint[startIndex], startTime, waitingTime, string.Empty, 0);
		visibleObject.SetActive(true);

		// Creamos array de equipajes
		baggageObj = new GameObject[wagonCount];
		baggage = new CarControl[wagonCount];

		// Ángulos del tractor
		float tractorY = visibleObject.transform.eulerAngles.y;

		// Creamos equipajes.
		int counter;
		GameObject prevWagon;
		for (counter=0;counter<wagonCount;counter++) 
		{
			// Instanciamos equipaje
			baggageObj[counter] = (GameObject)UnityEngine.Object.Instantiate(baggageObject);
			baggageObj[counter].SetActive(true);

			// Conseguimos referencia de vagón previo
			prevWagon = null;
			// The first wagon hangs off TractorJoint1 of the tractor; each later one hangs off
			// TractorJoint2 of the wagon before it. Both child names must exist on the prefabs.
			if (counter == 0) prevWagon = visibleObject.transform.FindChild("TractorJoint1").gameObject;
			else prevWagon = baggageObj[counter-1].transform.FindChild("TractorJoint2").gameObject;

			// Referenciamos control de carro
			baggage[counter] = (CarControl)baggageObj[counter].GetComponent("CarControl");
			baggage[counter].wagonStart(tractorY, prevWagon, deathWait);

			// Lo unimos al tractor principal
			controlObject.wagonAdd(baggage[counter]);
		} // Creación vagones
	} // wagonStart

	public virtual void wagonRefresh(float cTime, float tSpeed) {
		if (controlObject != null)
			controlObject.wagonRecalc(cTime, tSpeed);
	}

	public virtual void setWagonPivot (int pivotIndex) {
		if (controlObject != null)
			controlObject.setWagonPivot(pivotIndex);
	}

	public virtual void wagonEnable (GameObject msPivot, int pivotIndex) {
		alive = true;
		if (controlObject != null)
			controlObject.wagonEnable(msPivot, pivotIndex);
	}

	public virtual void wagonDisable () {
		alive = true;

		if (controlObject != null)
			controlObject.wagonDisable();
	}

	/// <summary>
	/// Ignored while a vehicle exists or mainObject is unset, so each staff has at most one vehicle
	/// at a time.
	/// </summary>
	public virtual void carStart (int startIndex, float startTime, float waitingTime, string acName, int rwy) {
		// Instanciamos carro
		if (mainObject != null && visibleObject == null) {
			// Activamos vagón.
			alive = true;

			visibleObject = (GameObject)UnityEngine.Object.Instantiate(mainObject);
			controlObject = (CarControl)visibleObject.GetComponent("CarControl");
			controlObject.carStart(startWaypoint[startIndex], startTime, waitingTime, acName, rwy);
			controlObject.setPaxData(paxControl);
			visibleObject.SetActive(true);
		} // si
	} // carStart

	public virtual void setGateNeeded (bool isNeeded) {
		// Forwarded only on change. The value is still cached when no vehicle exists.
		if (gateNeeded != isNeeded) {
			if (controlObject != null) 
				controlObject.gateNeeded = isNeeded;
			gateNeeded = isNeeded;
		} // si
	} // setGateNeeded

	/// <summary>
	/// Unlike the killMe path in Update, this also removes the passengers.
	/// </summary>
	public virtual void forceKill () {
		if(controlObject != null && visibleObject != null)
		{
			// Indicamos que hay que eliminar.
			alive = false;

			// Matamos pasajeros.
			if(paxControl != null) paxControl.paxKill();

			// Matamos carros auxiliares
			baggageKill();

			UnityEngine.Object.Destroy(visibleObject);
			controlObject = null;
			visibleObject=null;
		}
	}

	/// <summary>
	/// Slots are nulled so repeated calls skip wagons already destroyed.
	/// </summary>
	public virtual void baggageKill () {
		// Si hay carros lo matamos.
		if(baggageObj != null) {
			for (int counter=0; counter <baggageObj.Length; counter++) {
				if (baggageObj[counter] != null) {
					UnityEngine.Object.Destroy(baggageObj[counter]);
					baggageObj[counter]= null;
					baggage[counter] = null;
				} // if
			} // for
		} // if
	}

	public virtual bool isAlive () {return this.alive;}
	public virtual void Main(){}
}
