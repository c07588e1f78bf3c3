/*
 * Moves a vehicle along a chain of CarWaypoint objects by turning each leg into a list of evenly
 * spaced TrackPoint entries with per-point speeds, then advancing a fractional index through that
 * list every frame. Update runs the states in turn: a countdown while waiting (lift, doors,
 * passengers), movement along the track, distance-based hiding, wheel spin and leg steering. It
 * then calls calcWagons, which makes every attached wagon follow its master pivot through
 * wagonRecalc. addPoint drops the finished leg, moves to the next waypoint and acts on its WAIT,
 * TUG or END function. carStart or wagonStart must run first, since startObjects finds the child
 * objects that calcTrack and the angle helpers use.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CarControl : MonoBehaviour
{
	public UnityEngine.GameObject mainCamera = null;
	/// <summary>
	/// Distance limits per graphics quality level, indexed by MainVars.graphicQuality; beyond the
	/// limit the body is hidden and only the nearer light group stays shown.
	/// </summary>
	public float[] visibilityTable;
	/// <summary>
	/// Spacing in world units between generated track points; Update also uses it to turn speed
	/// into index steps.
	/// </summary>
	public float pointDistance = 0.1f;
	/// <summary>
	/// Radius used to size the arc that calcTrack inserts before each turn.
	/// </summary>
	public float curvePrevious = 1;
	/// <summary>
	/// Height added to every interpolated track position before it is applied.
	/// </summary>
	public float altTilt = 0.15f;
	/// <summary>
	/// While true the car does not follow its own track; as a wagon it is placed by wagonRecalc
	/// instead.
	/// </summary>
	public bool isPulled = false;
	/// <summary>
	/// Together with waitCheck and gateNeeded, keeps the car in the WAIT state after its timer runs
	/// out, but only when all three are true.
	/// </summary>
	public bool gateCheck = false;
	/// <summary>
	/// Set by an END waypoint; once true Update does nothing.
	/// </summary>
	public bool killMe = false;
	public bool gateNeeded = false;

	private List<CarControl> wagonList = new List<CarControl>();
	private List<TrackPoint> trackList = new List<TrackPoint>();
	private CarWaypoint currentWaypoint = null;
	private CarWaypoint nextWaypoint = null;
	private UnityEngine.GameObject pointCalc = null;
	/// <summary>
	/// Fractional position in trackList: the integer part picks the segment's start point and the
	/// fraction is the distance along it in units of pointDistance.
	/// </summary>
	private float trackIndex = 0;
	private float trackAng = 0;
	/// <summary>
	/// Last index that produced a placement; carStart sets it to -1 so the first moving frame
	/// always places the car.
	/// </summary>
	private float lastIndex = 0;
	
	private bool isInit = false;
	private bool noAddWaypoint = false;
	private bool isUp = false;
	private bool isOpen = false;
	private bool canPax = false;
	private bool isPax = false;

	private PaxControl paxControl = null;
	private UnityEngine.GameObject masterObject = null;
	private UnityEngine.GameObject frontLightsObject = null;
	private UnityEngine.GameObject rearLightsObject = null;
	private UnityEngine.GameObject leftLegObject = null;
	private UnityEngine.GameObject rightLegObject = null;
	private List<UnityEngine.GameObject>  gearObject = new List<UnityEngine.GameObject>();
	/// <summary>
	/// Number of recent leg angles averaged to smooth steering.
	/// </summary>
	private float maxGearBuffer = 15;
	private List<float> gearLeftBuffer = new List<float>();
	private List<float> gearRightBuffer = new List<float>();
	private UnityEngine.Animator liftBox = null;
	private UnityEngine.Animator doorControl = null;
	private float gyroGear = 0;
	private string AircraftName = "";

	private float timeStart = 0;
	private float timeWait = 0;
	private float carTimer = 0;
	private bool isWaiting = false;
	private bool waitCheck = false;	

	private UnityEngine.GameObject masterPivot;
	private double masterDist = 0;
	private UnityEngine.GameObject attach1 = null;
	private UnityEngine.GameObject attach2 = null;
	private int attachIndex = 0;
	private bool wagonInvert = false;
	private int currentRWY = 0;
	/// <summary>
	/// Waypoint the car stood on when it was hooked up as a wagon, used as its route start after
	/// wagonDisable.
	/// </summary>
	private CarWaypoint tugWaypoint = null;
	
	public void Update()
	{
		if(!killMe)
		{
			// The first frame only marks initialisation, so movement starts on the following
			// frame.
			if(!isInit)
			{
				isInit = true;
			}
			else
			{
				if(!MainVars.GamePaused && currentWaypoint != null)
				{
					if(mainCamera != null && visibilityTable != null && masterObject != null)
					{
						var tCheck = Vector3.Distance(mainCamera.transform.position, masterObject.transform.position);
						if(tCheck > visibilityTable[MainVars.graphicQuality])
						{
							// Lights are separate children of the car, so they can stay visible
							// while masterObject is hidden; only the group nearer the camera is
							// kept on.
							if(frontLightsObject != null && rearLightsObject != null)
							{
								var fDist = Vector3.Distance(mainCamera.transform.position, frontLightsObject.transform.position);
								var rDist = Vector3.Distance(mainCamera.transform.position, rearLightsObject.transform.position);
								
								if(fDist < rDist)
								{
									if(!frontLightsObject.activeSelf)
									{
										frontLightsObject.SetActive(true);
									}
									
									if(rearLightsObject.activeSelf)
									{
										rearLightsObject.SetActive(false);
									}
								}
								else
								{
									if(frontLightsObject.activeSelf)
									{
										frontLightsObject.SetActive(false);
									}
									
									if(!rearLightsObject.activeSelf)
									{
										rearLightsObject.SetActive(true);
									}
								}
							}
							
							if(masterObject.activeSelf) 
							{
								masterObject.SetActive(false);
							}
						}
						else
						{
							// Lights are re-enabled only when the body is shown again, so they are
							// set once rather than every frame.
							if(!masterObject.activeSelf) 
							{
								masterObject.SetActive(true);
								if(frontLightsObject) 
								{
									frontLightsObject.SetActive(true);
								}
								
								if(rearLightsObject) 
								{
									rearLightsObject.SetActive(true);
								}
							}

						}
					}

					if(!isPulled)
					{
						// While waiting, carTimer counts down and drives the stop timeline. With
						// timeWait 60: passengers start below 55 s, stop below 30 s, the lift
						// lowers at 11 s and the doors close at 3 s.
						if(isWaiting)
						{
							carTimer -= Time.deltaTime;
							
							if(liftBox != null)
							{
								if(isUp && carTimer <= 11)
								{
									isUp = false;
									liftBox.SetTrigger(AircraftName + "Down"); 
								}
							}
							
							if(doorControl != null)
							{
								if(isOpen && carTimer <= 3)
								{
									isOpen = false;
									doorControl.SetTrigger("Close"); 
									canPax = false;
								}
							}
							
							if(paxControl != null)
							{
								// canPax is set only when a WAIT waypoint opens the doors and is
								// cleared when they close or when passengers stop, so passengers
								// run at most once per stop.
								if(carTimer < (timeWait - 5) && !isPax && canPax)
								{
									isPax = true;
									paxControl.paxStart(); 
								}
								
								if(carTimer < 30 && isPax)
								{
									isPax = false;
									canPax = false;
									paxControl.paxStop(); 
								}
							}
																					
							if(carTimer <= 0)
							{
								carTimer = 0;
								// Waiting ends unless waitCheck, gateCheck and gateNeeded are all
								// true; in that case the timer stays at 0 and the car holds until
								// one of them changes.
								if((waitCheck && !gateNeeded) || (!waitCheck || !gateCheck))
								{
									isWaiting = false;
									waitCheck = false;
								}
							}
						}
						else
						{
							var cTime = Time.deltaTime;
							
							var nextWayPoint = getNext(currentWaypoint);
								
							// The index advances by speed divided by spacing per second: speed 5
							// with pointDistance 0.1 and a 0.02 s frame adds 1.0, which is 0.1
							// units moved. The speed is taken from the point the car is currently
							// on.
							trackIndex += cTime / pointDistance * trackList[(int)Mathf.Floor(trackIndex)].Speed;
	
							// Each pass drops the finished leg and builds the next one, so a large
							// jump can cross several short legs in one frame.
							while(trackIndex > (trackList.Count-1) && nextWayPoint!= null)
							{
								addPoint();
								nextWayPoint = getNext(currentWaypoint);
							}
							
							// With no further waypoint the car parks on the last point, and
							// noAddWaypoint makes the next addPoint rebuild from the same waypoint
							// instead of advancing.
							if(trackIndex > (trackList.Count-1))
							{
								noAddWaypoint = true;
								trackIndex = (trackList.Count-1);
							}			
					
							
							if(lastIndex != trackIndex && !isPulled)
							{
								lastIndex = trackIndex;
								
								// nextWayPoint is null at the end of the route, so placement stops
								// there.
								if(nextWayPoint != null)
								{
									var tLeftPos = new Vector3();
									var tNewLeftPos = new Vector3();
									var tRightPos = new Vector3();
									var tNewRightPos = new Vector3();
									var flTrackIndex = Mathf.Floor(trackIndex);
									var tPt = Vector3.zero;
									
									// Leg positions are sampled before the car moves, so the
									// change in their flat position this frame can be used to
									// steer the legs.
									if(leftLegObject != null)
									{
										tLeftPos = new Vector3(leftLegObject.transform.position.x, 0, leftLegObject.transform.position.z);
									}
									
									if(rightLegObject != null)
									{
										tRightPos = new Vector3(rightLegObject.transform.position.x, 0, rightLegObject.transform.position.z);
									}
									
									if(flTrackIndex < (trackList.Count-1))
									{
										var tSrcPt = new Vector3();
										var tDstPt = new Vector3();
										tSrcPt = trackList[(int)flTrackIndex].Position;
										tDstPt = trackList[(int)(flTrackIndex+1)].Position;
										
										// Heading of the segment from its start point to its end;
										// DegreesXY then moves along it by the fraction times
										// pointDistance. Example: trackIndex 12.4 places the car
										// 0.04 units past point 12 with the default spacing.
										trackAng = calcAbsoluteAng(new Vector3(tDstPt.x, 0, tDstPt.z), new Vector3(tSrcPt.x, 0, tSrcPt.z));
										tPt = DegreesXY(trackAng, (trackIndex - flTrackIndex)*pointDistance, tSrcPt);								
										
										// On an inverted leg the car still moves forward along the
										// track but faces the opposite way.
										if(nextWayPoint.isInverted)
										{
											trackAng = calcAbsoluteAng(new Vector3(tSrcPt.x, 0, tSrcPt.z), new Vector3(tDstPt.x, 0, tDstPt.z));
										}
										
										// Height is interpolated separately so slopes between
										// points are followed; the check below keeps it from going
										// past the end point's height.
										var fHeight = (tSrcPt.y + (tDstPt.y - tSrcPt.y) * (trackIndex - flTrackIndex));

										if((fHeight < tDstPt.y && tDstPt.y < tSrcPt.y) 
											|| (fHeight > tDstPt.y && tDstPt.y > tSrcPt.y))
										{
											fHeight = tDstPt.y;
										}
										
										tPt.y = fHeight;
									}
									else
									{
										// On the last point there is no following point to
										// interpolate toward.
										tPt = trackList[(int)flTrackIndex].Position;
									}
									
									tPt.y += altTilt;
									transform.position = tPt;
									transform.eulerAngles = new Vector3(0, trackAng, 0);
									
									// Wheels spin at 800 degrees per unit of speed per second,
									// backwards on inverted legs; speed 1 at 0.02 s gives 16
									// degrees per frame, wrapped into 0..360.
									if(nextWayPoint.isInverted)  
									{
										gyroGear -= trackList[(int)Mathf.Floor(trackIndex)].Speed * 800 * cTime;
									}
									else
									{
										gyroGear += trackList[(int)Mathf.Floor(trackIndex)].Speed * 800 * cTime;
									}
									
									if(gyroGear >= 360) gyroGear -= 360;
									if(gyroGear < 0) gyroGear += 360;
									
									if(gearObject.Count > 0)
									{
										for(var k = 0; k < gearObject.Count; k++)
										{
											gearObject[k].transform.localEulerAngles = new Vector3(gyroGear, 0, 0);
										}
									}
									
									if(leftLegObject != null)
									{
										float tAng = 0;
										
										tNewLeftPos = new Vector3(leftLegObject.transform.position.x, 0, leftLegObject.transform.position.z);
										// Legs move with the car, so a change in their flat
										// position gives the direction they travelled; its angle
										// to the car's forward axis, scaled by 1.2, is averaged
										// over recent frames to steer the leg.
										if(!tNewLeftPos.Equals(tLeftPos))
										{
											tAng = 0;
											if(nextWayPoint.isInverted)
											{
												tAng = calcGearAng(tLeftPos, tNewLeftPos) * 1.2f;
											}
											else
											{	
												tAng = calcGearAng(tNewLeftPos, tLeftPos) * 1.2f;
											}
											gearLeftBufferWrite(tAng);
											leftLegObject.transform.localEulerAngles = new Vector3(0, gearLeftBufferRead(), 0);
										}
									}
									
									if(rightLegObject != null)
									{
										float tAng = 0;
										tNewRightPos = new Vector3(rightLegObject.transform.position.x, 0, rightLegObject.transform.position.z);
										if(!tNewRightPos.Equals(tRightPos))
										{
											tAng = 0;
											if(nextWayPoint.isInverted)
											{
												tAng = calcGearAng(tRightPos, tNewRightPos) * 1.2f;
											}
											else
											{
												tAng = calcGearAng(tNewRightPos, tRightPos) * 1.2f;
											}
											gearRightBufferWrite(tAng);
											rightLegObject.transform.localEulerAngles = new Vector3(0, gearRightBufferRead(), 0);
										}
									}

									// Wagons are updated after the car is placed so they follow
									// its new pivot position at the same speed.
									calcWagons(cTime, trackList[(int)Mathf.Floor(trackIndex)].Speed);
								}
							}
						}
					}
				}
			}
		}
	}

	public void carStart(CarWaypoint startPoint)
	{
		// Starts at once with no wait, no aircraft name and runway 0.
		carStart(startPoint, 0, 0, "", 0);
	}
	
	/// <summary>
	/// carTimer begins at startTime with isWaiting set, so the car stands still for startTime
	/// seconds before it first moves.
	/// </summary>
	public void carStart(CarWaypoint startPoint, float startTime, float waitingTime, string acName, int rwy)
	{
		currentRWY = rwy;
		AircraftName = acName;
		timeStart = startTime;
		timeWait = waitingTime;
		carTimer = timeStart;
		
		isWaiting = true;
		
		// Child objects must be found before calcTrack, which uses pointCalc and the tractor
		// joints.
		startObjects();
		
		trackIndex = 0;
		trackList.Clear();
		currentWaypoint = startPoint;
		calcTrack();
		lastIndex = -1;
	}

	/// <summary>
	/// Chooses which tractor joint calcTrack measures to when a leg ends at a TUG waypoint.
	/// </summary>
	public void setWagonPivot(int pivotIndex)
	{
		attachIndex = pivotIndex;
	}

	/// <summary>
	/// Places a wagon behind its master: the distance from the chosen joint to this car's origin is
	/// kept as masterDist, and the car is put that far behind msPivot along the reverse of hdg.
	/// </summary>
	public void wagonStart(double hdg, UnityEngine.GameObject msPivot, int pivotIndex)
	{
		isPulled = true;
		
		startObjects();
		
		UnityEngine.GameObject tPivot = null;
		
		if(pivotIndex==0)
		{
			tPivot = attach1;
		}
		else 
		{
			tPivot = attach2;
		}
		
		masterPivot = msPivot; 

		transform.eulerAngles = new Vector3(0, (float)hdg, 0);
		masterDist = Vector3.Distance(tPivot.transform.position, transform.position);
		transform.position = DegreesXY(hdg+180, masterDist, masterPivot.transform.position);
		attachIndex = pivotIndex;
	}

	/// <summary>
	/// Called by the towing car on each moving frame. The wagon is pulled to stay masterDist from
	/// the master pivot and turned to face it, so it trails like a towed trailer; it spins wheels
	/// and steers legs as Update does, using the tug's speed.
	/// </summary>
	public void wagonRecalc(float cTime, float tSpeed)
	{
		if(isPulled)
		{
			var tLeftPos = new Vector3();
			var tNewLeftPos = new Vector3();
			var tRightPos = new Vector3();
			var tNewRightPos = new Vector3();
			
			var tPt1 = masterPivot.transform.position;
			var tPt2 = transform.position;	
			
			// When the wagon sits exactly on the pivot there is no direction to face, so nothing
			// is moved.
			if(Vector3.Distance(tPt1, tPt2) > 0)
			{
				if(leftLegObject != null) 
				{
					tLeftPos = new Vector3(leftLegObject.transform.position.x, 0, leftLegObject.transform.position.z);
				}
				
				if(rightLegObject != null) 
				{
					tRightPos = new Vector3(rightLegObject.transform.position.x, 0, rightLegObject.transform.position.z);
				}
				
				var tAng = calcAbsoluteAng(tPt1, tPt2);
				transform.position = DegreesXY(tAng+180, masterDist, tPt1);
				
				// A wagon hooked by a joint index above 0 faces away from the pivot and spins its
				// wheels backwards.
				if(wagonInvert)
				{
					gyroGear -= tSpeed * 800 * cTime;
					transform.eulerAngles = new Vector3(0, tAng-180, 0);
					trackAng = (tAng-180);
				}
				else
				{
					gyroGear += tSpeed * 800 * cTime;
					transform.eulerAngles = new Vector3(0, tAng, 0);
					trackAng = tAng;
				}
				
				if(gyroGear >= 360) gyroGear -= 360;
				if(gyroGear < 0) gyroGear += 360;
				
				if(gearObject.Count > 0)
				{
					for(var k = 0; k < gearObject.Count; k++)
					{
						gearObject[k].transform.localEulerAngles = new Vector3(gyroGear, 0, 0);
					}
				}

				if(leftLegObject != null)
				{
					float tLegAng = 0;
					
					tNewLeftPos = new Vector3(leftLegObject.transform.position.x, 0, leftLegObject.transform.position.z);
					if(!tNewLeftPos.Equals(tLeftPos))
					{
						tLegAng = 0;
						if(wagonInvert)
						{
							tLegAng = calcGearAng(tLeftPos, tNewLeftPos) * 1.2f;
						}
						else
						{	
							tLegAng = calcGearAng(tNewLeftPos, tLeftPos) * 1.2f;
						}
						gearLeftBufferWrite(tLegAng);
						leftLegObject.transform.localEulerAngles = new Vector3(0, gearLeftBufferRead(), 0);
					}
				}
				
				if(rightLegObject != null)
				{
					float tLegAng = 0;
					tNewRightPos = new Vector3(rightLegObject.transform.position.x, 0, rightLegObject.transform.position.z);
					if(!tNewRightPos.Equals(tRightPos))
					{
						tLegAng = 0;
						if(wagonInvert)
						{
							tLegAng = calcGearAng(tRightPos, tNewRightPos) * 1.2f;
						}
						else
						{
							tLegAng = calcGearAng(tNewRightPos, tRightPos) * 1.2f;
						}
						gearRightBufferWrite(tLegAng);
						rightLegObject.transform.localEulerAngles = new Vector3(0, gearRightBufferRead(), 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Hooks an already placed car to a pivot without moving it; the current distance becomes the
	/// towing distance, and the current waypoint is stored so the car can resume its route later.
	/// </summary>
	public void wagonEnable(UnityEngine.GameObject msPivot, int pivotIndex)
	{
		isPulled = true;
		
		if(pivotIndex > 0)
		{
			wagonInvert = true;
		}
		else
		{
			wagonInvert = false;
		}
		
		masterPivot = msPivot;
		masterDist = Vector3.Distance(masterPivot.transform.position, transform.position);
		attachIndex = pivotIndex;
		tugWaypoint = currentWaypoint;
	}
	
	/// <summary>
	/// Resumes self-driving from where the wagon was left: the track restarts with one seed point
	/// at the current position with speed 0.1, then calcTrack builds the leg from tugWaypoint
	/// onward.
	/// </summary>
	public void wagonDisable()
	{
		if(isPulled)
		{
			var tPos = transform.position;
			var pt1 = new TrackPoint();
			isPulled = false;
			trackIndex = 0;
			trackList.Clear();
			pt1.Position = tPos;
			pt1.Speed = 0.1f;
			trackList.Add(pt1);
			currentWaypoint = tugWaypoint;
			calcTrack();
			if(liftBox != null) liftBox.SetTrigger("Retract"); 
		}
	}
	
	public void wagonAdd(CarControl wagonData)
	{
		wagonList.Add(wagonData);
	}

	/// <summary>
	/// Every registered wagon receives the same frame time and speed.
	/// </summary>
	private void calcWagons(float cTime, float tSpeed)
	{
		for(var k=0; k < wagonList.Count; k++)
		{
			wagonList[k].wagonRecalc(cTime, tSpeed);
		}
	}

	public void setPaxData(PaxControl pData)
	{
		paxControl = pData;
	}
	
	/// <summary>
	/// Called when trackIndex passes the last point. All points except the last are removed and the
	/// index is shifted by the same amount, so the last point becomes the start of the new leg.
	/// Example: 51 points and index 50.3 leave 1 point and index 0.3.
	/// </summary>
	private void addPoint()
	{
		var nextWayPoint = getNext(currentWaypoint);

		if(nextWayPoint != null)
		{
			trackIndex -= (trackList.Count-1);
			trackList.RemoveRange(0, (trackList.Count-1));
			
			if(!noAddWaypoint)
			{			
				currentWaypoint = nextWayPoint;
			}
			noAddWaypoint = false;
			
			calcTrack();
		
			// The function of the waypoint just reached decides what happens there.
			var pFunc = currentWaypoint.pointFunction;
			switch(pFunc)
			{
				// WAIT holds for timeWait seconds, raises the lift and opens the doors once, and
				// enables passengers.
				case "WAIT":
					waitCheck = true;
					carTimer = timeWait;
					isWaiting = true;
				
					if(liftBox != null)
					{
						if(!isUp)
						{
							isUp = true;
							liftBox.SetTrigger(AircraftName + "Up"); 
						}
					}
					
					if(doorControl != null)
					{
						if(!isOpen)
						{
							isOpen = true;
							doorControl.SetTrigger("Open"); 
							canPax = true;
						}
					}
					break;
				
				case "TUG":
					if(liftBox != null) liftBox.SetTrigger("Extend"); 
					// TUG stops the car's own movement until wagonDisable.
					isPulled = true;
					break;
				
				case "END":
					// END stops all further updates for this car.
					killMe = true;
					break;
				
				default:
					break;
			}
		}
	}
	
	/// <summary>
	/// Appends points for the leg from the current waypoint to the next: a straight run toward the
	/// next waypoint, then an arc turning toward the leg after it, then a speed ramp over the new
	/// points. Nothing is added when there is no next waypoint.
	/// </summary>
	private void calcTrack()
	{
		
		var currentSrc = Vector3.zero;
		var currentDst = Vector3.zero;
		var nextDst = Vector3.zero;
		CarWaypoint nextWayPoint = null;
		CarWaypoint afterWayPoint = null;
		
		// An empty list means a fresh start from the waypoint itself; otherwise the leg continues
		// from the last existing point.
		if(trackList.Count == 0)
		{
			currentSrc = currentWaypoint.transform.position;
		}
		else
		{
			currentSrc = trackList[trackList.Count-1].Position;
		}
		
		nextWayPoint = getNext(currentWaypoint);

		if(nextWayPoint != null)
		{
			currentDst = nextWayPoint.transform.position;
			
			afterWayPoint = getNext(nextWayPoint);
			
			if(afterWayPoint != null)
			{
				nextDst = afterWayPoint.transform.position;
			}
		
			var startAngle = calcStartAng(
								new Vector3(currentDst.x, 0, currentDst.z), 
								new Vector3(currentSrc.x, 0, currentSrc.z)
								).y;			
			// pointCalc is turned to the straight heading so calcVectorAng returns the next leg's
			// turn relative to it.
			pointCalc.transform.eulerAngles = new Vector3(0, startAngle, 0);
			
			float nextAngle = 0;
			
			if(afterWayPoint != null)
			{
				nextAngle = calcVectorAng(nextDst, currentDst);
				// Turns under 2 degrees, and legs where the inverted flag changes, get no arc.
				if(Mathf.Abs(nextAngle)<2 || (afterWayPoint.isInverted != nextWayPoint.isInverted)) 
				{
					nextAngle = 0;
				}
			}

			// Arc length of the turn at radius curvePrevious, divided by 1.6. Example: radius 1
			// and a 90 degree turn give 1.5708 / 1.6 = 0.98.
			var tmpCircum = 2 * Mathf.PI * curvePrevious * Mathf.Abs(nextAngle) / 360f / 1.6f ;
			// Degrees per arc point: the undivided arc length over pointDistance, less one, is the
			// point count. Continuing the example: 90 / (15.708 - 1) is about 6.1 degrees per
			// point.
			var tmpStep = nextAngle / (((tmpCircum * 1.6f) / pointDistance)-1);		
			var denDist = Vector3.Distance(currentSrc, currentDst);
			
			// A leg ending at a TUG waypoint is shortened by the distance from its start to the
			// chosen tractor joint.
			if(nextWayPoint.pointFunction == "TUG")
			{
				UnityEngine.GameObject tObj = null;
				
				if(attachIndex==0)
				{
					tObj = attach1;
				}
				else 
				{
					tObj = attach2;
				}
				
				denDist -= Vector3.Distance(currentSrc, tObj.transform.position);
			}
			
			// Straight points fill the leg minus the arc length; a count of zero or less becomes
			// 0.1, which the loop still rounds up to one point.
			var denCnt = (denDist-tmpCircum)/pointDistance;
			if(denCnt <= 0) denCnt = 0.1f;
			
			var tStart = trackList.Count;
			var tCount = 0;
			
			for(var k=0; k<denCnt; k++)
			{
				currentSrc = DegreesXY(startAngle, pointDistance, currentSrc);
				var pt = new TrackPoint();
				pt.Position = currentSrc;
				pt.Speed = 0;
				trackList.Add(pt);
				tCount++;
			}
			
			// Each arc point turns by tmpStep; the last step uses whatever angle remains, so the
			// total turn equals nextAngle.
			while(nextAngle != 0)
			{
				var tmpMove = tmpStep;
				if(Mathf.Abs(nextAngle) < Mathf.Abs(tmpStep))
				{
					tmpMove = nextAngle;
					nextAngle = 0;
				}
				else
				{
					nextAngle -= tmpMove;
				}

				startAngle += tmpMove;
				currentSrc = DegreesXY(startAngle, pointDistance, currentSrc);
				var pt2 = new TrackPoint();
				pt2.Position = currentSrc;
				pt2.Speed = 0;	
				trackList.Add(pt2);
				tCount++;
			}
			
			if(tCount > 0)
			{
				var ptN = nextWayPoint;
			
				// Speeds ramp evenly from this waypoint's speed to the next one's over the new
				// points, clamped at the target. Example: 4 to 8 over 10 points gives 4.4, 4.8,
				// and so on up to 8.
				var changeValue = (ptN.Speed - currentWaypoint.Speed)/tCount;
				var currentSpeed = currentWaypoint.Speed;
				for(var k = tStart; k < trackList.Count; k++)
				{
					currentSpeed += changeValue;
					if((changeValue < 0 && currentSpeed < ptN.Speed) 
						|| (changeValue > 0 && currentSpeed > ptN.Speed))
					{
						currentSpeed = ptN.Speed;
					}
					
					trackList[k].Speed = currentSpeed;
				}
			}
		}	
	}
	
    /// <summary>
    /// Compass heading of src-dst in degrees, 0 along +Z and 90 along +X, in 0..360; this matches
    /// DegreesXY and Unity yaw. Example: a vector along +X gives 90.
    /// </summary>
    private float calcAbsoluteAng(Vector3 src, Vector3 dst)
    {
    	var tAng = Vector3.Angle(src-dst, Vector3.forward);
    	var tSign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src-dst, Vector3.forward))) * -1;
    	var dAng = tSign * tAng;
    	if(dAng < 0) dAng += 360;
    	return dAng;
    }
    
    /// <summary>
    /// Signed angle of src-dst from this car's forward axis, in -180..180, used to steer the legs.
    /// </summary>
    private float calcGearAng(Vector3 src, Vector3 dst)
    {
    	var tAng = Vector3.Angle(src-dst, transform.forward);
    	var tSign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src-dst, transform.forward))) *-1;
    	var dAng = tSign * tAng;
    	return dAng;
    }
    
	/// <summary>
	/// Like calcGearAng but measured from pointCalc's forward axis, which gives the signed turn
	/// into the next leg.
	/// </summary>
	private float calcVectorAng(Vector3 src, Vector3 dst)
	{	
    	var tAng = Vector3.Angle(src-dst, pointCalc.transform.forward);
    	var tSign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src-dst, pointCalc.transform.forward))) *-1;
    	var dAng = tSign * tAng;
    	return dAng;
    }
    
    /// <summary>
    /// Same heading as calcAbsoluteAng, returned in the Y component of a vector.
    /// </summary>
    private Vector3 calcStartAng(Vector3 src, Vector3 dst)
    {
    	var tAng = Vector3.Angle(src-dst, Vector3.forward);
    	var tSign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src-dst, Vector3.forward))) * -1;
    	var dAng = tSign * tAng;
    	if(dAng < 0) dAng += 360;

    	return new Vector3(0, dAng, 0);
    }

	
    /// <summary>
    /// Moves tPos by Rad along heading Degs in the XZ plane and keeps its height; heading 0 moves
    /// along +Z and 90 along +X.
    /// </summary>
    private Vector3 DegreesXY(double Degs, double Rad, Vector3 tPos)
	{
		return new Vector3(
					(float)(tPos.x + System.Math.Cos((Degs-90)*(System.Math.PI/180)) * Rad), 
					tPos.y, 
					(float)(tPos.z - System.Math.Sin((Degs-90)*(System.Math.PI/180)) * Rad));
    }

	/// <summary>
	/// Keeps the last maxGearBuffer values, dropping the oldest first.
	/// </summary>
	private void gearLeftBufferWrite(float tValue)
	{
		if(gearLeftBuffer.Count >= maxGearBuffer)
		{
			gearLeftBuffer.RemoveAt(0);
		}
		
		gearLeftBuffer.Add(tValue);
	}
	
	/// <summary>
	/// Mean of the buffered angles, 0 when the buffer is empty.
	/// </summary>
	private float gearLeftBufferRead()
	{
		var sumValue = 0.0f;
		
		for(var k = 0; k < gearLeftBuffer.Count; k++)
		{
			sumValue += gearLeftBuffer[k];
		}
		
		if(gearLeftBuffer.Count > 0) sumValue /= gearLeftBuffer.Count;
		return sumValue;
	}
	
	
	/// <summary>
	/// Same buffering as the left leg, kept separately for the right leg.
	/// </summary>
	private void gearRightBufferWrite(float tValue)
	{
		if(gearRightBuffer.Count >= maxGearBuffer)
		{
			gearRightBuffer.RemoveAt(0);
		}
		
		gearRightBuffer.Add(tValue);
	}
	
	private float gearRightBufferRead()
	{
		var sumValue = 0.0f;
		
		for(var k = 0; k < gearRightBuffer.Count; k++)
		{
			sumValue += gearRightBuffer[k];
		}
		
		if(gearRightBuffer.Count > 0) sumValue /= gearRightBuffer.Count;
		return sumValue;
	}
	/// <summary>
	/// Finds child objects by name. Gears, doors and lift are searched under MasterObject, so they
	/// are looked up only when that child exists; lights, PointCalc and tractor joints are direct
	/// children of the car.
	/// </summary>
	private void startObjects()
	{
		UnityEngine.Component mo = transform.FindChild("MasterObject");
		
		if(mo!=null)
		{
			masterObject = mo.gameObject;
			
			UnityEngine.Component fLo = transform.FindChild("FrontLights");
			UnityEngine.Component rLo = transform.FindChild("RearLights");

			if(fLo!=null)
			{
				frontLightsObject = fLo.gameObject;
			}
			
			if(rLo!=null)
			{
				rearLightsObject = rLo.gameObject;
			}
			
			
			getGears();
			getDoors();
			getLift();
		}


		UnityEngine.Component go = transform.FindChild("PointCalc");
		pointCalc = go.gameObject;
		
		getJoints();
	}
	
	private void getJoints()
	{
		UnityEngine.Component at1 = transform.FindChild("TractorJoint1");
		if(at1!=null) attach1 = at1.gameObject;
		
		UnityEngine.Component at2 = transform.FindChild("TractorJoint2");
		if(at2!=null) attach2 = at2.gameObject;
	}
	
	private void getDoors()
	{
		UnityEngine.Component tPax = masterObject.transform.FindChild("Doors");
		
		if(tPax!=null)
		{
			doorControl = tPax.gameObject.transform.GetComponent("Animator") as UnityEngine.Animator;
		}
	}
	
	private void getLift()
	{
		UnityEngine.Component tPax = masterObject.transform.FindChild("Lift");
		
		if(tPax!=null)
		{
			liftBox = tPax.gameObject.transform.GetComponent("Animator") as UnityEngine.Animator;
		}
	}
	
	/// <summary>
	/// Collects every object named Gear below any Leg child in the GearControl hierarchy; all of
	/// them get the same wheel rotation. The two steering legs are found under SteeringLeftLeg and
	/// SteeringRightLeg.
	/// </summary>
	private void getGears()
	{
		UnityEngine.Component[] childs = null;
		UnityEngine.Component tGear = masterObject.transform.FindChild("GearControl");
		
		gearObject.Clear();
		
		if(tGear!=null)
		{
			UnityEngine.Component leftObj = tGear.gameObject.transform.FindChild("SteeringLeftLeg");
			if(leftObj!=null) 
			{	
				UnityEngine.Component leftLeg = leftObj.gameObject.transform.FindChild("Leg");
				if(leftLeg!=null)
				{
					leftLegObject = leftLeg.gameObject;
				}
			}
			
			UnityEngine.Component rightObj = tGear.gameObject.transform.FindChild("SteeringRightLeg");
			if(rightObj!=null) 
			{	
				UnityEngine.Component rightLeg = rightObj.gameObject.transform.FindChild("Leg");
				if(rightLeg!=null)
				{
					rightLegObject = rightLeg.gameObject;
				}
			}
			
			childs = tGear.gameObject.GetComponentsInChildren(typeof(UnityEngine.Transform));
			for(int kTrans = 0; kTrans < childs.Length; kTrans++)
			{
				var tManifestTrans = childs[kTrans].gameObject.transform.FindChild("Leg");
				if(tManifestTrans!=null)
				{	
					UnityEngine.Component[] transChilds = tManifestTrans.gameObject.GetComponentsInChildren(typeof(UnityEngine.Transform));
					
					for(int kChild = 0; kChild < transChilds.Length; kChild++)
					{		
						if(transChilds[kChild].name == "Gear")
						{
							if(transChilds[kChild] != null)
							{
							    gearObject.Add(transChilds[kChild].gameObject);
							}
						}	
					}
				}
			}
		}
	}
	
	/// <summary>
	/// RWYSELECT waypoints branch by the runway index given to carStart; all others follow Next[0].
	/// Callers treat a null result as the end of the route.
	/// </summary>
	private CarWaypoint getNext(CarWaypoint currentPoint)
	{
		CarWaypoint tmpPt = null;
		var tmpFunc = currentPoint.pointFunction;
		switch(tmpFunc)
		{
			case "RWYSELECT":
				tmpPt = currentPoint.Next[currentRWY];
				break;
			
			default:
				tmpPt = currentPoint.Next[0];
				break;
		}

		return tmpPt;	
	}
}
