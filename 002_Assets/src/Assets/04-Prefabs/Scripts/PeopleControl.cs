/*
 * Moves one walking figure along a chain of waypoints, using only the first successor of each
 * waypoint. calcTrack fills trackList with points spaced pointDistance apart from the current
 * position toward the next waypoint, each carrying an interpolated speed and height. Update
 * advances a fractional trackIndex by speed times frame time. When trackIndex runs past the end,
 * addPoint moves to the next waypoint and builds the next segment. The figure is placed by
 * interpolating between neighbouring points and faces along them. Reaching a waypoint with no
 * successor sets killMe, which the owner acts on. paxStart sets the starting waypoint, and
 * movement only happens once it has been called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PeopleControl : MonoBehaviour {

	public GameObject mainCamera;
	public float pointDistance;
	public float altTilt;
	public bool controlDistance;
	public float[] viewDistance;
	public bool killMe;

	List<TrackPoint> trackList;
	Animator moveControl;
	int controlType; // 0 - stairs, 1 - gate
	CarWaypoint currentWaypoint;
	CarWaypoint nextWaypoint;
	/// <summary>
	/// The integer part selects a track point, and the fraction is how far the figure is toward the
	/// following point.
	/// </summary>
	float trackIndex;
	float trackAng;
	float lastIndex;
	bool isInit;
	bool noAddWaypoint;
	float currentDrift;
	GameObject charObject;

	public PeopleControl () {
		pointDistance = 0.1f;
		altTilt = 0.15f;
		trackList = new List<TrackPoint>();
	}

	public virtual void  Update () {
		if (!killMe) {
			if (!isInit) {
				isInit = true;
			} else {
				if (!MainVars.GamePaused && (currentWaypoint != null)) {
					// NORMAL TRACK UPDATE
					float delta = Time.deltaTime;

					CarWaypoint tNext = getNext(currentWaypoint);
					// Example: pointDistance 0.1, speed 1.5 and a 0.02 s frame advance trackIndex
					// by 0.3 points.
					trackIndex += (delta/pointDistance)*trackList[(int)Mathf.Floor(trackIndex)].Speed;
					// More than one segment can be consumed in a frame when the figure is fast or
					// the segments are short.
					while (trackIndex > trackList.Count-1 && (tNext != null)) {
						addPoint();
						tNext = getNext(currentWaypoint);
					}
					if (tNext != null) {
						if (trackIndex > trackList.Count-1) {
							noAddWaypoint = true;
							trackIndex = trackList.Count-1;
						}
						// When trackIndex has not changed, such as at speed 0, the position is not
						// recomputed.
						if (lastIndex != trackIndex) {
							lastIndex = trackIndex;
							float lIndex = Mathf.Floor(trackIndex);
							Vector3 newPosition = new Vector3();
							if (lIndex < trackList.Count-1) {
								Vector3 getPoint = trackList[(int)lIndex].Position;
								Vector3 getPoint2 = trackList[(int)lIndex+1].Position;
								// The heading is measured on the ground plane, from this point
								// toward the next one.
								trackAng = calcAbsoluteAng(new Vector3(getPoint2.x, 0, getPoint2.z), new Vector3(getPoint.x, 0, getPoint.z));
								newPosition = DegreesXY(trackAng, (trackIndex-lIndex)*pointDistance, getPoint);
								float tAlt = getPoint.y + (getPoint2.y - getPoint.y)*(trackIndex-lIndex);
								// The guard keeps the interpolated height from passing the next
								// point's height.
								if (((tAlt < getPoint2.y) && (getPoint2.y < getPoint.y)) || ((tAlt > getPoint2.y) && (getPoint2.y > getPoint.y)))
									tAlt = getPoint2.y;
								newPosition.y = tAlt;
							} else {
								newPosition = trackList[(int)lIndex].Position;
							}
							// altTilt raises the figure above the track points; the default is
							// 0.15.
							newPosition.y += altTilt;
							transform.position = newPosition;
							transform.eulerAngles = new Vector3(0, trackAng, 0);
							// The model is hidden beyond the viewDistance entry for the current
							// quality. When it is shown again, the animation trigger is re-sent,
							// because re-enabling the object resets its Animator.
							if (controlDistance) {
								float rDistance = Vector3.Distance(mainCamera.transform.position, newPosition);
								if (rDistance > viewDistance[MainVars.graphicQuality]) {
									if (charObject.activeSelf)
										charObject.SetActive(false);
								} else {
									if (!charObject.activeSelf) {
										charObject.SetActive(true);
										getMovement();
									}
								}
							}
						}
					}
				}
			}
		}
	}

	public virtual void paxStart (int startType, CarWaypoint startPoint, float startDrift) {
		// The drift is uniform in the range -startDrift to +startDrift; for example, 0.5 gives an
		// offset between -0.5 and 0.5.
		if (startDrift > 0)
			currentDrift = 0-startDrift+UnityEngine.Random.Range(0f, startDrift*2);
		else
			currentDrift = 0;
		trackIndex = 0;
		controlType = startType;
		// This runs before the track is built so the animation trigger matches the new
		// controlType.
		startObjects();
		trackList.Clear();
		currentWaypoint = startPoint;
		calcTrack();
		// Setting lastIndex to -1 forces the first Update to place the figure.
		lastIndex = -1;
	}

	void addPoint () {
		CarWaypoint nextWaypoint = getNext(currentWaypoint);
		if (nextWaypoint != null) {
			// Only the last point is kept, so the new segment starts where the old one ended.
			// trackIndex shifts by the same amount: with 10 points and index 9.4, it becomes 0.4.
			trackIndex -= trackList.Count-1;
			trackList.RemoveRange(0, trackList.Count-1);
			// When noAddWaypoint is set, the segment is rebuilt from the same waypoint without
			// advancing.
			if (!noAddWaypoint) {
				currentWaypoint = nextWaypoint;
				nextWaypoint = getNext(currentWaypoint);
				// The figure has reached a waypoint with no successor; killMe tells the owner to
				// destroy it.
				if (nextWaypoint == null)
					killMe = true;
			}
			noAddWaypoint = false;
			calcTrack();
		}
	}

	void calcTrack () {
		Vector3 cPosition = new Vector3();
		Vector3 wPosition = new Vector3();
		CarWaypoint nextWaypoint = null;
		// An empty list starts from the waypoint itself; otherwise the segment continues from the
		// last kept point.
		if (trackList.Count == 0)
			cPosition = currentWaypoint.transform.position;
		else
			cPosition = trackList[trackList.Count-1].Position;
		nextWaypoint = getNext(currentWaypoint);
		if (nextWaypoint != null) {
			wPosition = nextWaypoint.transform.position;
			// The drift shifts the target sideways, perpendicular to the direction of travel; the
			// start is shifted only on the first segment. Opposite signs move the path to opposite
			// sides.
			if (currentDrift != 0) {
				if (trackList.Count == 0)
					cPosition = DegreesXY(calcAbsoluteAng(new Vector3(wPosition.x, 0, wPosition.z), new Vector3(cPosition.x, 0, cPosition.z))+90, currentDrift, cPosition);
				wPosition = DegreesXY(calcAbsoluteAng(new Vector3(wPosition.x, 0, wPosition.z), new Vector3(cPosition.x, 0, cPosition.z))+90, currentDrift, wPosition);
			}
			float sAngle = calcStartAng(new Vector3(wPosition.x, 0, wPosition.z), new Vector3(cPosition.x, 0, cPosition.z)).y;
			float dDistance = Vector3.Distance(cPosition, wPosition);
			float iDistance = dDistance/pointDistance;
			// A zero distance still yields one point, and it avoids dividing by zero below.
			if (iDistance <= 0)
				iDistance = 0.1f;
			// Speed ramps linearly from the current waypoint's speed to the next one's. For speeds
			// 1 and 2 over 10 points, each point adds 0.1.
			float iDrift = (nextWaypoint.Speed-currentWaypoint.Speed)/iDistance;
			float iSpeed = currentWaypoint.Speed;
			float iAlt = (wPosition - cPosition).y/iDistance;
			float cAlt = cPosition.y;
			// The loop adds ceil(iDistance) points: a distance of 1.03 at spacing 0.1 gives 11
			// points.
			for (int i = 0; i < iDistance; i++) {
				iSpeed += iDrift;
				cAlt += iAlt;
				// Height is never allowed to go below 0.
				if (cAlt < 0)
					cAlt = 0;
				if (((iDrift < 0) && (iSpeed < nextWaypoint.Speed)) || ((iDrift > 0) && (iSpeed > nextWaypoint.Speed)))
					iSpeed = nextWaypoint.Speed;
				cPosition = DegreesXY(sAngle, pointDistance, cPosition);
				cPosition.y = cAlt;
				TrackPoint newTrack = new TrackPoint();
				newTrack.Position = cPosition;
				newTrack.Speed = iSpeed;
				trackList.Add(newTrack);
			}
		}
	}

	/// <summary>
	/// Returns the signed yaw in degrees, -180 to 180, of the direction from dst to src, measured
	/// from +Z in the XZ plane.
	/// </summary>
	float calcAbsoluteAng (Vector3 src, Vector3 dst) {
		float angle = Vector3.Angle(src-dst, Vector3.forward);
		float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src-dst, Vector3.forward))) * -1;
		return sign*angle;
	}

	/// <summary>
	/// Same as calcAbsoluteAng, but shifted into the range 0 to 360 and returned as the y
	/// component.
	/// </summary>
	Vector3 calcStartAng (Vector3 src, Vector3 dst) {
		float angle = Vector3.Angle(src-dst, Vector3.forward);
		float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src-dst, Vector3.forward))) * -1;
		float tAngle = sign*angle;
		if (tAngle < 0)
			tAngle += 360;
		return new Vector3(0, tAngle, 0);
	}

	/// <summary>
	/// Moves tPos by Rad along the yaw Degs and keeps y. With Degs 0 the step is +Z; with Degs 90
	/// it is +X, which matches the angle helpers.
	/// </summary>
	Vector3 DegreesXY(double Degs, double Rad, Vector3 tPos) {
		Vector3 NewPos = tPos;
		NewPos.x = (float)(tPos.x + (System.Math.Cos((Degs-90)*System.Math.PI/180) * Rad));
		NewPos.z = (float)(tPos.z - (System.Math.Sin((Degs-90)*System.Math.PI/180) * Rad));
		return NewPos;
	}

	void startObjects () {
		charObject = transform.FindChild("Object").gameObject;
		getMovement();
	}

	/// <summary>
	/// controlType 0 fires onStairs and 1 fires onGate; any other value sets no trigger.
	/// </summary>
	void getMovement () {
		moveControl = (Animator)charObject.transform.GetComponent("Animator");
		if (moveControl != null) {
			switch (controlType) {
				case 0 : moveControl.SetTrigger("onStairs");
					break;
				case 1 : moveControl.SetTrigger("onGate");
					break;
			}
		}
	}

	CarWaypoint getNext (CarWaypoint currentPoint) {
		return currentPoint.Next[0];
	}
}
