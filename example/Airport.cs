// The scenes Airport00..Airport04 (one builder): AirportControl and every object and field it reads, an aircraft
// prefab per model with the children AircraftControl looks up and its ground staff, gates, and a waypoint layout
// with both runway directions, a missed approach, three exits, a runway crossing, gates, pushback, taxi,
// line-up, take-off with its abort branch, departure and END.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Example.Make;

namespace Example
{
	public static class Airport
	{
		static readonly string[] keys = { "green_valley", "paradise_island", "rocky_mountains", "snowlake", "capeville_city" };
		/// <summary>Far from the airport: the window camera's region, and the command bar's.</summary>
		static readonly Vector3 ui = new Vector3(10000, 10000, 0), bar = new Vector3(20000, 10000, -10);

		/// <summary>
		/// Makes a waypoint under parent with a one-slot Next whose only entry stays null until
		/// Link or a direct assignment fills it, so a waypoint never linked ends the path.
		/// </summary>
		static AirportWaypoint W(GameObject parent, string name, float x, float y, float z, float speed, string function = "")
		{
			AirportWaypoint w = Obj(name, parent, x, y, z).Add<AirportWaypoint>();
			w.Speed = speed;
			w.pointFunction = function;
			w.Next = new AirportWaypoint[1];
			return w;
		}

		/// <summary>
		/// Replaces the whole Next array, so several targets give a waypoint a branch, as with
		/// Missed and Abort.
		/// </summary>
		static void Link(AirportWaypoint w, params AirportWaypoint[] next) { w.Next = next; }

		/// <summary>A chain of car waypoints from (x, z) pairs, ending in END.</summary>
		public static CarWaypoint Track(GameObject parent, string name, float speed, string[] functions, params float[] xz)
		{
			// Walks the pairs in order, chaining each new waypoint into the previous one's
			// Next[0]; an odd trailing value is dropped by the integer division, and an empty xz
			// returns null.
			CarWaypoint first = null, last = null;
			for (int i = 0; i < xz.Length / 2; i++)
			{
				CarWaypoint w = Obj(name + i, parent, xz[2 * i], 0, xz[2 * i + 1]).Add<CarWaypoint>();
				w.Speed = speed;
				// Functions shorter than the track leave the remaining points with an empty
				// function, so { "", "", "END" } marks only the third point.
				w.pointFunction = i < functions.Length ? functions[i] : string.Empty;
				w.Next = new CarWaypoint[1];
				if (last != null) last.Next[0] = w; else first = w;
				last = w;
			}
			return first;
		}

		/// <summary>
		/// The vehicle starts inactive and carries the children its CarControl looks up: PointCalc,
		/// two tow joints 2 units ahead and behind, and MasterObject with optional animated Doors
		/// or Lift.
		/// </summary>
		static GameObject Vehicle(GameObject parent, string name, bool doors, bool lift)
		{
			GameObject v = Obj(name, parent);
			v.SetActive(false);
			v.Add<CarControl>();
			Obj("PointCalc", v);
			Obj("TractorJoint1", v, 0, 0, -2);
			Obj("TractorJoint2", v, 0, 0, 2);
			GameObject master = Obj("MasterObject", v);
			if (doors) Anim(Obj("Doors", master));
			if (lift) Anim(Obj("Lift", master));
			return v;
		}

		/// <summary>
		/// A passenger template: the two case children start hidden and the crowd mesh gets one
		/// material slot.
		/// </summary>
		static GameObject Person(string name)
		{
			GameObject p = Prefab(name);
			PeopleControl pc = p.Add<PeopleControl>();
			pc.altTilt = 0;
			GameObject o = Obj("Object", p);
			Anim(o);
			Obj("Case1", o).SetActive(false);
			Obj("Case2", o).SetActive(false);
			Obj("H_DDS_CrowdRes", o).Add<Renderer>().materials = new[] { new Material() };
			return p;
		}

		/// <summary>
		/// The outbound walk goes from (x, z) to (x - 8, z) to (x - 16, z - 4) and the inbound one
		/// retraces it; for Bus1's (-4, 10) that is (-4, 10), (-12, 10), (-20, 6).
		/// </summary>
		static PaxControl Pax(GameObject parent, PaxData data, int type, float x, float z)
		{
			PaxControl pax = Obj("Pax", parent).Add<PaxControl>();
			pax.paxType = type;
			pax.paxData = data;
			pax.paxDrift = 0.5f;
			pax.paxOutWaypoint = Track(parent, "PaxOut", 1.2f, new string[0], x, z, x - 8, z, x - 16, z - 4);
			pax.paxInWaypoint = Track(parent, "PaxIn", 1.2f, new string[0], x - 16, z - 4, x - 8, z, x, z);
			return pax;
		}

		/// <summary>An aircraft model with the children AircraftControl looks up and its ground staff.</summary>
		static GameObject Aircraft(string model, AirportWaypoint[] start, GateList gates, PaxData paxData, GameObject wagon)
		{
			GameObject a = Prefab(model);
			// Parks the template 1000 units below the ground.
			a.transform.localPosition = new Vector3(0, -1000, 0);
			AircraftControl ac = a.Add<AircraftControl>();
			ac.AircraftName = model;
			ac.canLand = false;
			// Every aircraft gets the same two-entry start array, index 0 for runway 09 and 1 for
			// 27.
			ac.StartPoint = start;
			ac.gates = gates;
			ac.explosionSnd = Snd(a);
			a.Add<Rigidbody>();
			// The collider is 30 wide, 8 high and 36 long, centred 4 up; the gate pads below use
			// the same 30 by 36 footprint.
			Box(a, 30, 8, 36).center = new Vector3(0, 4, 0);
			a.Add<Renderer>().materials = new[] { new Material() };
			Obj("PointCalc", a);
			Obj("Shadows", a);
			Obj("MapPlot", a);
			Obj("TractorJoint1", a, 0, 0, 19);
			Anim(Obj("Spoilers", a));
			Obj("Flaps", a).Add<FlapControl>().gameObject.Add<Animator>();
			Obj("Fire", a).Add<ParticleEmitter>();
			GameObject gear = Obj("GearControl", a);
			Anim(gear);
			// Nose leg 12 ahead on the centre line, main legs 3 to either side; each gets an
			// animated leg with a Gear child and a smoke particle animator.
			foreach (var (leg, x, z) in new[] { ("SteeringLeg", 0f, 12f), ("LeftLeg", -3f, 0f), ("RightLeg", 3f, 0f) })
			{
				GameObject l = Obj(leg, gear, x, 0, z);
				Anim(l);
				Obj("Gear", Obj("Leg", l));
				Obj("Smoke", l).Add<ParticleAnimator>();
			}
			GameObject eng = Obj("EngineControl", a);
			ac.engines = eng.Add<EngineControl>();
			Snd(eng);
			Anim(eng);
			// Engine1 sits at x = -6 and Engine2 at x = 6, each with Smoke/EngineSmoke under it.
			for (int i = 1; i <= 2; i++) Obj("EngineSmoke", Obj("Smoke", Obj("Engine" + i, eng, i == 1 ? -6 : 6, 0, 2))).Add<ParticleAnimator>();
			GameObject sensors = Obj("StopSensors", a);
			// Eight stop sensors ring the airframe: front and rear at ±18 on the centre line,
			// sides at ±15, and four corners.
			foreach (var (s, x, z) in new[] { ("SensorFront", 0f, 18f), ("SensorRear", 0f, -18f), ("SensorLeft", -15f, -3f), ("SensorRight", 15f, -3f),
				("SensorFrontRight", 12f, 5f), ("SensorRearRight", 10f, -15f), ("SensorFrontLeft", -12f, 5f), ("SensorRearLeft", -10f, -15f) })
				Obj(s, sensors, x, 0, z);
			GameObject lights = Obj("Lights", a);
			foreach (string l in new[] { "Landing Lights", "Taxi Lights", "Strobe Lights", "Nav Lights", "Beacon Lights" })
			{
				GameObject o = Obj(l, lights);
				// Only the landing and taxi lights get an Illumination child.
				if (l == "Landing Lights" || l == "Taxi Lights") Obj("Illumination", o);
			}
			DoorControl doors = Obj("DoorControl", a).Add<DoorControl>();
			doors.serviceDoor = Anim(Obj("ServiceDoor", doors.gameObject));
			doors.cargo1Door = Anim(Obj("Cargo1Door", doors.gameObject));
			doors.cargo2Door = Anim(Obj("Cargo2Door", doors.gameObject));
			doors.mainDoor = Anim(Obj("MainDoor", doors.gameObject));

			GameObject tracks = Obj("Tracks", a);
			// Each staff track has five points: the third, at the staff's own stand, is WAIT and
			// the fifth is END.
			string[] wait = { "", "", "WAIT", "", "END" };
			foreach (var (name, x, z) in new[] { ("FuelTruck", 14f, 2f), ("CateringTruck", 8f, 12f), ("Baggage1", -10f, 8f), ("Baggage2", -10f, -8f),
				("Stair", -6f, 12f), ("Bus1", -24f, 8f), ("Bus2", -24f, -2f), ("Supervisor", 20f, -10f) })
			{
				GameObject t = Obj(name, tracks);
				AircraftStaff staff = t.Add<AircraftStaff>();
				// Buses and the stair get animated doors, only the catering truck a lift.
				staff.mainObject = Vehicle(t, "Vehicle", name.StartsWith("Bus") || name == "Stair", name == "CateringTruck");
				// Both baggage tractors get the same wagon object, which is also shared by all
				// four aircraft.
				if (name.StartsWith("Baggage")) staff.baggageObject = wagon;
				// Only Bus1 carries passengers, walking from (-4, 10).
				if (name == "Bus1") staff.paxControl = Pax(t, paxData, 0, -4, 10);
				// The path scales the stand's x by 4, 2, 1, 2, 4 across z = -60, -20, z, z + 20,
				// 80; for FuelTruck at (14, 2) that is (56, -60), (28, -20), (14, 2), (28, 22),
				// (56, 80).
				staff.startWaypoint = new[] { Track(t, "Way", 6, wait, x * 4, -60, x * 2, -20, x, z, x * 2, z + 20, x * 4, 80) };
			}
			GameObject tug = Obj("Tug", tracks);
			AircraftStaff tugStaff = tug.Add<AircraftStaff>();
			tugStaff.mainObject = Vehicle(tug, "Vehicle", false, false);
			// The tug's third point, marked TUG, is at (0, 21), two units past the z of the
			// aircraft's TractorJoint1; it then leaves through (-30, 30) to END at (-60, 60).
			tugStaff.startWaypoint = new[] { Track(tug, "Way", 5, new[] { "", "", "TUG", "", "END" }, -40, 80, -10, 45, 0, 21, -30, 30, -60, 60) };
			return a;
		}

		public static void Build()
		{
			// Read once and reused below for achievement IDs, store names and the long-aircraft
			// gate, so it has to be set before this scene is built.
			int ap = MainVars.CurrentAirport;
			GameObject root = Obj("Airport");
			AirportControl ac = root.Add<AirportControl>();
			// Each camera name has three language entries; the main camera starts at the tower
			// entry and looks at (0, 0, 150).
			ac.camData = new[] {
				new CameraData { camName = new[] { "TOWER", "TORRE", "TORRE" }, camPosition = new Vector3(0, 100, 900) },
				new CameraData { camName = new[] { "RUNWAY 09", "PISTA 09", "PISTA 09" }, camPosition = new Vector3(-750, 25, 120) },
				new CameraData { camName = new[] { "RUNWAY 27", "PISTA 27", "PISTA 27" }, camPosition = new Vector3(750, 25, 120) } };
			Camera main = ac.mainCamera = Cam("MainCamera", root, ac.camData[0].camPosition, new Rect(0, 0.15f, 0.75f, 0.85f), false);
			main.fieldOfView = 50;
			main.farClipPlane = 5000;
			// Layers 9 and 10 hold the flight list rows and the monitor 3 rows (see Row), so the
			// scene cameras never draw them.
			main.cullingMask = ~(1 << 9 | 1 << 10);
			main.transform.LookAt(new Vector3(0, 0, 150));
			main.gameObject.Add<SmoothLookAt>();
			main.gameObject.Add<SmoothFollow>();
			Camera wcam = ac.windowCamera = Cam("WindowCamera", root, ui + new Vector3(0, 0, -10), new Rect(0, 0, 1, 1));
			wcam.cullingMask = ~(1 << 9 | 1 << 10);
			GameObject u = Obj("UI", root, ui.x, ui.y);

			// Three achievements at 20, 40 and 60, their IDs built from the airport key and the
			// target.
			ac.achievementData = new[] { 20, 40, 60 }.Select(n => new AchievementData { dataType = 0, maxValue = n, completed = false,
				androidID = "PLACEHOLDER_achievement_" + keys[ap] + "_" + n }).ToArray();
			ac.gateTable = new[] { new GateTable { Level = 1, Gates = 3 }, new GateTable { Level = 3, Gates = 4 }, new GateTable { Level = 5, Gates = 5 } };
			ac.Liveries = Menus.Fleet(root, ap);
			ac.cashSnd = Snd(root);
			ac.coinsSnd = Snd(root);
			ac.dangerSnd = Snd(root);
			ac.crashSnd = Snd(root);
			ac.fadeControl = Fade(u);
			ac.loadingBar = Loading(u);
			ac.titleBar = Title(u, wcam, 0, 5.3f);
			ac.camLabel = Label(u, "CameraLabel", 0, 4.4f);
			ac.binocularMask = Obj("Binocular", u);
			ac.binocularMask.SetActive(false);

			// Waypoints: runway 09/27 along X from -600 to 600, the gates at z = 260. Taxi speeds stay at 2.5 or less, where the
			// game's traffic detection and brakes work. Arrivals leave the runway before its middle and cross it at x = 0;
			// departures line up just before the middle, so a take-off roll passes the crossing but never meets a landing roll.
			GameObject ways = Obj("Waypoints", root);
			// Arrivals reach GateWait at z = 90 and go on to GateSelect at z = 115, whose five
			// branches are filled in the gate loop.
			AirportWaypoint gateWait = W(ways, "GateWait", 0, 0, 90, 2.5f, "GATEWAIT"), gateSelect = W(ways, "GateSelect", 0, 0, 115, 2.5f, "GATESELECT");
			gateWait.canGate = true;
			Link(gateWait, gateSelect);
			// The crossing runs from CrossHold at z = -40 over the runway at z = 0 to CrossNorth
			// at z = 40; only Cross is marked as on the runway.
			AirportWaypoint north = W(ways, "CrossNorth", 0, 0, 40, 2.5f), cross = W(ways, "Cross", 0, 0, 0, 2.5f), hold = W(ways, "CrossHold", 0, 0, -40, 2.5f, "CROSSWAIT");
			Link(hold, cross); Link(cross, north); Link(north, gateWait);
			cross.onRunway = true;
			hold.canWait = true;
			foreach (AirportWaypoint wp in new[] { hold, cross, north }) wp.canGate = true;
			AirportWaypoint rwySelect = W(ways, "RunwaySelect", 0, 0, 150, 2.5f, "RWYSELECT");
			// Filled in the runway loop: Next[0] leads to the 09 taxi-out and Next[1] to the 27
			// one.
			rwySelect.Next = new AirportWaypoint[2];
			var start = new AirportWaypoint[2];
			for (int r = 0; r < 2; r++)
			{
				// d = 1 for runway 09 and -1 for 27, mirroring every x, so the 09 approach comes
				// in from x = -4500 and the 27 approach from 4500.
				float d = r == 0 ? 1 : -1;
				string n = r == 0 ? "09" : "27";
				AirportWaypoint end = W(ways, "End" + n, d * 6000, 1000, 600, 80, "END");
				start[r] = W(ways, "Approach" + n, -d * 4500, 350, 0, 70);
				// Missed at x = -800 for 09 is the branch: Next[0] is the go-around, Next[1] the
				// touchdown at -550.
				AirportWaypoint final = W(ways, "Final" + n, -d * 1800, 120, 0, 65), missed = W(ways, "Missed" + n, -d * 800, 30, 0, 60, "MISSED"),
					around = W(ways, "GoAround" + n, d * 300, 150, 0, 70), climb = W(ways, "GoAroundClimb" + n, d * 3000, 600, 300, 80),
					touch = W(ways, "Touchdown" + n, -d * 550, 0, 0, 55), exit = W(ways, "Exit" + n, -d * 300, 0, 0, 25, "EXIT");
				final.Pitch = missed.Pitch = 4;
				touch.onRunway = exit.onRunway = true;
				Link(start[r], final); Link(final, missed); Link(missed, around, touch); Link(around, climb); Link(climb, end); Link(touch, exit);
				exit.Next = new AirportWaypoint[3];
				for (int k = 0; k < 3; k++)
				{
					// For 09 the three turn-offs are at x = -240, -200 and -160, all west of the
					// crossing at 0; for 27 they mirror to 240, 200 and 160.
					float x = -d * (240 - 40 * k);
					AirportWaypoint turn = W(ways, "Exit" + n + "_" + k, x, 0, 0, 12), taxiway = W(ways, "ExitTaxiway" + n + "_" + k, x, 0, -40, 2.5f),
						onTaxi = W(ways, "ExitTaxi" + n + "_" + k, x, 0, -80, 2.5f, "ONTAXI");
					turn.onRunway = true;
					onTaxi.canGate = taxiway.canGate = true;
					// Every exit runs south to z = -40, then -80 (ONTAXI), then joins the crossing
					// at CrossHold, so all arrivals cross at x = 0.
					exit.Next[k] = turn; Link(turn, taxiway); Link(taxiway, onTaxi); Link(onTaxi, hold);
				}
				// For 09 the departure taxis from (-60, 110) to hold short at (-60, 40), lines up
				// at (-40, 0), and meets the ABORT branch at x = 60.
				AirportWaypoint taxi = W(ways, "TaxiOut" + n, -d * 60, 0, 110, 2.5f), holdShort = W(ways, "HoldShort" + n, -d * 60, 0, 40, 2.5f, "WTAKEOFF"),
					lineUp = W(ways, "LineUp" + n, -d * 40, 0, 0, 4, "TAKEOFF"), abort = W(ways, "Abort" + n, d * 60, 0, 0, 45, "ABORT"),
					rotate = W(ways, "Rotate" + n, d * 320, 0, 0, 65), air = W(ways, "Airborne" + n, d * 520, 40, 0, 70, "ONAIR"),
					depart = W(ways, "Departure" + n, d * 3000, 500, 0, 80), stop = W(ways, "AbortStop" + n, d * 260, 0, 0, 10),
					vacate = W(ways, "AbortExit" + n, d * 260, 0, 40, 2.5f, "ONTAXI");
				lineUp.onRunway = abort.onRunway = rotate.onRunway = stop.onRunway = true;
				holdShort.canWait = true;
				vacate.canGate = true;
				rwySelect.Next[r] = taxi;
				// Abort's Next[0] continues to rotation at 320 and lift-off at 520, Next[1] stops
				// at 260 and turns north off the runway back to GateWait.
				Link(taxi, holdShort); Link(holdShort, lineUp); Link(lineUp, abort); Link(abort, rotate, stop); Link(rotate, air); Link(air, depart); Link(depart, end);
				Link(stop, vacate); Link(vacate, gateWait);
			}

			// Gates: three free, two to buy; the first two with a jetway; A3 and A5 for medium aircraft, A5 for long ones where they fly.
			PaxData paxData = Obj("PaxData", root).Add<PaxData>();
			paxData.maleObjectRamp = Person("MaleRamp");
			paxData.femaleObjectRamp = Person("FemaleRamp");
			paxData.maleObjectGate = Person("MaleGate");
			paxData.femaleObjectGate = Person("FemaleGate");
			paxData.maleClothes = new Texture[] { Tex("male0"), Tex("male1") };
			paxData.femaleClothes = new Texture[] { Tex("female0"), Tex("female1") };
			ac.gates = Obj("Gates", root).Add<GateList>();
			ac.gates.gateList = new GateControl[5];
			// Five branches, one per gate lead, in gate order.
			gateSelect.Next = new AirportWaypoint[5];
			for (int g = 0; g < 5; g++)
			{
				// Gates stand at x = -120, -60, 0, 60 and 120, with their objects at z = 290.
				float x = -120 + 60 * g;
				GateControl gate = Obj("Gate" + g, root, x, 0, 290).Add<GateControl>();
				Anim(gate.gameObject);
				// Gate index and airport number are shown 1-based: airport 0, gate 2 gives
				// gate_1_3 and the name A3.
				gate.storeName = "gate_" + (ap + 1) + "_" + (g + 1);
				gate.gateName = "A" + (g + 1);
				// Type 2 only for A5 at airport 4; otherwise A3 and A5 are 1 and the rest 0.
				gate.gateType = g == 4 && ap == 4 ? 2 : g == 2 || g == 4 ? 1 : 0;
				gate.haveGate = g < 2;
				// Only gates with haveGate, A1 and A2, get passengers walking from 10 units in
				// front of the gate.
				if (gate.haveGate) gate.paxControl = Pax(gate.gameObject, paxData, 1, 0, -10);
				Box(Obj("Pad" + g, Obj("Pad", gate.gameObject), 0, 2, -30), 30, 4, 36);
				// Lead and GateTaxi share the point (x, 200): one leads in to the stand at z =
				// 260, the other follows the pushback to 215 and heads out by the apron at 170 to
				// RunwaySelect.
				AirportWaypoint lead = W(ways, "GateLead" + g, x, 0, 200, 2), stand = W(ways, "Gate" + g, x, 0, 260, 1, "GATE"),
					push = W(ways, "Pushback" + g, x, 0, 215, 2), taxi = W(ways, "GateTaxi" + g, x, 0, 200, 2, "TAXI"), apron = W(ways, "Apron" + g, x, 0, 170, 2.5f);
				// The two waypoints after the stand are marked inverted.
				push.isInverted = taxi.isInverted = true;
				gate.startPoint = lead;
				gateSelect.Next[g] = lead;
				Link(lead, stand); Link(stand, push); Link(push, taxi); Link(taxi, apron); Link(apron, rwySelect);
				ac.gates.gateList[g] = gate;
			}

			GameObject wagon = Prefab("Wagon");
			wagon.Add<CarControl>();
			Obj("PointCalc", wagon);
			Obj("TractorJoint1", wagon, 0, 0, 1.5f);
			Obj("TractorJoint2", wagon, 0, 0, -1.5f);
			ac.mainMeshes = new GameObject[4];
			string[] models = { "ATR42", "B737", "A330", "B747" };
			// The four models go into mainMeshes by index, each built with the same start array,
			// gate list, passenger data and wagon.
			for (int m = 0; m < 4; m++) ac.mainMeshes[m] = Aircraft(models[m], start, ac.gates, paxData, wagon);

			// Road traffic along the airport's edge, both ways.
			ac.roadControl = Obj("Road", root).Add<RoadControl>();
			GameObject car = Prefab("Car");
			car.Add<CarControl>();
			Obj("PointCalc", car);
			Obj("MasterObject", car);
			ac.roadControl.carObjects = new[] { car };
			// Two one-way lanes 10 apart, each with END at its third point: East at z = -400 from
			// -900 to 900, West at z = -410 back.
			ac.roadControl.trackPoints = new[] {
				Track(ac.roadControl.gameObject, "East", 14, new[] { "", "", "END" }, -900, -400, 0, -400, 900, -400),
				Track(ac.roadControl.gameObject, "West", 14, new[] { "", "", "END" }, 900, -410, 0, -410, -900, -410) };

			// Weather: day and night, rain and its animator, the tower monitors.
			ac.weather = Obj("Day", root).Add<DayControl>();
			ac.weather.nightLights = new[] { Obj("RunwayLights", root), Obj("ApronLights", root) };
			GameObject rain = Obj("Rain", root);
			ac.rainVars = rain.Add<RainVars>();
			ac.rainVars.thisCamera = main.gameObject;
			ac.rainVars.audioRain = Snd(rain);
			ac.rainVars.audioThunder = Snd(Obj("Thunder", rain));
			ac.rainAnimator = Anim(rain);
			RainVars rv = ac.rainVars;
			// Each clip runs 120 seconds; the first event sets isDanger only for Storm, and
			// thunder comes at 5 seconds for Storm and at 200 for the others.
			foreach (string kind in new[] { "Light", "Medium", "Continuous", "Storm", "Snow" })
				ac.rainAnimator.clips[kind] = Clip(120, Ev(0, () => { rv.isRaining = true; rv.isDanger = kind == "Storm"; }), Ev(0, "rainPlay"),
					Ev(kind == "Storm" ? 5 : 200, "thunderPlay"), Ev(120, "rainStop"), Ev(120, () => { rv.isRaining = false; rv.isDanger = false; }));
			ac.towerMonitor2 = Obj("Monitor2", u, 7, -3).Add<Monitor2Engine>();
			ac.towerMonitor2.windArrow = Obj("WindArrow", ac.towerMonitor2.gameObject);
			ac.towerMonitor2.windSpeed = Text(ac.towerMonitor2.gameObject, "WindSpeed", string.Empty, 0, 0.5f);
			ac.towerMonitor2.runway = Text(ac.towerMonitor2.gameObject, "Runway", string.Empty, 0, -0.5f);
			ac.towerMonitor2.runwayText = new[] { "09", "27" };
			// One text per precipitation state at the same spot, with only CLEAR (index 0) active
			// at first.
			ac.towerMonitor2.precipImage = new[] { "CLEAR", "RAIN", "STORM" }.Select((t, i) => { GameObject o = Text(ac.towerMonitor2.gameObject, "Precip" + i, t, 0, -1).gameObject; o.SetActive(i == 0); return o; }).ToArray();
			ac.towerMonitor3 = Obj("Monitor3", root).Add<Monitor3Engine>();
			ac.towerMonitor3.dataField = Row("MonitorRow", 10);

			// The flight list, the command bar, control keys and pause.
			ac.listVars = Obj("FlightList", root).Add<VerticalList3D>();
			ac.listVars.thisCamera = Cam("FlightListCamera", ac.listVars.gameObject, Vector3.zero, new Rect(0.75f, 0.15f, 0.25f, 0.85f));
			ac.listVars.thisCamera.cullingMask = 1 << 9;
			ac.listVars.fieldHeight = 1.5f;
			ac.listVars.dataField = Row("FlightRow", 9);
			ac.menuVars = Obj("MenuCam", root, bar.x, bar.y, bar.z).Add<MenuCam>();
			Camera mcam = ac.menuVars.gameObject.Add<Camera>();
			mcam.rect = new Rect(0, 0, 0.75f, 0.15f);
			mcam.cullingMask = ~(1 << 9 | 1 << 10);
			// Column 0 is the object name and columns 1 to 3 the button text in three languages.
			string[][] commands = { new[] { "Land", "LAND", "POUSAR", "ATERRIZAR" }, new[] { "Gate", "GATE", "PORTÃO", "PARKING" },
				new[] { "Pushback", "PUSHBACK", "PUSHBACK", "PUSHBACK" }, new[] { "Taxi", "TAXI", "TAXI", "TAXI" }, new[] { "LineUp", "LINE UP", "ALINHAR", "ALINEAR" },
				new[] { "Takeoff", "TAKEOFF", "DECOLAR", "DESPEGAR" }, new[] { "Hold", "HOLD", "AGUARDAR", "ESPERAR" } };
			ac.menuVars.buttons = new LngButtons[7];
			ac.menuVars.btnStorm = new GameObject[7];
			// Each command gets three same-named objects, one per language, stored as
			// button[0..2].
			for (int b = 0; b < 7; b++)
			{
				ac.menuVars.buttons[b] = new LngButtons { button = new GameObject[3] };
				for (int l = 0; l < 3; l++)
				{
					GameObject o = Obj(commands[b][0], ac.menuVars.gameObject);
					Anim(o);
					Text(o, "Text", commands[b][l + 1]);
					ac.menuVars.buttons[b].button[l] = o;
				}
				// Only Pushback, LineUp and Takeoff (indices 2, 4, 5) get a STORM label; the other
				// btnStorm entries stay null.
				if (b == 2 || b == 4 || b == 5) ac.menuVars.btnStorm[b] = Text(ac.menuVars.gameObject, "Storm", "STORM").gameObject;
			}
			string[] keyNames = { "KeyCamera", "KeyZoom", "KeySpeed", "KeyFollow", "KeyBack" };
			ac.controlKeys = new GameObject[5];
			ac.controlKeysScript = new ControlButton[5];
			for (int i = 0; i < 5; i++)
			{
				// Keys stack 1.1 apart from y = 4.2 down to -0.2, above the pause button at -1.6.
				GameObject k = Obj(keyNames[i], u, -9.5f, 4.2f - 1.1f * i);
				Box(k, 1.6f, 0.9f);
				ControlButton cb = k.Add<ControlButton>();
				// Substring(3) drops the Key prefix, so KeyCamera shows CAMERA normally and
				// [CAMERA] when selected.
				cb.buttonNormal = Text(k, "Normal", keyNames[i].Substring(3).ToUpper()).gameObject;
				cb.buttonSelect = Text(k, "Select", "[" + keyNames[i].Substring(3).ToUpper() + "]").gameObject;
				cb.buttonSelect.SetActive(false);
				cb.buttonEffect = k;
				Animator anim = Anim(k);
				anim.clips["Enable"] = Clip(0.3f, Ev(0.3f, "enableSelect"));
				anim.clips["Disable"] = Clip(0.3f, Ev(0.3f, "setTransition"));
				ac.controlKeys[i] = k;
				ac.controlKeysScript[i] = cb;
			}
			ac.pauseButton = Button(u, "Pause", -9.5f, -1.6f, "PAUSE", "PAUSA", "PAUSA");

			// Windows and messages.
			ac.gateVars = Window<GateWindow>(u, "GateWindow", 0, 0);
			GameObject w = Contents(ac.gateVars);
			ac.gateVars.thisCamera = wcam;
			ac.gateVars.titleText = Text(w, "Title", string.Empty, 0, 3);
			ac.gateVars.menuIcons = new GameObject[5];
			var gb = new List<GameObject>();
			// Icons and gate buttons share x = -6, -3, 0, 3, 6; each icon has four hidden state
			// children, and every state but Free gets a collider.
			for (int g = 0; g < 5; g++)
			{
				GameObject icon = ac.gateVars.menuIcons[g] = Obj("Icon" + g, w, -6 + 3 * g, 1, -0.5f);
				foreach (string s in new[] { "Locked", "Disabled", "Filled", "Free" })
				{
					GameObject o = Obj(s, icon);
					Text(o, "Text", s.ToUpper());
					if (s != "Free") Box(o, 2.6f, 1.2f);
					o.SetActive(false);
				}
				gb.Add(Button(w, "GateA" + (g + 1), -6 + 3 * g, 1, "A" + (g + 1)).gameObject);
			}
			// Close is appended after the five gate buttons, so it is element 5 of menuButton.
			gb.Add(Button(w, "Close", 0, -3, "CLOSE", "FECHAR", "CERRAR").gameObject);
			ac.gateVars.menuButton = gb.ToArray();
			ac.gateBuy = Window<GateBuyWindow>(u, "GateBuyWindow", 0, 0);
			w = Contents(ac.gateBuy);
			ac.gateBuy.thisCamera = wcam;
			ac.gateBuy.titleText = Text(w, "Title", string.Empty, 0, 3);
			ac.gateBuy.priceLabel = Label(w, "Price", 0, 1);
			ac.gateBuy.menuButton = Menus.YesNo(w);
			ac.wndPurchase = Window<PurchaseWindow>(u, "PurchaseWindow", 0, 0);
			w = Contents(ac.wndPurchase);
			ac.wndPurchase.thisCamera = wcam;
			ac.wndPurchase.neededText = Label(w, "Needed", 0, 3);
			// Element 0 is the coins button, element 1 Close.
			ac.wndPurchase.menuButton = new[] { Button(w, "Coins1k", -3, 0, "1k COINS").gameObject, Button(w, "Close", 3, 0, "CLOSE", "FECHAR", "CERRAR").gameObject };
			ac.wndPause = Window<PauseWindow>(u, "PauseWindow", 0, 0);
			w = Contents(ac.wndPause);
			ac.wndPause.thisCamera = wcam;
			ac.wndPause.fadeControl = ac.fadeControl;
			Text(w, "Title", "PAUSED", 0, 2);
			ac.wndPause.menuButton = new[] { Button(w, "btnContinue", -3, -2, "CONTINUE", "CONTINUAR", "CONTINUAR").gameObject, Button(w, "btnExit", 3, -2, "MENU").gameObject };
			ac.wndTry = Window<TryAgainWindow>(u, "TryAgainWindow", 0, 0);
			w = Contents(ac.wndTry);
			ac.wndTry.thisCamera = wcam;
			ac.wndTry.fadeControl = ac.fadeControl;
			Text(w, "Title", "TRY AGAIN?", 0, 2);
			ac.wndTry.menuButton = Menus.YesNo(w);
			ac.wndNeeded = Obj("MoreGates", u, 0, 3).Add<MoreGatesWindow>();
			ac.wndNeeded.thisCamera = wcam;
			w = Obj("Window", ac.wndNeeded.gameObject);
			Text(w, "Title", "MORE GATES NEEDED:", -2, 0);
			ac.wndNeeded.numberText = Label(w, "Number", 2, 0);
			ac.wndLevel = Obj("LevelPass", u, 0, 2).Add<LevelPass>();
			ac.wndLevel.thisCamera = wcam;
			w = Obj("Window", ac.wndLevel.gameObject);
			// Hidden until the Start clip shows it at 0 s; the clip calls changeShield at 1 s and
			// hides it again at 3 s.
			w.SetActive(false);
			Text(w, "Title", "LEVEL UP!");
			Shields(w, "Shields", 90);
			// The clip captures this copy, so it keeps this window whatever w is later set to.
			GameObject levelWindow = w;
			Anim(ac.wndLevel.gameObject).clips["Start"] = Clip(3, Ev(0, () => levelWindow.SetActive(true)), Ev(1, "changeShield"), Ev(3, () => levelWindow.SetActive(false)));
			ac.msgCrash = Message(u, wcam, "CrashMessage", "CRASH!", "ACIDENTE!", "ACCIDENTE!");
			ac.msgMissed = Message(u, wcam, "MissedMessage", "TOO MANY MISSED APPROACHES", "MUITAS ARREMETIDAS", "DEMASIADAS ARREMETIDAS");
			ac.msgDanger = Message(u, wcam, "DangerMessage", "DANGER! RUNWAY OCCUPIED", "PERIGO! PISTA OCUPADA", "¡PELIGRO! PISTA OCUPADA");
			ac.msgNose = Message(u, wcam, "NoseMessage", "NOSE TO NOSE!", "NARIZ COM NARIZ!", "¡NARIZ CON NARIZ!");

			GameObject radio = Obj("Radio", u, 0, -4.5f);
			ac.wndVoice = radio.Add<VoiceControl>();
			ac.wndVoice.labelBoxes = new[] { Text(radio, "Subtitle", string.Empty) };
			Snd(radio).priority = 128;
			Snd(radio).priority = 129;
			// Builds count clips named name0 to name(count - 1), each 0.4 seconds long, for
			// example number0 to number9.
			PilotVoice Voice(string name, int count) { var v = new PilotVoice { voice = new AudioClip[count] }; for (int i = 0; i < count; i++) v.voice[i] = new AudioClip(name + i, 0.4f); return v; }
			ac.wndVoice.numberClips = new[] { Voice("number", 10) };
			ac.wndVoice.radioClips = new[] { Voice("radio", 15) };
			ac.wndVoice.companyClips = new[] { Voice("company", 3) };

			// Scenery that follows the quality setting and the pause.
			Obj("Trees", root).Add<QualityControl>().minGraphics = 2;
			QualityShadowControl buildings = Obj("Buildings", root).Add<QualityShadowControl>();
			buildings.minGraphics = 1;
			buildings.shadowCorrect = new[] { new ShadowList { shadowName = "Hangar", shadowSize = new Vector3(2, 1, 2) } };
			Obj("Shadow", Obj("Shadow", Obj("MasterObject", Obj("Hangar", buildings.gameObject))));
			ATCControl atc = Obj("TowerStaff", root, 0, 50, 320).Add<ATCControl>();
			atc.mainCamera = main.gameObject;
			atc.wardrobe = new Texture[] { Tex("uniform") };
			Obj("H_DDS_CrowdRes", Obj("Object", atc.gameObject)).Add<Renderer>().materials = new[] { new Material() };
			Obj("Sound", root).Add<PauseAudio>();
			GameObject sock = Obj("Windsock", root);
			Anim(sock);
			sock.Add<PauseAnimation>();
		}

		/// <summary>A row of the flight list or of tower monitor 3.</summary>
		static GameObject Row(string name, int layer)
		{
			// Builds the row's children, then puts it on the given layer: 9 for the flight list
			// camera, 10 for monitor 3.
			GameObject row = Prefab(name);
			Text(row, "Flight", string.Empty, -2, 0.3f);
			Text(row, "Model", string.Empty, 0, 0.3f);
			Obj("Airline", row, 2, 0.3f).Add<SpriteRenderer>();
			Text(Obj("FlightFlag", row, -1, -0.3f), "Text", string.Empty);
			GameObject status = Obj("FlightStatus", row, 1.5f, -0.3f);
			Text(status, "Text", string.Empty);
			Obj("GreenBkg", status);
			Obj("YellowBkg", status);
			Text(row, "Lamps", "(!)", 2.5f, 0).gameObject.SetActive(false);
			Obj("Select", row).SetActive(false);
			// Obj returns levelbar_min, so transform.parent is Timer: the whole timer is hidden,
			// not just its bar.
			Obj("levelbar_min", Obj("Timer", row, 0, -0.6f)).transform.parent.gameObject.SetActive(false);
			Menus.SetLayer(row, layer);
			return row;
		}

		static FadeText Message(GameObject parent, Camera cam, string name, params string[] text)
		{
			GameObject go = Obj(name, parent);
			GameObject w = Obj("Window", go);
			w.SetActive(false);
			GameObject shapes = Obj("Shapes", w);
			// Reads text[0] to text[2], so each call needs at least three strings or it throws.
			for (int i = 0; i < 3; i++) Text(shapes, "Shape" + i, text[i]);
			Animator a = Anim(go);
			// FadeIn shows the window at its start, FadeOut hides it after its 0.5 seconds.
			a.clips["FadeIn"] = Clip(0.5f, Ev(0, () => w.SetActive(true)));
			a.clips["FadeOut"] = Clip(0.5f, Ev(0.5f, () => w.SetActive(false)));
			FadeText f = go.Add<FadeText>();
			f.thisCamera = cam;
			f.PositionX = 0.4f;
			f.PositionY = 0.4f;
			return f;
		}
	}
}
