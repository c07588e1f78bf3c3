/*
 * Moves one aircraft along a waypoint graph and runs its airport life cycle, from approach or a
 * parked start through landing, taxi, gate service, pushback and takeoff. Each frame Update
 * advances a fractional index through trackList, a list of evenly spaced TrackPoints that
 * calcTrack builds one waypoint leg at a time. When the index runs past the end, addPoint moves to
 * the waypoint returned by getNext, setFunction applies that waypoint's pointFunction, and the
 * following leg is built. aircraftStatus is the shared state: setFunction, checkService and Update
 * change it, getNext reads it to decide whether a waypoint releases the aircraft, and permission
 * flags such as canTaxi or canTakeoff, set from outside, move it past holding states. create must
 * run first because calcTrack and the start methods use the child objects it caches; darkStart
 * with groundStart, or flightStart, then set isStarted so Update begins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Aircraft control.
/// </summary>
[Serializable]
public class AircraftControl : MonoBehaviour
{
	/// <summary>
	/// The name of the aircraft.
	/// </summary>
	public string AircraftName = string.Empty;
	
	/// <summary>
	/// The track distance between movements.
	/// </summary>
	public float pointDistance = 0.1f;
	
	/// <summary>
	/// The waypoint aircraft start.
	/// </summary>
	public AirportWaypoint[] StartPoint;
	
	/// <summary>
	/// The explosion sound.
	/// </summary>
	public AudioSource explosionSnd;
	
	/// <summary>
	/// The gates list.
	/// </summary>
	public GateList gates;
	
	/// <summary>
	/// The engines.
	/// </summary>
	public EngineControl engines;

	/// <summary>
	/// Define if uses stairs in gate.
	/// </summary>
	public bool stairsNeeded = true;
	
	/// <summary>
	/// Define the turn curve of the point.
	/// </summary>
	public float curvePrevious = 3.5f;

	/// <summary>
	/// Define pivot type for push back tug.
	/// </summary>
	public int tugPivotType;
	
	/// <summary>
	/// The ground altitude.
	/// </summary>
	public float groundAlt;
	
	/// <summary>
	/// The altitude tilt.
	/// </summary>
	public float altTilt = 0.15f;
	
	/// <summary>
	/// The door to mainleg distance.
	/// </summary>
	public float doorSpace;
	
	/// <summary>
	/// If false, no aircraft will make landing.
	/// </summary>
	public bool canLand = true;

	/// <summary>
	/// If true the aircraft cross runway.
	/// </summary>
	public bool canCross;
	
	/// <summary>
	/// If true permit view aircraft in alert.
	/// </summary>
	public bool canView;
	
	/// <summary>
	/// If false aircraft have preference to stop on apron.
	/// </summary>
	public bool canGate;

	/// <summary>
	/// Defines if can pushback.
	/// </summary>
	public bool canPushback;
	
	/// <summary>
	/// If false aircraft will wait untill field clear..
	/// </summary>
	public bool canTaxi;
	
	/// <summary>
	/// If false aircraft will not take runway.
	/// </summary>
	public bool canAlign;
	
	/// <summary>
	/// If true permit aircraft to takeoff.
	/// </summary>
	public bool canTakeoff;

	/// <summary>
	/// Define if aircraft can hold.
	/// </summary>
	public bool canWait = false;

	/// <summary>
	/// Defines if uses short landing exit.
	/// </summary>
	public bool canShortLand = true;
	
	/// <summary>
	/// Defines if has an abort.
	/// </summary>
	public bool canAbort;

	/// <summary>
	/// The waiting flight.
	/// </summary>
	public bool isWaiting;
	
	/// <summary>
	/// Defines if is forced to miss.
	/// </summary>
	public bool forceMissed;
	
	/// <summary>
	/// The current gate.
	/// </summary>
	public int currentGate = -1;
	
	/// <summary>
	/// The status of aircraft (0=Approach; 1=Missed; 2=In Taxi; 3=On Hold; 4=On Gate; 5=On Service; 6=Ready for Push Back; 7=Push Back Initiated; 8=Push Back Complete; 9=Start Taxi For Take Off; 10=Ready For Align At Runway; 11=On Line For Takeoff; 12=Ready For Takeoff; 13=Normal Takeoff Operation; 14=For Air; 15=Far Away; 16=Aircraft Crash).
	/// </summary>
	public float aircraftStatus;
	
	/// <summary>
	/// The stop sensors.
	/// </summary>
	public GameObject[] stopSensors;
	
	/// <summary>
	/// The radius of sensor detection.
	/// </summary>
	public float sensorRadius = 80;
	
	/// <summary>
	/// The angle of sensor detection. 
	/// </summary>
	public float sensorAngle = 80;
	
	/// <summary>
	/// Defines if as new status.
	/// </summary>
	public bool newStatus;
	
	/// <summary>
	/// Defines if can be listed.
	/// </summary>
	public bool listShow;
	
	/// <summary>
	/// Defines if is forced to view aircraft.
	/// </summary>
	public bool forcedToView;

	/// <summary>
	/// The gate name.
	/// </summary>
	public string gateName = string.Empty;
	
	/// <summary>
	/// Is delayed.
	/// </summary>
	public bool isDelayed;

	/// <summary>
	/// The delay shown in the flight list.
	/// </summary>
	public bool isDelayedShow;
	
	/// <summary>
	/// The flight hour.
	/// </summary>
	public float flightHour;
	
	/// <summary>
	/// The current speed.
	/// </summary>
	public float currentSpeed;
	
	/// <summary>
	/// Defines that aircraft crash by nose.
	/// </summary>
	public bool noseCrash;
	
	/// <summary>
	/// Defines that aircraft crashed.
	/// </summary>
	public bool crashed;
	
	/// <summary>
	/// Defines if is flying.
	/// </summary>
	public bool onFlight;
	
	/// <summary>
	/// Defines is is over runway.
	/// </summary>
	public bool onRunway;
	
	/// <summary>
	/// Defines if is behind exit.
	/// </summary>
	public bool exitLocked;
	
	/// <summary>
	/// Permits creating a new aircraft.
	/// </summary>
	public bool permitNewAircraft;
	
	/// <summary>
	/// Permit blink to aborted take off.
	/// </summary>
	public bool abortMsg;
	
	/// <summary>
	/// The flight code.
	/// </summary>
	public string flightCode = string.Empty;
	
	/// <summary>
	/// The company of aircraft.
	/// </summary>
	public int companyCode;
	
	/// <summary>
	/// The pilot voice.
	/// </summary>
	public int pilotVoice;
	
	/// <summary>
	/// Defines if is in alert.
	/// </summary>
	public bool isAlert;
	
	/// <summary>
	/// The cycle factor.
	/// </summary>
	public float cycleValue;
	
	/// <summary>
	/// Main gameObject.
	/// </summary>
	public GameObject mainObject;

	/// <summary>
	/// Defines liveries of aircraft.
	/// </summary>
	public AircraftLiveries livery;

	/// <summary>
	/// The distance of camera image in this object.
	/// </summary>
	public float camDistance = 0;

	/// <summary>
	/// The height of camera image in this object.
	/// </summary>
	public float camHeight = 0;

	/// <summary>
	/// Define landing type.
	/// </summary>
	public int landingType = 0;
	
	/// <summary>
	/// Defines if time is stoped.
	/// </summary>
	public bool timeLocked;
	
	/// <summary>
	/// The aircraft service total time.
	/// </summary>
	public float serviceTime = 0;
	
	/// <summary>
	/// The aircraft service ending.
	/// </summary>
	private float serviceEnd;

	/// <summary>
	/// The aircraft service maximum time.
	/// </summary>
	public float serviceMaxTime;

	/// <summary>
	/// The aircraft service time for personal in time.
	/// </summary>
	public float serviceTimeShow;

	/// <summary>
	/// Flag to define that aircraft initialized.
	/// </summary>
	private bool isStarted;

	/// <summary>
	/// Defines if is initialized.
	/// </summary>
	private bool isInit;
	
	/// <summary>
	/// Aircraft rigidbody body.
	/// </summary>
	private Rigidbody body;
	
	/// <summary>
	/// List of ground staff for service.
	/// </summary>
	private AircraftStaff[] staff = new AircraftStaff[9];
	
	/// <summary>
	/// Object with door Control.
	/// </summary>
	private DoorControl doors;
	
	/// <summary>
	/// ACtual point distance control.
	/// </summary>
	private List<TrackPoint> trackList = new List<TrackPoint> ();
	
	/// <summary>
	/// The actual way point.
	/// </summary>
	private AirportWaypoint currentWaypoint;
	
	/// <summary>
	/// Index to interpolate track point location.
	/// </summary>
	private float trackIndex;
	
	/// <summary>
	/// Actual angle of movement.
	/// </summary>
	private float trackAng;
	
	/// <summary>
	/// The last index of track.
	/// </summary>
	private float lastIndex;
	
	/// <summary>
	/// The landing lights object.
	/// </summary>
	private GameObject ldgLightsObject;
	
	/// <summary>
	/// The taxi lights object.
	/// </summary>
	private GameObject taxiLightsObject;
	
	/// <summary>
	/// The strobe lights object.
	/// </summary>
	private GameObject strobeLightsObject;
	
	/// <summary>
	/// The nav lights object.
	/// </summary>
	private GameObject navLightsObject;

	/// <summary>
	/// The beacon lights object.
	/// </summary>
	private GameObject bcnLightsObject;

	/// <summary>
	/// The game gamePlot.
	/// </summary>
	private GameObject gamePlot;

	/// <summary>
	/// The my point calculator.
	/// </summary>
	private GameObject pointCalc;

	/// <summary>
	/// The main shadow plot of aircraft.
	/// </summary>
	private GameObject shadowPlot;
	
	/// <summary>
	/// The shadown of landing lights.
	/// </summary>
	private GameObject landingShadow;
	
	/// <summary>
	/// The shadown of taxi lights.
	/// </summary>
	private GameObject taxiShadow;
	
	/// <summary>
	/// The front leg used to calc angle.
	/// </summary>
	private GameObject frontLegObject;
	
	/// <summary>
	/// List of main gear components.
	/// </summary>
	private List<GameObject> gearObject = new List<GameObject> ();
	
	/// <summary>
	/// Flap controls object.
	/// </summary>
	private FlapControl flaps;

	/// <summary>
	/// The fire components for explosion.
	/// </summary>
	private ParticleEmitter fireComponents;
	
	/// <summary>
	/// The actual exit uses pilots.
	/// </summary>
	private int currentExit = -1;
	
	/// <summary>
	/// Maximum buffer of gear animation.
	/// </summary>
	private float maxGearBuffer = 15;
	
	/// <summary>
	/// The gear buffer of rotation.
	/// </summary>
	private List<float> gearBuffer = new List<float> ();

	/// <summary>
	/// Defines if can add new waypoints forward.
	/// </summary>
	private bool noAddWaypoint;

	/// <summary>
	/// The gyro controler of rotation.
	/// </summary>
	private float gyroGear;

	/// <summary>
	/// The aircraft service status.
	/// </summary>
	private int serviceStatus;

	/// <summary>
	/// The attach1.
	/// </summary>
	private GameObject attach1;

	/// <summary>
	/// The current runway.
	/// </summary>
	private int currentRWY;

	/// <summary>
	/// Define if is in pitch track point.
	/// </summary>
	private bool onPitch;

	/// <summary>
	/// The adjusted shadow alt.
	/// </summary>
	private float shadowAlt;

	/// <summary>
	/// The gear animation.
	/// </summary>
	private Animator gearAnimation;

	/// <summary>
	/// The nose smoke particle.
	/// </summary>
	private Animator noseSmoke;

	/// <summary>
	/// The left smoke particle.
	/// </summary>
	private Animator leftSmoke;

	/// <summary>
	/// The right smoke particle.
	/// </summary>
	private Animator rightSmoke;

	/// <summary>
	/// The spoilers.
	/// </summary>
	private Animator spoilers;

	/// <summary>
	/// Define if aircraft is aborted.
	/// </summary>
	private bool aborted;

	/// <summary>
	/// The brake pressure.
	/// </summary>
	private float brakePressure;
	
	/// <summary>
	/// Read old state of aircraft.
	/// </summary>
	private int oldStatus;
	
	/// <summary>
	/// Defines if aircraft needs gate for service.
	/// </summary>
	private bool gateNeeded;
	
	/// <summary>
	/// Define if gate brakes are applied.
	/// </summary>
	private bool applyBrakes;
	
	/// <summary>
	/// The light map.
	/// </summary>
	private Texture lightMap;
	
	/// <summary>
	/// The landing map.
	/// </summary>
	private Texture landingMap;

	/// <summary>
	/// Define if landing lights needs.
	/// </summary>
	private bool landingLights;

	/// <summary>
	/// Last status of lights change change.
	/// </summary>
	private int lastLights;

	/// <summary>
	/// Last status of smoke color.
	/// </summary>
	private float lastSmoke;

	/// <summary>
	/// List of trails.
	/// </summary>
	private List<ParticleAnimator> tSmoke = new List<ParticleAnimator> ();
	#region Update
	public virtual void Update ()
	{
		// Nothing runs until groundStart or flightStart has set isStarted.
		if (!isStarted)
			return;

		// The first started frame only raises newStatus and returns, so the starting status is
		// reported once before any movement.
		if (!isInit) {
			isInit = true;
			newStatus = true;
			return;
		}
		
		// While paused, without a waypoint or after any crash the aircraft stays frozen; a crash
		// also pins the status at 16 on every frame.
		if (MainVars.GamePaused || currentWaypoint == null || noseCrash || crashed) {
			if (noseCrash || crashed)
				aircraftStatus = 16;
			return;
		}
		
		float deltaTime = Time.deltaTime;
		
		AirportWaypoint destination = getNext (currentWaypoint);
		
		// Full braking is wanted while holding at a waypoint that allows waiting, or when
		// setBrakes is on and the current point's speed is 2.5 or less; faster points ignore
		// setBrakes.
		float tBrake = 0;
		if ((isWaiting && canWait) || (applyBrakes && !(trackList [(int)Mathf.Floor (trackIndex)].Speed > 2.5f)))
			tBrake = 1;

		// Brake pressure moves toward the target at 0.5 per second when rising and 0.1 per second
		// when falling: from 0, full brakes take 2 seconds, while releasing them from 1 takes 10
		// seconds.
		if (brakePressure < tBrake) { //0.5
			brakePressure += (deltaTime * 0.5f);
			if (brakePressure > tBrake)
				brakePressure = tBrake;
		}
		
		if (brakePressure > tBrake) { //0.1
			brakePressure -= (deltaTime * 0.1f);
			if (brakePressure < tBrake)
				brakePressure = tBrake;
		}
		
		// Speed comes from the track point under the integer part of trackIndex and is then cut by
		// brake pressure, so at pressure 1 the aircraft stands still.
		currentSpeed = trackList [(int)Mathf.Floor (trackIndex)].Speed;
		
		float tSpeed = currentSpeed * (1 - brakePressure);
		// trackIndex counts points spaced pointDistance apart, so speed is in world units per
		// second: speed 5 with pointDistance 0.1 over a 0.02 second frame advances exactly 1
		// point.
		trackIndex += deltaTime / pointDistance * tSpeed;
		
		// Service steps run only while serviceStatus is 1 to 89; checkService sets 90 once
		// pushback starts, which ends these calls.
		if (serviceStatus > 0 && serviceStatus < 90) {
			
			checkService ();
			
			// serviceEnd counts down apart from serviceTime and is set to at most half of it by
			// calcServiceTime, so freeGate is called on the gate before the service itself ends.
			if (serviceEnd > 0) {
				serviceEnd -= deltaTime;
				if (serviceEnd <= 0) {
					serviceEnd = 0;
					if (currentGate >= 0)
						gates.gateList [currentGate].freeGate ();
				}
			}
		}
		
		// Passing the end of the built track pulls in further legs; the loop repeats so one long
		// frame step can cross several short legs, and stops as soon as getNext returns null
		// because the next waypoint is holding the aircraft.
		while (trackIndex > trackList.Count - 1 && destination != null) {
			addPoint ();
			destination = getNext (currentWaypoint);
			// In flight the heading is not recomputed per segment, so this heading toward the next
			// waypoint is the one the aircraft keeps for the leg.
			if (destination != null)
				trackAng = calcAbsoluteAng (new Vector3 (destination.transform.position.x, 0, destination.transform.position.z), new Vector3 (currentWaypoint.transform.position.x, 0, currentWaypoint.transform.position.z));
		}
		
		// With no leg left the aircraft stops on the last point; noAddWaypoint tells addPoint that
		// currentWaypoint has already been reached, so it is not skipped when the hold is
		// released.
		if (trackIndex > trackList.Count - 1) {
			noAddWaypoint = true;
			trackIndex = trackList.Count - 1;
		}
		
		// Position and visuals are rewritten only when the index moved; flightStart sets lastIndex
		// to -1 so the first frame always places the aircraft.
		if (lastIndex != trackIndex) {
			
			lastIndex = trackIndex;

			float tInd = 0;
			
			if (destination != null) {
				
				Vector3 po = new Vector3 ();
				Vector3 pd = new Vector3 ();
				
				tInd = Mathf.Floor (trackIndex);

				Vector3 poInv = new Vector3 ();
				
				// The front leg's ground position before this frame's move is kept so its travel
				// can steer the nose gear further down.
				if (frontLegObject != null) {
					po = new Vector3 (frontLegObject.transform.position.x, 0, frontLegObject.transform.position.z);
				}
				
				// Between two points the position is advanced from the earlier point along the
				// heading by the fractional part of the index: trackIndex 12.4 with spacing 0.1
				// places the aircraft 0.04 units past point 12.
				if (tInd < trackList.Count - 1) {
					
					Vector3 po2 = trackList [(int)tInd].Position;
					Vector3 pd2 = trackList [(int)tInd + 1].Position;
	
					// On the ground the heading follows each segment; in flight it keeps the value
					// set when the leg was added.
					if (!onFlight)
						trackAng = calcAbsoluteAng (new Vector3 (pd2.x, 0, pd2.z), new Vector3 (po2.x, 0, po2.z));
					
					poInv = DegreesXY (trackAng, (trackIndex - tInd) * pointDistance, po2);
					
					// Altitude is interpolated linearly, then clamped so it never passes the next
					// point's height or drops under groundAlt.
					float calcAlt = po2.y + ((pd2.y - po2.y) * (trackIndex - tInd));

					if (calcAlt < pd2.y && pd2.y < po2.y || calcAlt > pd2.y && pd2.y > po2.y)
						calcAlt = pd2.y;

					if (calcAlt < groundAlt)
						calcAlt = groundAlt;
					
					poInv.y = calcAlt;
					
					// An inverted destination turns the facing around by 180 degrees while the
					// position still advances forward along the track, so the aircraft moves tail
					// first.
					if (destination.isInverted) {
						trackAng = calcAbsoluteAng (new Vector3 (po2.x, 0, po2.z), new Vector3 (pd2.x, 0, pd2.z));
					}
		
				} else {
					// On the last point there is nothing to interpolate toward, so that point is
					// used as it is.
					poInv = trackList [(int)tInd].Position;
				}

				// More than 0.1 above groundAlt counts as airborne; dropping under it after being
				// airborne is the touchdown, which triggers smoke on both main legs.
				if (poInv.y > groundAlt + 0.1f)
					onFlight = true;

				if (poInv.y <= groundAlt + 0.1f && onFlight) {
					onFlight = false;
					if (leftSmoke != null)
						leftSmoke.SetTrigger ("Smoke");
					if (rightSmoke != null)
						rightSmoke.SetTrigger ("Smoke");
				}
				
				// A nonzero pitch marks the nose-up part of a landing; the first zero-pitch point
				// after it is the nose-wheel touchdown, which triggers nose smoke, reverse thrust
				// and spoiler arming once per landing.
				if (trackList [(int)tInd].Pitch != 0)
					onPitch = true;
				
				if (trackList [(int)tInd].Pitch == 0 && onPitch) {
					onPitch = false;
					if (noseSmoke != null)
						noseSmoke.SetTrigger ("Smoke");
						
					if (engines != null)
						engines.ReverseEngine ();

					if (spoilers != null)
						spoilers.SetTrigger ("ARM");
				}

				// altTilt is a constant vertical offset added only after the airborne checks
				// above, which compare against groundAlt without it.
				poInv.y = poInv.y + altTilt;
				
				transform.position = poInv;
				// Pitch is negated because a negative X rotation lifts the nose in Unity, so a
				// positive track pitch raises it.
				transform.eulerAngles = new Vector3 (0 - trackList [(int)tInd].Pitch, trackAng, 0);
				
				if (gamePlot != null) {
					// The map marker is a 1:100 copy in the XY plane offset by -3000: world x 1000
					// and z 500 become (-2990, -2995), and its Z rotation is the negated heading.
					gamePlot.transform.position = new Vector3 (-3000 + (poInv.x * 0.01f), -3000 + (poInv.z * 0.01f), 0);
					gamePlot.transform.eulerAngles = new Vector3 (0, 0, 0 - trackAng);
				}
				
				// Wheel spin grows 800 degrees per second per unit of speed, runs backwards on
				// inverted legs and is wrapped into 0 to 360.
				if (destination.isInverted)
					gyroGear -= ((trackList [(int)Mathf.Floor (trackIndex)].Speed * 800) * deltaTime);
				else
					gyroGear += ((trackList [(int)Mathf.Floor (trackIndex)].Speed * 800) * deltaTime);
				
				if (gyroGear >= 360)
					gyroGear -= 360;
				
				if (gyroGear < 0)
					gyroGear += 360;
				
				if (gearObject.Count > 0) {
					for (int i = 0; i < gearObject.Count; i++)
						gearObject [i].transform.localEulerAngles = new Vector3 (gyroGear, 0, 0);
				}
				
				// The nose gear angle is the direction the front leg actually travelled this
				// frame, measured against the aircraft's forward axis and averaged by
				// gearBufferRead over recent samples to smooth the steering.
				if (frontLegObject != null) {
					
					pd = new Vector3 (frontLegObject.transform.position.x, 0, frontLegObject.transform.position.z);
					
					// No angle is taken when the leg did not move, since a zero vector gives no
					// direction.
					if (!pd.Equals (po)) {
						
						float newVal = 0;
						
						if (destination.isInverted)
							newVal = calcGearAng (po, pd);
						else
							newVal = calcGearAng (pd, po);
						
						gearBufferWrite (newVal);
						
						frontLegObject.transform.localEulerAngles = new Vector3 (0, gearBufferRead (), 0);
					}
				}
				
				// staff[7] is the tug; during pushback it is refreshed at the current track speed
				// while isAlive reports true.
				if (staff [7] != null && aircraftStatus == 7 && staff [7].isAlive ())
					staff [7].wagonRefresh (deltaTime, trackList [(int)Mathf.Floor (trackIndex)].Speed);
				
			}
			
			// Shadows are held at shadowAlt and given the track pitch, cancelling the parent's
			// negated pitch so they stay level; without a destination tInd is still 0, so the
			// first point's pitch is used.
			if (shadowPlot != null) {
				shadowPlot.transform.position = new Vector3 (shadowPlot.transform.position.x, shadowAlt, shadowPlot.transform.position.z);
				shadowPlot.transform.localEulerAngles = new Vector3 (trackList [(int)tInd].Pitch, 0, 0);
			}
			
			if (landingShadow != null) {
				landingShadow.transform.position = new Vector3 (landingShadow.transform.position.x, shadowAlt, landingShadow.transform.position.z);
				landingShadow.transform.localEulerAngles = new Vector3 (trackList [(int)tInd].Pitch, 0, 0);
			}
			
			if (taxiShadow != null) {
				taxiShadow.transform.position = new Vector3 (taxiShadow.transform.position.x, shadowAlt, taxiShadow.transform.position.z);
				taxiShadow.transform.localEulerAngles = new Vector3 (trackList [(int)tInd].Pitch, 0, 0);
			}
			
		}
		
		// Delay time runs down only while braking or in a holding status (3, 4, 6, 8, 10 or 12)
		// and not while timeLocked; reaching zero marks the flight as delayed.
		if (!timeLocked)
			if (tBrake > 0 || aircraftStatus == 3 || aircraftStatus == 4 || aircraftStatus == 6 || aircraftStatus == 8 || aircraftStatus == 10 || aircraftStatus == 12) {
				flightHour -= deltaTime;
				if (flightHour < 0) {
					flightHour = 0;
					isDelayed = true;
				}
			}
		
		// An approaching aircraft that is back on the ground lets the next aircraft be created.
		if (aircraftStatus == 0 && !permitNewAircraft && !onFlight)
			permitNewAircraft = true;
		
		// Clearance to cross ends a crossing hold, and an assigned gate ends a gate wait, both
		// returning to taxi status 2.
		if (aircraftStatus == 3 && canCross)
			aircraftStatus = 2;
		
		if (aircraftStatus == 4 && currentGate >= 0)
			aircraftStatus = 2;
		
		// Once the tug stops being alive the pushback counts as complete (status 8).
		if (staff [7] != null && aircraftStatus == 7 && !staff [7].isAlive ())
			aircraftStatus = 8;
		
		// During pushback the engines get speed 0; otherwise they follow the braked speed tSpeed.
		if (aircraftStatus == 7) {
			if (engines != null)
				engines.setSpeed (0);
		} else {
			if (engines != null)
				engines.setSpeed (tSpeed);
		}

		// Taxi clearance after pushback releases the gate and clears every clearance flag, so each
		// later hold needs a fresh permission; status 9 is what lets a TAXI waypoint release the
		// aircraft in getNext.
		if (aircraftStatus == 8 && canTaxi) {
			
			if (taxiLightsObject != null)
				taxiLightsObject.SetActive (true);
			
			gates.gateList [currentGate].gateUnselect ();
			
			aborted = false;
			currentGate = -1;
			canCross = false;
			canLand = false;
			canPushback = false;
			canTaxi = false;
			canAlign = false;
			canTakeoff = false;
			gateName = string.Empty;
			
			aircraftStatus = 9;
		}
		
		// Runway-align clearance switches to takeoff lighting and flaps; status 11 lets the
		// WTAKEOFF waypoint release the aircraft.
		if (aircraftStatus == 10 && canAlign) {
			
			landingLights = true;

			if (strobeLightsObject != null)
				strobeLightsObject.SetActive (true);
			
			if (ldgLightsObject != null)
				ldgLightsObject.SetActive (true);
			
			if (taxiLightsObject != null)
				taxiLightsObject.SetActive (false);
			
			if (flaps != null)
				flaps.FlapTO ();
			
			aircraftStatus = 11;
		}
		
		// Takeoff clearance while lined up gives status 13, the status a TAKEOFF waypoint needs
		// before getNext releases it.
		if (aircraftStatus == 12 && canTakeoff)
			aircraftStatus = 13;
		
		// oldStatus keeps the last status as an int; any difference, whether from this frame's
		// steps or from outside, raises newStatus.
		if (oldStatus != aircraftStatus) {
			oldStatus = (int)aircraftStatus;
			newStatus = true;
		}
	} //Update
	#endregion
	
	#region Gates
	/// <summary>
	/// Assigns gate sGate only while canGate allows a gate choice; a previously held gate is
	/// unselected and its finger aborted first. The shown name is a localized word from
	/// MainVars.correctString followed by the gate's own name, and with startFinger the new gate's
	/// finger starts right away.
	/// </summary>
	public virtual void setGate (int sGate, bool startFinger)
	{
		if (canGate) {
			
			if (currentGate >= 0) {
				gates.gateList [currentGate].gateUnselect ();
				gates.gateList [currentGate].fingerAbort ();
			}
			
			currentGate = sGate;
			
			gateName = MainVars.correctString ("GATE", "PORTÃO", "PARKING") + " " + gates.gateList [currentGate].gateName;
			gates.gateList [currentGate].gateSelect ();
			
			if (startFinger)
				gates.gateList [currentGate].fingerStart ();
		}
	}
	
	#endregion

	#region Create
	/// <summary>
	/// Sets up a spawned aircraft before any start method; startObjects must run first because
	/// mainObject and the cached children come from it. Smoke animators are collected in a fixed
	/// order, the three gear legs first and then any of Engine1 to Engine4, because setEnvironment
	/// halves the tint of every entry after the third. Livery textures go on the main renderer's
	/// material when their object path is empty, otherwise on the renderer found through
	/// getObjectIn.
	/// </summary>
	public virtual void create (AircraftLiveries cLivery, int landing, float cycleFactor, string fCode, float cDist, float cHeight, Texture lmMap, Texture llMap)
	{
		startObjects ();

		camDistance = cDist;
		camHeight = cHeight;

		livery = cLivery;
		lightMap = lmMap;
		landingMap = llMap;

		tSmoke.Add ((ParticleAnimator)mainObject.transform.FindChild ("GearControl").transform.FindChild ("RightLeg").transform.FindChild ("Smoke").GetComponent ("ParticleAnimator"));
		tSmoke.Add ((ParticleAnimator)mainObject.transform.FindChild ("GearControl").transform.FindChild ("LeftLeg").transform.FindChild ("Smoke").GetComponent ("ParticleAnimator"));
		tSmoke.Add ((ParticleAnimator)mainObject.transform.FindChild ("GearControl").transform.FindChild ("SteeringLeg").transform.FindChild ("Smoke").GetComponent ("ParticleAnimator"));

		Transform eng = mainObject.transform.FindChild ("EngineControl");
		if (eng != null) {
			// i runs from 1 to 4, giving child names Engine1 to Engine4; engines that are missing
			// are skipped.
			for (int i = 1; i < 5; i++) {
				Transform tEng = eng.transform.FindChild ("Engine" + i.ToString ("0"));
				if (tEng != null) {
					ParticleAnimator smoke = (ParticleAnimator)tEng.transform.FindChild ("Smoke").transform.FindChild ("EngineSmoke").GetComponent ("ParticleAnimator");
					if (smoke != null)
						tSmoke.Add (smoke);
				}
			}
		}
	
		landingType = landing;
		flightCode = fCode;
		mainObject.name = flightCode;
		cycleValue = cycleFactor;
		
		Renderer rMesh = (Renderer)mainObject.GetComponent ("Renderer");
		if (rMesh != null) {
			for (int i = 0; i < livery.Textures.Length; i++) {
				if (livery.Textures [i].@object.Length == 0) {
					rMesh.materials [livery.Textures [i].materialIndex].SetTexture ("_MainTex", livery.Textures [i].texture);
				} else {
					GameObject tObj = getObjectIn (mainObject, livery.Textures [i].@object);
					Renderer rObj = (Renderer)tObj.GetComponent ("Renderer");
					rObj.materials [livery.Textures [i].materialIndex].SetTexture ("_MainTex", livery.Textures [i].texture);
				}
			}
		}
	}
	#endregion
	
	#region Start Methods
	/// <summary>
	/// Places an aircraft already parked at gate sGate, lights and engines off. canGate is raised
	/// around setGate so the assignment is not refused, then lowered again. The aircraft stands on
	/// the line from the gate's startPoint toward its first next waypoint, doorSpace short of that
	/// waypoint, the same shortening calcTrack applies to legs ending at a GATE point. isStarted
	/// stays false here: groundStart runs now if the gate is open, otherwise gateStartClosed is
	/// called on the gate instead.
	/// </summary>
	public virtual void darkStart (int rwy, int sGate, float sTime, bool isGateOpen)
	{
		
		shadowAlt = groundAlt + altTilt + 0.01f;
		
		permitNewAircraft = true;
		
		landingLights = false;
		
		listShow = false;
		
		canView = false;
		
		if (flaps != null)
			flaps.FlapRetract ();

		if (engines != null)
			engines.setEngines (false);

		if (navLightsObject != null)
			navLightsObject.SetActive (false);
		
		if (ldgLightsObject != null)
			ldgLightsObject.SetActive (false);
		
		if (taxiLightsObject != null)
			taxiLightsObject.SetActive (false);
		
		if (strobeLightsObject != null)
			strobeLightsObject.SetActive (false);
		
		if (bcnLightsObject != null)
			bcnLightsObject.SetActive (false);
		
			
		canGate = true;
		setGate (sGate, false);
		canGate = false;
		
		currentRWY = rwy;
		
		trackIndex = 0;
		
		// The single starting point carries this waypoint's speed; the aircraft leaves it only
		// once getNext for this waypoint returns a following one.
		currentWaypoint = gates.gateList [currentGate].startPoint.Next [0];
		
		float distance = Vector3.Distance (currentWaypoint.transform.position, gates.gateList [currentGate].startPoint.transform.position) - doorSpace;
		float mAng = calcStartAng (currentWaypoint.transform.position, gates.gateList [currentGate].startPoint.transform.position).y;
		
		Vector3 startDegrees = DegreesXY (mAng, distance, gates.gateList [currentGate].startPoint.transform.position);
		
		transform.position = new Vector3 (startDegrees.x, groundAlt + altTilt, startDegrees.z);
		transform.eulerAngles = new Vector3 (0, mAng, 0);
		
		if (gamePlot != null) {
			gamePlot.transform.position = new Vector3 (-3000 + (startDegrees.x * 0.01f), -3000 + (startDegrees.z * 0.01f), 0);
			gamePlot.transform.eulerAngles = new Vector3 (0, 0, 0 - mAng);
		}
		
		if (shadowPlot != null)
			shadowPlot.transform.position = new Vector3 (shadowPlot.transform.position.x, shadowAlt, shadowPlot.transform.position.z);
		
		trackList.Clear ();

		TrackPoint nPoint = new TrackPoint ();
		nPoint.Position = startDegrees;
		nPoint.Speed = currentWaypoint.Speed;
		nPoint.Pitch = 0;
		trackList.Add (nPoint);

		// Status 5 marks the aircraft as in service from the start.
		aircraftStatus = 5;
		
		if (isGateOpen)
			groundStart (sTime);
		else
			gates.gateList [currentGate].gateStartClosed (AircraftName);
		
	}
	
	/// <summary>
	/// Starts a parked aircraft: nav lights on, boarding service scheduled for sTime seconds, the
	/// delay budget set, and finally isStarted so Update begins.
	/// </summary>
	public virtual void groundStart (float sTime)
	{
		
		permitNewAircraft = true;
		
		if (navLightsObject != null)
			navLightsObject.SetActive (true);

		boardingService (sTime);
		
		listShow = true;
		canView = true;
		
		// The delay budget shrinks with the airport level and is floored at 50: level 10 gives 500
		// - 200 = 300, while level 23 gives 40 and is raised to 50.
		flightHour = 500 - (MainVars.AirportData [MainVars.CurrentAirport].CurrentLevel * 20);
		if (flightHour < 50)
			flightHour = 50;

		isStarted = true;
	}
	
	/// <summary>
	/// Starts an arriving aircraft in the air at StartPoint[rwy] in status 0, with full flaps,
	/// landing, strobe and beacon lights and running engines. permitNewAircraft stays false until
	/// Update sees it on the ground. calcTrack builds the first leg from the waypoint's own
	/// position because trackList was just cleared, and lastIndex -1 forces the first Update to
	/// place the aircraft.
	/// </summary>
	public virtual void flightStart (int rwy)
	{
		
		onFlight = true;
		shadowAlt = groundAlt + altTilt + 0.01f;
		
		permitNewAircraft = false;
		
		if (flaps != null)
			flaps.FlapFull ();
		
		landingLights = true;
		
		if (navLightsObject != null)
			navLightsObject.SetActive (true);
		
		if (ldgLightsObject != null)
			ldgLightsObject.SetActive (true);
		
		if (taxiLightsObject != null)
			taxiLightsObject.SetActive (false);

		if (strobeLightsObject != null)
			strobeLightsObject.SetActive (true);
		
		if (bcnLightsObject != null)
			bcnLightsObject.SetActive (true);
		

		currentRWY = rwy;
		
		trackIndex = 0;
		
		trackList.Clear ();
		
		currentWaypoint = StartPoint [rwy];
		aircraftStatus = 0;
		
		calcTrack ();
		
		AirportWaypoint destination = getNext (currentWaypoint);	
		if (destination != null)
			trackAng = calcAbsoluteAng (new Vector3 (destination.transform.position.x, 0, destination.transform.position.z), new Vector3 (currentWaypoint.transform.position.x, 0, currentWaypoint.transform.position.z));
		
		lastIndex = -1;
		listShow = true;
		
		flightHour = 500 - (MainVars.AirportData [MainVars.CurrentAirport].CurrentLevel * 20);
		if (flightHour < 50)
			flightHour = 50;

		if (engines != null)
			engines.setEngines (true);

		isStarted = true;
	}
	#endregion
	
	#region Internals

	/// <summary>
	/// Drops every built point except the last and rebases trackIndex by the same count so the
	/// aircraft keeps its place: with 50 points and index 49.3, one point remains and the index
	/// becomes 0.3. It then advances to the next waypoint unless noAddWaypoint says that waypoint
	/// was already reached, applies its function and appends the next leg; nothing happens when
	/// getNext returns null.
	/// </summary>
	private void addPoint ()
	{
		AirportWaypoint destination = getNext (currentWaypoint);
		if (destination != null) {
			
			trackIndex -= trackList.Count - 1;
			trackList.RemoveRange (0, trackList.Count - 1);
			
			if (!noAddWaypoint)
				currentWaypoint = destination; //going to next waypoint
			noAddWaypoint = false;
			
			// setFunction must run before calcTrack because it can change aircraftStatus, and
			// getNext inside calcTrack reads that status to pick the branch; at MISSED, for
			// example, status 1 selects Next[0].
			setFunction ();
			
			calcTrack ();
			
		}
	}
	
	/// <summary>
	/// Appends the points for one leg, spaced pointDistance apart, from the last built point, or
	/// from the current waypoint when the list is empty, toward the waypoint after currentWaypoint.
	/// A straight run is followed by a constant-rate turn toward the waypoint after that, so the
	/// next leg starts on the right heading. Altitude and pitch change linearly along the straight
	/// run, and speed ramps over all new points from the current waypoint's speed to the
	/// destination's. When getNext returns null nothing is added.
	/// </summary>
	private void calcTrack ()
	{
		Vector3 tpSource = new Vector3 ();
		Vector3 tpDestination = new Vector3 ();
		Vector3 tpTracker = new Vector3 ();
		
		AirportWaypoint wpSource = null;
		AirportWaypoint wpTracker = null;
		
		if (trackList.Count == 0)
			tpSource = currentWaypoint.transform.position;
		else
			tpSource = trackList [trackList.Count - 1].Position;
		
		wpSource = getNext (currentWaypoint);
		if (wpSource != null) {
			tpDestination = wpSource.transform.position;
			wpTracker = getNext (wpSource);
			if (wpTracker != null)
				tpTracker = wpTracker.transform.position;
		

			// pointCalc is turned to the leg's heading so calcVectorAng can measure the following
			// leg's direction relative to it, giving a signed turn angle.
			float mAng = calcStartAng (new Vector3 (tpDestination.x, 0, tpDestination.z), new Vector3 (tpSource.x, 0, tpSource.z)).y;
			pointCalc.transform.eulerAngles = new Vector3 (0, mAng, 0);

			float targetAngle = 0;
			if (wpTracker != null) {
				targetAngle = calcVectorAng (tpTracker, tpDestination);
				// Turns under 2 degrees, a change of inverted direction, or any pitch on the three
				// waypoints give a straight leg with no curve.
				if (Mathf.Abs (targetAngle) < 2 || wpTracker.isInverted != wpSource.isInverted || currentWaypoint.Pitch != 0 || wpSource.Pitch != 0 || wpTracker.Pitch != 0)
					targetAngle = 0;
			}

			// calcCurve is the arc length of a curve with radius curvePrevious over the turn
			// angle, divided by 1.6: for curvePrevious 3.5 and a 90 degree turn, 2π·3.5·90/360 ≈
			// 5.50, giving about 3.44.
			float calcCurve = (((2 * Mathf.PI) * curvePrevious) * Mathf.Abs (targetAngle) / 360) / 1.6f;

			// The turn is split into about calcCurve·1.6/pointDistance - 1 steps with the sign of
			// targetAngle; continuing with spacing 0.1, 90 / (54.98 - 1) ≈ 1.67 degrees per point,
			// about 54 points.
			float turnAng = (targetAngle / ((calcCurve * 1.6f / pointDistance) - 1));

			float distance = Vector3.Distance (tpSource, tpDestination);

			// Legs ending at GATE, GATEWAIT or WTAKEOFF stop doorSpace short of the waypoint.
			if (wpSource.pointFunction == "GATE" || wpSource.pointFunction == "GATEWAIT" || wpSource.pointFunction == "WTAKEOFF")
				distance -= doorSpace;

			// The straight run is shortened by calcCurve, not by the turn's full arc, and counted
			// in points: distance 10 with calcCurve 3.44 and spacing 0.1 gives 65.6, so the loop
			// adds 66 points. A zero or negative value becomes 0.1, so at least one point is
			// always added.
			float arcDistance = (distance - calcCurve) / pointDistance;
			
			if (arcDistance <= 0)
				arcDistance = 0.1f;
			
			float altDelta = (tpDestination.y - tpSource.y) / arcDistance;
			float altValue = tpSource.y;

			// Altitude and pitch are stepped per point and floored at 0; through the turn they
			// stay at their final values.
			float pitchDelta = (wpSource.Pitch - currentWaypoint.Pitch) / arcDistance;
			float pitchValue = currentWaypoint.Pitch;

			int tLastCount = trackList.Count;
			int tLastMovement = 0;
			
			for (int i = 0; i < arcDistance; i++) {
				altValue += altDelta;
				pitchValue += pitchDelta;

				if (pitchValue < 0)
					pitchValue = 0;

				if (altValue < 0)
					altValue = 0;

				// Each point lies one spacing further along the fixed heading mAng, with the
				// stepped altitude as its height.
				tpSource = DegreesXY (mAng, pointDistance, tpSource);
				tpSource.y = altValue;
				TrackPoint nPoint = new TrackPoint ();
				nPoint.Position = tpSource;
				nPoint.Speed = 0;
				nPoint.Pitch = pitchValue;
				trackList.Add (nPoint);

				tLastMovement += 1;
			}
			

			//Turn calculation
			while (targetAngle != 0) {
				//calculate the degrees turn
				float finalTurnAng = turnAng;
				
				//if the angle is smaller than the turn, the turn is the angle
				if (Mathf.Abs (targetAngle) < Mathf.Abs (turnAng)) {
					// The last step uses only the remaining angle, so the total turned equals
					// targetAngle exactly.
					finalTurnAng = targetAngle;
					targetAngle = 0;
				} else
					targetAngle -= finalTurnAng;
				
				mAng += finalTurnAng;
				tpSource = DegreesXY (mAng, pointDistance, tpSource);
				tpSource.y = altValue;
				TrackPoint AirportTrack = new TrackPoint ();
				AirportTrack.Position = tpSource;
				AirportTrack.Speed = 0;
				AirportTrack.Pitch = pitchValue;
				trackList.Add (AirportTrack);
				tLastMovement += 1;
			} //no more turns
			
			
			//calculate speed
			if (tLastMovement > 0) {
				// Speed ramps linearly over only the points added by this call and is clamped at
				// the destination speed: from 10 to 4 over 60 points the step is -0.1, the first
				// new point gets 9.9 and the last gets 4.0.
				AirportWaypoint targetWay = wpSource;
				float tStep = (targetWay.Speed - currentWaypoint.Speed) / tLastMovement;
				float velVal = currentWaypoint.Speed;
				for (int i = tLastCount; i < trackList.Count; i++) {
					velVal += tStep;
					if (tStep < 0 && velVal < targetWay.Speed || tStep > 0 && velVal > targetWay.Speed)
						velVal = targetWay.Speed;

					trackList [i].Speed = velVal;
				}
			} //speed gain done
			
		}
	}
	
	/// <summary>
	/// Returns the world yaw in degrees, matching Unity's Y rotation, of the direction from dst to
	/// src: Vector3.Angle gives 0 to 180 from +Z, and the flipped sign of the cross product's Y
	/// makes turns toward +X positive. For src - dst = (1,0,0) the cross product is (0,-1,0), so
	/// the result is +90.
	/// </summary>
	private float calcAbsoluteAng (Vector3 src, Vector3 dst)
	{
		float vAngle = Vector3.Angle (src - dst, Vector3.forward);
		float vSign = Mathf.Sign (Vector3.Dot (Vector3.up, Vector3.Cross (src - dst, Vector3.forward)));
		vSign *= -1;
		return (vSign * vAngle);
	}
	
	/// <summary>
	/// Same signed angle as calcAbsoluteAng but measured from the aircraft's current forward axis,
	/// giving the front leg's travel direction relative to the nose.
	/// </summary>
	private float calcGearAng (Vector3 src, Vector3 dst)
	{
		float vAngle = Vector3.Angle (src - dst, transform.forward);
		float vSign = Mathf.Sign (Vector3.Dot (Vector3.up, Vector3.Cross (src - dst, transform.forward)));
		vSign *= -1;
		return (vSign * vAngle);
	}
	
	/// <summary>
	/// Same signed angle measured from pointCalc's forward axis, which calcTrack sets to the
	/// current leg's heading.
	/// </summary>
	private float calcVectorAng (Vector3 src, Vector3 dst)
	{
		float vAngle = Vector3.Angle (src - dst, pointCalc.transform.forward);
		float vSign = Mathf.Sign (Vector3.Dot (Vector3.up, Vector3.Cross (src - dst, pointCalc.transform.forward)));
		vSign *= -1;
		return (vSign * vAngle);
	}
	
	/// <summary>
	/// Like calcAbsoluteAng but wraps negative results into 0 to 360 and returns the angle as the Y
	/// of a Vector3, ready for euler angles; -90 becomes 270.
	/// </summary>
	private Vector3 calcStartAng (Vector3 src, Vector3 dst)
	{
		float vAngle = Vector3.Angle (src - dst, Vector3.forward);
		float vSign = Mathf.Sign (Vector3.Dot (Vector3.up, Vector3.Cross (src - dst, Vector3.forward)));
		vSign *= -1;
		
		float retVal = vSign * vAngle;

		if (retVal < 0)
			retVal += 360;

		return new Vector3 (0, retVal, 0);
	}
	
	/// <summary>
	/// Moves tPos by Rad units along yaw Degs in the XZ plane and keeps its Y: yaw 0 adds to z and
	/// yaw 90 adds to x, matching the angle helpers above.
	/// </summary>
	private Vector3 DegreesXY (double Degs, double Rad, Vector3 tPos)
	{
		return new Vector3 (tPos.x, tPos.y, tPos.z) {
			x = (float)(tPos.x + (Math.Cos ((Degs - 90) * (Math.PI / 180)) * Rad)), 
			z = (float)(tPos.z - (Math.Sin ((Degs - 90) * (Math.PI / 180)) * Rad))
		};
	}
	
	/// <summary>
	/// Keeps at most maxGearBuffer (15) recent nose-gear angles, dropping the oldest first.
	/// </summary>
	private void gearBufferWrite (float tValue)
	{
		if (gearBuffer.Count >= maxGearBuffer)
			gearBuffer.RemoveAt (0);
		
		gearBuffer.Add (tValue);
	}
	
	/// <summary>
	/// Returns the mean of the buffered angles, or 0 when the buffer is empty.
	/// </summary>
	private float gearBufferRead ()
	{
		float retVal = 0;
		
		for (int tVal = 0; tVal < gearBuffer.Count; tVal++)
			retVal += gearBuffer [tVal];
		
		if (gearBuffer.Count > 0)
			retVal = (retVal / gearBuffer.Count);
		
		return retVal;
	}
	
	/// <summary>
	/// Runs on every physics frame of contact; any contact that canCollide accepts becomes a crash:
	/// sounds stop, landing, taxi, strobe and nav lights go off, the explosion and fire start, and
	/// the rigidbody is freed to fall under gravity with no constraints. Setting crashed makes
	/// Update stop moving the aircraft.
	/// </summary>
	public virtual void OnCollisionStay (Collision collisionInfo)
	{
		if (canCollide (collisionInfo.gameObject.name)) {
			
			engines.SoundStop ();
			
			if (ldgLightsObject != null)
				ldgLightsObject.SetActive (false);
			
			if (taxiLightsObject != null)
				taxiLightsObject.SetActive (false);
			
			if (strobeLightsObject != null)
				strobeLightsObject.SetActive (false);
			
			if (navLightsObject != null)
				navLightsObject.SetActive (false);
			
			if (explosionSnd != null)
				explosionSnd.Play ();
			body.useGravity = true;
			body.constraints = RigidbodyConstraints.None;
			
			if (fireComponents != null)
				fireComponents.emit = true;
			
			crashed = true;
			aircraftStatus = 16;
			newStatus = true;
		}
	}
	
	/// <summary>
	/// Collisions count only after start and while the status is 13 or lower; objects whose names
	/// begin with Pad or Terrain are ignored.
	/// </summary>
	private bool canCollide (string objName)
	{
		bool retVal = false;
		
		if (isStarted) {
			if (aircraftStatus <= 13)
				retVal = true;
			
			if (retVal)
			if (objName.Length >= 3) {
				if (objName.Substring (0, 3).CompareTo ("Pad") == 0)
					retVal = false;
			}
			
			if (retVal)
			if (objName.Length >= 7) {
				if (objName.Substring (0, 7).CompareTo ("Terrain") == 0)
					retVal = false;
			}
		}
		
		return retVal;
	}

	/// <summary>
	/// Caches the rigidbody and named children; the PointCalc child must exist, since its
	/// gameObject is read without a check, while the other parts are optional.
	/// </summary>
	private void startObjects ()
	{
		mainObject = gameObject;
		body = gameObject.rigidbody;
		
		pointCalc = transform.FindChild ("PointCalc").gameObject;
		
		getShadows ();
		getGears ();
		getJoints ();
		getDoors ();
		getStaff ();
		getLights ();
		getSpoilers ();
		getSensors ();
		getFire ();
		getFlaps ();
		
		Transform mMap = transform.FindChild ("MapPlot");
		if (mMap != null)
			gamePlot = mMap.gameObject;
	}
	
	private void getFlaps ()
	{
		Transform mFlaps = transform.FindChild ("Flaps");
		if (mFlaps != null)
			flaps = (FlapControl)mFlaps.gameObject.GetComponent ("FlapControl");
	}
	
	private void getFire ()
	{
		Transform mFireObject = transform.FindChild ("Fire");
		if (mFireObject != null)
			fireComponents = (ParticleEmitter)mFireObject.gameObject.GetComponent ("ParticleEmitter");
	}
	
	/// <summary>
	/// Fills eight slots in a fixed order: front, rear, left, right, front-right, rear-right,
	/// front-left, rear-left; a missing sensor leaves null in its slot. sensorRadius then becomes
	/// 0.75 of the widest BoxCollider's X size, 40 giving 30, or 0 without box colliders, replacing
	/// the inspector value.
	/// </summary>
	private void getSensors ()
	{
		stopSensors = new GameObject[8];
		
		Transform mSensors = transform.FindChild ("StopSensors");
		
		if (mSensors != null) {
			
			Transform mSensorFront = mSensors.transform.FindChild ("SensorFront");
			Transform mSensorRear = mSensors.transform.FindChild ("SensorRear");
			Transform mSensorLeft = mSensors.transform.FindChild ("SensorLeft");
			Transform mSensorRight = mSensors.transform.FindChild ("SensorRight");
			Transform mSensorRFront = mSensors.transform.FindChild ("SensorFrontRight");
			Transform mSensorRRear = mSensors.transform.FindChild ("SensorRearRight");
			Transform mSensorLFront = mSensors.transform.FindChild ("SensorFrontLeft");
			Transform mSensorLRear = mSensors.transform.FindChild ("SensorRearLeft");
			
			if (mSensorFront != null)
				stopSensors [0] = mSensorFront.gameObject;
			
			if (mSensorRear != null)
				stopSensors [1] = mSensorRear.gameObject;
			
			if (mSensorLeft != null)
				stopSensors [2] = mSensorLeft.gameObject;
			
			if (mSensorRight != null)
				stopSensors [3] = mSensorRight.gameObject;
			
			if (mSensorRFront != null)
				stopSensors [4] = mSensorRFront.gameObject;
			
			if (mSensorRRear != null)
				stopSensors [5] = mSensorRRear.gameObject;
			
			if (mSensorLFront != null)
				stopSensors [6] = mSensorLFront.gameObject;
			
			if (mSensorLRear != null)
				stopSensors [7] = mSensorLRear.gameObject;
			
		}
		
		Component[] mBox = gameObject.GetComponents (typeof(BoxCollider));
		
		float vSens = 0;
		
		for (int i = 0; i < mBox.Length; i++) {	 
			BoxCollider mColl = (BoxCollider)mBox [i];			
			if (mColl.size.x > vSens)
				vSens = mColl.size.x;
		}
		
		sensorRadius = vSens * 0.75f;
		
	}
	
	private void getSpoilers ()
	{
		Transform mSpoilers = transform.FindChild ("Spoilers");
		if (mSpoilers != null)
			spoilers = (Animator)mSpoilers.gameObject.GetComponent ("Animator");
	}
	
	/// <summary>
	/// Each light group is optional; the landing and taxi groups also supply the Illumination
	/// objects that Update holds at shadow height and setEnvironment toggles.
	/// </summary>
	private void getLights ()
	{
		Transform mLights = transform.FindChild ("Lights");
		
		if (mLights != null) {
			
			Transform mLandingLights = mLights.gameObject.transform.FindChild ("Landing Lights");
			Transform mTaxiLights = mLights.gameObject.transform.FindChild ("Taxi Lights");
			Transform mStrobeLights = mLights.gameObject.transform.FindChild ("Strobe Lights");
			Transform mNavLights = mLights.gameObject.transform.FindChild ("Nav Lights");
			Transform mBeaconLights = mLights.gameObject.transform.FindChild ("Beacon Lights");
			
			if (mLandingLights != null) {
				ldgLightsObject = mLandingLights.gameObject;
				Transform mLndShadow = ldgLightsObject.transform.FindChild ("Illumination");
				if (mLndShadow != null)
					landingShadow = mLndShadow.gameObject;
			}
			
			if (mTaxiLights != null) {
				taxiLightsObject = mTaxiLights.gameObject;
				Transform mTxiShadow = taxiLightsObject.transform.FindChild ("Illumination");
				if (mTxiShadow != null)
					taxiShadow = mTxiShadow.gameObject;
			}			

			if (mStrobeLights != null) {
				strobeLightsObject = mStrobeLights.gameObject;
			}
			
			if (mNavLights != null)
				navLightsObject = mNavLights.gameObject;

			if (mBeaconLights != null)
				bcnLightsObject = mBeaconLights.gameObject;
		}
	}

	/// <summary>
	/// Staff slots are fixed by vehicle: 0 fuel truck, 1 catering, 2 and 3 baggage, 4 stair, 5 and
	/// 6 buses, 7 tug, 8 supervisor; the service and pushback code addresses them by these numbers.
	/// </summary>
	private void getStaff ()
	{
	
		Transform mTracks = transform.FindChild ("Tracks");
		if (mTracks != null) {
			
			Transform mDrpFuelTruck = mTracks.gameObject.transform.FindChild ("FuelTruck");
			Transform mDrpCateringTruck = mTracks.gameObject.transform.FindChild ("CateringTruck");
			Transform mDrpBaggage1 = mTracks.gameObject.transform.FindChild ("Baggage1");
			Transform mDrpBaggage2 = mTracks.gameObject.transform.FindChild ("Baggage2");
			Transform mDrpStair = mTracks.gameObject.transform.FindChild ("Stair");
			Transform mDrpBus1 = mTracks.gameObject.transform.FindChild ("Bus1");
			Transform mDrpBus2 = mTracks.gameObject.transform.FindChild ("Bus2");
			Transform mDrpTug = mTracks.gameObject.transform.FindChild ("Tug");
			Transform mDrpSupervisor = mTracks.gameObject.transform.FindChild ("Supervisor");
			
			if (mDrpFuelTruck != null)
				staff [0] = (AircraftStaff)mDrpFuelTruck.GetComponent ("AircraftStaff");
			
			if (mDrpCateringTruck != null)
				staff [1] = (AircraftStaff)mDrpCateringTruck.GetComponent ("AircraftStaff");
			
			if (mDrpBaggage1 != null)
				staff [2] = (AircraftStaff)mDrpBaggage1.GetComponent ("AircraftStaff");
			
			if (mDrpBaggage2 != null)
				staff [3] = (AircraftStaff)mDrpBaggage2.GetComponent ("AircraftStaff");
			
			if (mDrpStair != null)
				staff [4] = (AircraftStaff)mDrpStair.GetComponent ("AircraftStaff");
			
			if (mDrpBus1 != null)
				staff [5] = (AircraftStaff)mDrpBus1.GetComponent ("AircraftStaff");
			
			if (mDrpBus2 != null)
				staff [6] = (AircraftStaff)mDrpBus2.GetComponent ("AircraftStaff");
			
			if (mDrpTug != null)
				staff [7] = (AircraftStaff)mDrpTug.GetComponent ("AircraftStaff");

			if (mDrpSupervisor != null)
				staff [8] = (AircraftStaff)mDrpSupervisor.GetComponent ("AircraftStaff");

		}
	}
	
	private void getDoors ()
	{
		Transform mDoor = transform.FindChild ("DoorControl");
		if (mDoor != null)
			doors = (DoorControl)mDoor.GetComponent ("DoorControl");
	}
	
	private void getJoints ()
	{
		Transform mJoints1 = transform.FindChild ("TractorJoint1");
		if (mJoints1 != null)
			attach1 = mJoints1.gameObject;
	}
	
	private void getShadows ()
	{
		Transform mShadow = transform.FindChild ("Shadows");
		if (mShadow != null)
			shadowPlot = mShadow.gameObject;
	}
	
	/// <summary>
	/// The nose, left and right legs supply the smoke animators and the steerable front Leg; every
	/// object named Gear under any Leg below GearControl is collected for wheel spin, and
	/// GearControl's Animator receives the gear triggers.
	/// </summary>
	private void getGears ()
	{
		Component[] tChilds = null;
		
		Transform mGearCtrl = transform.FindChild ("GearControl");
		
		gearObject.Clear ();
		
		if (mGearCtrl != null) {
			
			Transform mSteeringLeg = mGearCtrl.gameObject.transform.FindChild ("SteeringLeg");
			Transform mLeftLeg = mGearCtrl.gameObject.transform.FindChild ("LeftLeg");
			Transform mRightLeg = mGearCtrl.gameObject.transform.FindChild ("RightLeg");
			
			if (mSteeringLeg != null) {
				noseSmoke = (Animator)mSteeringLeg.transform.GetComponent ("Animator");
				Transform mFrontLeg = mSteeringLeg.gameObject.transform.FindChild ("Leg");
				if (mFrontLeg != null)
					frontLegObject = mFrontLeg.gameObject;
			}
			
			if (mLeftLeg != null)
				leftSmoke = (Animator)mLeftLeg.transform.GetComponent ("Animator");
			
			if (mRightLeg != null)
				rightSmoke = (Animator)mRightLeg.transform.GetComponent ("Animator");
			
			tChilds = mGearCtrl.gameObject.GetComponentsInChildren (typeof(Transform));
			
			for (int i1 = 0; i1 < tChilds.Length; i1++) {
				Transform mLeg = tChilds [i1].transform.FindChild ("Leg");
				if (mLeg != null) {
					Component[] lChilds = mLeg.gameObject.GetComponentsInChildren (typeof(Transform));
					for (int i2 = 0; i2 < lChilds.Length; i2++)
					if (((Transform)lChilds [i2]).name == "Gear")
					if (lChilds [i2] != null)	
						gearObject.Add (((Transform)lChilds [i2]).gameObject);
				}
			}	
			
			gearAnimation = (Animator)mGearCtrl.gameObject.GetComponent ("Animator");
		}
	}
	
	/// <summary>
	/// Applies the waypoint just reached: the switch acts on its pointFunction, then its flags for
	/// gate choice, view, waiting, sensor angle, exit lock and runway are copied onto the aircraft.
	/// canView is granted only once listShow is on, and isWaiting is dropped when the new waypoint
	/// does not allow waiting.
	/// </summary>
	private void setFunction ()
	{
		
		bool tGate = currentWaypoint.canGate;
		bool tView = currentWaypoint.canView && listShow;
		
		bool tWait = currentWaypoint.canWait;
		
		float tSens = currentWaypoint.sensorAngle;
		
		bool tLocked = currentWaypoint.exitLock;
		
		bool tRwy = currentWaypoint.onRunway;
		
		switch (currentWaypoint.pointFunction) {
		case "MISSED":
			{
					
				// Go-around when landing is not cleared or a miss is forced; status 1 also makes
				// getNext take Next[0] here instead of Next[1].
				if (!canLand || forceMissed) {
					
					aircraftStatus = 1;
					forcedToView = true;
					permitNewAircraft = true;
	
					if (gearAnimation != null)
						gearAnimation.SetTrigger ("UP");
				
					if (flaps != null)
						flaps.FlapRetract ();
				}
			} break;	
				
		case "GATEWAIT":
			{
				
				// Gate choice is offered only while no gate is assigned; without a gate the
				// aircraft waits in status 4, which getAlert reports.
				tGate = currentWaypoint.canGate && currentGate < 0;
				
				if (currentGate < 0)
					aircraftStatus = 4;
				else
					aircraftStatus = 2;
			} break;
				
		case "CROSSWAIT":
			{
				
				// Only a taxiing aircraft (status 2) stops for a crossing; canCross is cleared so
				// a fresh clearance is needed before getNext lets it go.
				if (aircraftStatus == 2) {
					canCross = false;
					aircraftStatus = 3;
					isWaiting = true;
				}
				
			} break;
				
		case "GATESELECT":
			{
				
				if (currentGate >= 0)
					gates.gateList [currentGate].fingerApproach ();
				
			} break;
			
		case "GATE":
			{
				
				// Arrival at the stand happens once, from any status below 5. The delay budget is
				// refilled unless the flight is already late, and serviceStatus 1 makes the next
				// Update start full service through checkService.
				if (aircraftStatus < 5) {
					gates.gateList [currentGate].fingerStop ();
					
					if (!isDelayed && flightHour > 0) {
						flightHour = 500 - (MainVars.AirportData [MainVars.CurrentAirport].CurrentLevel * 20);
						if (flightHour < 50)
							flightHour = 50;
					}
					
					serviceStatus = 1;
					aircraftStatus = 5;
				}
			} break;
			
		case "ONTAXI":
			{
				
				landingLights = false;
				
				if (ldgLightsObject != null)
					ldgLightsObject.SetActive (false);
				
				if (taxiLightsObject != null)
					taxiLightsObject.SetActive (true);

				if (strobeLightsObject != null)
					strobeLightsObject.SetActive (false);

				if (spoilers != null)
					spoilers.SetTrigger ("Retract");
					
				if (flaps != null)
					flaps.FlapRetract ();
				
				aircraftStatus = 2;
			} break;
				
		case "TAXI":
			{
				
				// The tug is released when the aircraft passes this point.
				staff [7].wagonDisable ();
			
			} break;
				
		case "WTAKEOFF":
			{
				
				// A status already past 10 is kept, so passing the point again never lowers it.
				if (aircraftStatus < 10)
					aircraftStatus = 10;
				
			} break;
				
		case "TAKEOFF":
			{

				if (canTakeoff)
					aircraftStatus = 13;
				else
					aircraftStatus = 12;
			} break;
			
		case "ABORT":
			{
				
				// Random.Range with integer bounds yields 0 to 999, so an abort happens only for
				// 981 to 999, 19 passes in 1000. An aborted aircraft then takes Next[1] in getNext
				// and gets double service time later.
				if (canAbort) {
					float vRand = UnityEngine.Random.Range (0, 1000);
					if (vRand > 980) {
						aborted = true;
						abortMsg = true;
						forcedToView = true;
						engines.BlowEngine ();
					}
				}
				
			} break;
				
		case "ONAIR":
			{
				
				// Climb-out runs once: gear and flaps are retracted when the status first reaches
				// 14.
				if (aircraftStatus < 14) {
					aircraftStatus = 14;
	
					if (gearAnimation != null)
						gearAnimation.SetTrigger ("UP");
					
					if (flaps != null)
						flaps.FlapRetract ();
					
				}
			} break;
				
		case "END":
			{
				
				// END sets status 15 whatever the current status is.
				aircraftStatus = 15;
				
			} break;
		}
		
		canGate = tGate;
		canView = tView;
		
		canWait = tWait;
		
		exitLocked = tLocked;
		onRunway = tRwy;
		
		sensorAngle = tSens;
		
		if (!canWait)
			isWaiting = false;
	}
	
	/// <summary>
	/// Chooses the waypoint after currentPoint from its pointFunction and the current state; null
	/// means hold here, and Update keeps the aircraft on its last point until a later call returns
	/// a waypoint. The runway and gate selectors index Next by currentRWY and currentGate directly,
	/// so those arrays must be ordered by runway and by gate. An unknown pointFunction returns
	/// null.
	/// </summary>
	private AirportWaypoint getNext (AirportWaypoint currentPoint)
	{
		AirportWaypoint destination = null;
		
		switch (currentPoint.pointFunction) {
				
		case "":
			{
				
				destination = currentPoint.Next [0];
				
			} break;
				
		case "MISSED":
			{
				
				if (aircraftStatus == 1)
					destination = currentPoint.Next [0];
				else
					destination = currentPoint.Next [1];
				
			} break;
				
		case "ONTAXI":
			{
				
				destination = currentPoint.Next [0];
				
			} break;
				
		case "TAXI":
			{
				
				// A TAXI point holds until taxi clearance has set status 9.
				if (aircraftStatus == 9)
					destination = currentPoint.Next [0];
				
			} break;	
				
		case "CROSSWAIT":
			{
				
				if (canCross)
					destination = currentPoint.Next [0];
				
			} break;	
				
		case "GATEWAIT":
			{
				
				if (currentGate >= 0)
					destination = currentPoint.Next [0];
				
			} break;	
				
		case "RWYSELECT":
			{
				
				destination = currentPoint.Next [currentRWY];
				
			} break;	
				
		case "GATESELECT":
			{
				
				if (currentGate >= 0)
					destination = currentPoint.Next [currentGate];
				
			} break;	
				
		case "WTAKEOFF":
			{
				
				if (aircraftStatus == 11)
					destination = currentPoint.Next [0];
				
			} break;	
				
		case "TAKEOFF":
			{
				
				if (aircraftStatus == 13)
					destination = currentPoint.Next [0];
				
			} break;	
				
		case "ABORT":
			{
				
				if (aborted)
					destination = currentPoint.Next [1];
				else
					destination = currentPoint.Next [0];
				
			} break;	
				
		case "ONAIR":
			{
				
				destination = currentPoint.Next [0];
				
			} break;	
				
		case "GATE":
			{
				
				// The stand releases the aircraft only during pushback (status 7).
				if (aircraftStatus == 7)
					destination = currentPoint.Next [0];
				
			} break;
				
		case "EXIT":
			{
				
				// The runway exit is drawn once and kept in currentExit, so later calls for the
				// same aircraft pick the same branch; the default is exit 1.
				if (currentExit < 0) {
					currentExit = 1;
					float tRand = UnityEngine.Random.Range (0, 1000);
					// tRand is an integer from 0 to 999. Type 0: with short landing allowed, 501
					// to 999 take exit 0. Type 1 with short landing: 0 to 349 take exit 0, 350 to
					// 649 exit 2, the rest exit 1; without it 501 to 999 take exit 2. Types 2 and
					// 3: 501 to 999 take exit 2. Any other type keeps exit 1.
					switch (landingType) {
					case 0:	
						{
							if (canShortLand && tRand > 500)
								currentExit = 0;
						} break;
					case 1:
						{
							if (canShortLand) {
								if (tRand < 650)
									currentExit = 2;
									
								if (tRand < 350)
									currentExit = 0;
							} else {
								if (tRand > 500)
									currentExit = 2;
							}
						} break;
					case 2: 
						{
							if (tRand > 500)
								currentExit = 2;
						} break; 
					case 3: 
						{
							if (tRand > 500)
								currentExit = 2;
						} break;
					}
				}
				
				destination = currentPoint.Next [currentExit];
				
			} break;
				
		}
		
		return destination;
	}
	#endregion
	
	#region Signals
	/// <summary>
	/// Force-kills every service vehicle this aircraft holds, then destroys the aircraft object.
	/// </summary>
	public virtual void killAll ()
	{
		for (int i1 = 0; i1 < staff.Length; i1++)
		if (staff [i1] != null)
			staff [i1].forceKill ();
		
		Destroy (mainObject);
	}
	
	/// <summary>
	/// Forwards a change to every service vehicle; repeated calls with the same value do nothing.
	/// </summary>
	public virtual void setGateNeeded (bool isNeeded)
	{
		if (gateNeeded != isNeeded && staff != null) {
			for (int i1 = 0; i1 < staff.Length; i1++)
			if (staff [i1] != null)
				staff [i1].setGateNeeded (isNeeded);
			
			gateNeeded = isNeeded;
		}
	}
	
	/// <summary>
	/// Steps the gate service once per frame: 1 shuts down and starts full service, 2 waits for the
	/// fuel truck to finish and then sets status 6, 3 waits for canPushback and hooks up the tug,
	/// and serviceStatus 90 ends the stepping.
	/// </summary>
	private void checkService ()
	{
		
		int tStatus = serviceStatus;
		switch (tStatus) {
			
		case 1:
			{
				
				if (taxiLightsObject != null)
					taxiLightsObject.SetActive (false);
			
				if (bcnLightsObject != null)
					bcnLightsObject.SetActive (false);

				if (engines != null)
					engines.ShutdownEngines ();

				fullService ();
				
			} break;
			
		case 2:
			{
				
				// Without a fuel truck the service counts as finished at once.
				if (staff [0] != null)
				if (!staff [0].isAlive ()) {
					
					if (bcnLightsObject != null)
						bcnLightsObject.SetActive (true);

					serviceStatus = 3;
					aircraftStatus = 6;
					
				} else {
					
					// The shown time counts down while the fuel truck works; once it has reached
					// zero, each further frame with the truck still alive adds 5 to
					// serviceTimeShow.
					serviceTime -= Time.deltaTime;
					
					if (serviceTime < 0) {
						serviceTime = 0;		
						serviceTimeShow += 5;
					}
				} else {

					if (bcnLightsObject != null)
						bcnLightsObject.SetActive (true);

					serviceStatus = 3;
					aircraftStatus = 6;
				}
			} break;	
	
		case 3:
			{
				
				// Pushback waits for canPushback; the tug is attached at attach1 with the
				// tugPivotType pivot.
				if (canPushback) {
					
					if (engines != null)
						engines.StartEngines ();
					
					if (staff [7] != null)
						staff [7].wagonEnable (attach1, tugPivotType);

					serviceStatus = 90;
					aircraftStatus = 7;
				}
			} break;	
		}
	}
	
	/// <summary>
	/// Schedules service for an aircraft that starts parked with cTime seconds left. fDir is the
	/// waypoint's exitType minus 1 when set, otherwise the runway, and goes to each vehicle. Times
	/// of 120 seconds or less start only the fuel truck and the tug; longer ones add catering when
	/// graphicQuality is above 0, baggage and doors, plus stairs and a bus when the gate's haveGate
	/// is false. serviceStatus 2 then waits on the fuel truck.
	/// </summary>
	private void boardingService (float cTime)
	{
		int fDir = currentRWY;
		if (currentWaypoint.exitType > 0)
			fDir = currentWaypoint.exitType - 1;
		
		serviceTime = cTime;
		serviceMaxTime = serviceTime;
		serviceTimeShow = serviceTime + 5;
		
		// serviceEnd scales by the free-gate share from calcServiceTime: 10 gates with 4 unlocked
		// give 0.2, so 300 seconds of service frees the gate after 60 seconds.
		serviceEnd = serviceTime * calcServiceTime ();
		
		float tMark = serviceTime;
		
		if (staff [0] != null)
			staff [0].carStart (0, 0, tMark, string.Empty, fDir);
		
		if (cTime > 120) {
			
			if (doors != null)
				doors.setDoors (tMark);
			
			if (MainVars.graphicQuality > 0) {
				if (staff [1] != null)
					staff [1].carStart (0, 3, tMark - 20, AircraftName, fDir);
			}
			
			if (doors != null)
				doors.setServiceDoor (true, tMark - 5, 1);
			
			if (staff [3] != null)
				staff [3].wagonStart (0, 3, 5, 5, tMark - 60);
			
			if (doors != null) {
				doors.setCargo1Door (true, tMark - 12, 20);
				doors.setCargo2Door (true, tMark - 15, 15);
			}
			
			if (!gates.gateList [currentGate].haveGate) {
				
				if (stairsNeeded)
				if (staff [4] != null)
					staff [4].carStart (0, 7, tMark - 25, AircraftName, fDir);
				
				if (staff [6] != null)
					staff [6].carStart (0, 10, tMark - 55, string.Empty, fDir);
				
				if (doors != null)
					doors.setMainDoor (true, tMark - 15, 2);
				
			} else {
				if (doors != null)
					doors.setMainDoor (false, 0, 0);
			}
			
			gates.gateList [currentGate].gateStartBoarding (AircraftName, serviceTime);
		}
		
		if (staff [7] != null) {
			staff [7].carStart (0, serviceTime - 25, 20, string.Empty, fDir);
			staff [7].setWagonPivot (tugPivotType);
		}
		
		serviceStatus = 2;
	}
	
	/// <summary>
	/// Schedules the whole turnaround after arrival: 240 to 479 seconds from an integer
	/// Random.Range, doubled after an aborted takeoff. tMark is half that time and fMark the full
	/// time; vehicles and doors are timed from these marks, stairs and buses only when the gate's
	/// haveGate is false, and catering and the supervisor only when graphicQuality is above 0. The
	/// gate is told the service time last.
	/// </summary>
	private void fullService ()
	{
		
		int fDir = currentRWY;
		if (currentWaypoint.exitType > 0)
			fDir = currentWaypoint.exitType - 1;
		
		serviceTime = 240 + UnityEngine.Random.Range (0, 240);
		if (aborted)
			serviceTime *= 2;
		
		serviceEnd = serviceTime * calcServiceTime ();
		serviceMaxTime = serviceTime;
		serviceTimeShow = serviceTime + 5;
		
		float tMark = serviceTime / 2;
		float fMark = tMark * 2;
		
		if (doors != null)
			doors.setDoors (fMark);
		
		if (staff [0] != null)
			staff [0].carStart (0, 0, fMark, string.Empty, fDir);
		
		if (MainVars.graphicQuality > 0) {
			if (staff [1] != null)
				staff [1].carStart (0, 3, fMark - 20, AircraftName, fDir);
		}
		
		if (doors != null)
			doors.setServiceDoor (true, fMark - 5, 1);

		if (staff [2] != null)
			staff [2].wagonStart (0, 3, 5, 5, tMark - 40);
		
		if (staff [3] != null)
			staff [3].wagonStart (0, 3, 5, serviceTime / 2, tMark - 60);
		
		if (doors != null) {
			doors.setCargo1Door (true, fMark - 12, 20);
			doors.setCargo2Door (true, fMark - 15, 15);
		}
		
		if (!gates.gateList [currentGate].haveGate) {
			
			if (stairsNeeded)
			if (staff [4] != null)
				staff [4].carStart (0, 7, fMark - 25, AircraftName, fDir);
			
			if (staff [5] != null)
				staff [5].carStart (0, 10, tMark - 55, string.Empty, fDir);
			
			if (staff [6] != null)
				staff [6].carStart (0, serviceTime / 2 + 5, tMark - 55, string.Empty, fDir);
			
			if (doors != null)
				doors.setMainDoor (true, fMark - 15, 2);
			
		} else {
			if (doors != null)
				doors.setMainDoor (false, 0, 0);
		}
		
		if (staff [7] != null) {
			staff [7].carStart (0, serviceTime - 25, 20, string.Empty, fDir);
			staff [7].setWagonPivot (tugPivotType);
		}
		
		if (MainVars.graphicQuality > 0) {
			if (staff [8] != null)
				staff [8].carStart (0, 0, fMark, AircraftName, fDir);
		}
		
		serviceStatus = 2;
		gates.gateList [currentGate].gateStart (AircraftName, serviceTime);
	}
	
	/// <summary>
	/// The flag takes effect in Update only at track speeds of 2.5 or less.
	/// </summary>
	public virtual void setBrakes (bool setBrake)
	{
		
		applyBrakes = setBrake;
	
	}
	
	/// <summary>
	/// Marks a crash without touching physics; Update then freezes the aircraft and keeps status
	/// 16.
	/// </summary>
	public virtual void setNoseCrash ()
	{
		noseCrash = true;
		aircraftStatus = 16;
		newStatus = true;
	}
	
	/// <summary>
	/// Returns 0.5 times the share of gates not locked; with no unlocked gate, or no gates at all,
	/// it falls back to 0.5.
	/// </summary>
	private float calcServiceTime ()
	{
		float retVal = 0.5f;
		float qtd = 0;
		
		for (int i1 = 0; i1 < gates.gateList.Length; i1++)
		if (!gates.gateList [i1].gateLocked ())
			qtd += 1;
		
		if (qtd > 0)
		if (gates.gateList.Length > 0)
			retVal = (0.5f / gates.gateList.Length) * qtd;
		
		return retVal;
	}
	
	/// <summary>
	/// True while the aircraft is held: landing not cleared on approach, a gate still to choose,
	/// pushback or taxi clearance missing in their statuses, align or takeoff clearance missing in
	/// statuses 10 to 12, any hold at a waypoint, or a crash.
	/// </summary>
	public virtual bool getAlert ()
	{
		bool retVal = false;
		
		if (aircraftStatus == 0 && !canLand)
			retVal = true;
		
		if (canGate && currentGate < 0)
			retVal = true;
		
		if (aircraftStatus == 6 && !canPushback)
			retVal = true;
		
		if (aircraftStatus == 8 && !canTaxi)
			retVal = true;
		
		if (aircraftStatus >= 10 && aircraftStatus <= 12)
		if (!canAlign || !canTakeoff)
			retVal = true;
		
		if (isWaiting)
			retVal = true;
		
		if (aircraftStatus == 16)
			retVal = true;	
		
		return retVal;
	}
	
	/// <summary>
	/// Updates smoke tint and night lighting only when they change. tLight is 0 with lights off, 1
	/// with lights on, 2 when landing lights are on as well. smokeColor becomes the grey level of
	/// every colour key, with entries after the third getting half, so 0.8 gives 0.4. Since
	/// lastLights and lastSmoke start at 0, a first call with lights off and smokeColor 0 changes
	/// nothing.
	/// </summary>
	public virtual void setEnvironment (bool eLights, float smokeColor) {
		
		int tLight = 0;
		
		if (eLights) {
			if (landingLights) {
				tLight = 2;
			} else {
				tLight = 1;
			}
		}
		
		if (smokeColor != lastSmoke) {
			for (int i = 0; i < tSmoke.Count; i++) {
				Color[] tColor = tSmoke [i].colorAnimation;
				for (int j = 0; j < tColor.Length; j++) {
					float tVal = smokeColor;
					if (i > 2)
					tVal = tVal / 2;
					tColor [j].r = tVal;
					tColor [j].g = tVal;
					tColor [j].b = tVal;
				}
				tSmoke [i].colorAnimation = tColor;
			}
			lastSmoke = smokeColor;
		}
		
		if (tLight != lastLights) {
			
			Texture mTexture = null;
			// tLight 0 leaves mTexture null, so the light map is cleared on night-textured
			// materials.
			switch (tLight) {
			case 1:
				mTexture = lightMap;
				break;
			case 2:
				mTexture = landingMap;
				break;
			}

			Renderer rMesh = (Renderer)mainObject.GetComponent ("Renderer");
			if (rMesh != null) {
				for (int i = 0; i < livery.Textures.Length; i++) {
					// Only textures flagged nightTexture receive the light map, found by the same
					// path rule as in create.
					if (livery.Textures [i].nightTexture) {
						if (livery.Textures [i].@object.Length == 0) {
							rMesh.materials [livery.Textures [i].materialIndex].SetTexture ("_LightMap", mTexture);
						} else {
							GameObject tObj = getObjectIn (mainObject, livery.Textures [i].@object);
							Renderer rObj = (Renderer)tObj.GetComponent ("Renderer");
							rObj.materials [livery.Textures [i].materialIndex].SetTexture ("_LightMap", mTexture);
						}
					}
				}
			}

			// The Illumination objects show only while environment lights are on.
			landingShadow.SetActive (eLights);
			taxiShadow.SetActive (eLights);
			
			lastLights = tLight;
		}
	}

	/// <summary>
	/// Walks a child path split by ';' from mainObj, one FindChild per segment: "A;B;C" finds A
	/// under mainObj, B under A, then C. Every segment must exist, since each FindChild result is
	/// used without a check.
	/// </summary>
	private GameObject getObjectIn (GameObject mainObj, string objName) {

		GameObject retVal = null;
		
		string mObj = objName;
		string mMainObj = string.Empty;
		int tIndex = mObj.IndexOf (";");
		while (tIndex >= 0) {
			mMainObj = mObj.Substring (0, tIndex);
			mObj = mObj.Substring (tIndex + 1);
			if (retVal == null) {
				retVal = mainObj.transform.FindChild (mMainObj).gameObject;
			} else {
				retVal = retVal.transform.FindChild (mMainObj).gameObject;
			}
			tIndex = mObj.IndexOf (";");
		}
		if (retVal == null) {
			retVal = mainObj.transform.FindChild (mObj).gameObject;
		} else {
			retVal = retVal.transform.FindChild (mObj).gameObject;
		}
		return retVal;
	}
	#endregion
	public virtual void Main ()
	{
	} //Main
} //Class
