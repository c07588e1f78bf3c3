/*
 * Drives the airport game end to end through Field's helpers: each test starts a level from the
 * menu, taps named objects, runs game time and then checks flight states, shown texts, animator
 * triggers and AirportData[0]. Flights are tracked by the aircraftStatus numbers the waits name,
 * such as 0 in the air, 4 waiting for a gate, 5 parked, 6 ready, 8 pushed back, 10 at the holding
 * point and 12 lined up. Field.Until bounds every wait in game time and fails with "not reached",
 * and Field.Fast coarsens the step only for long stretches.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class AirportTests
{
	[Fact]
	public void LevelStartParksAircraftListsFlightsAndSendsArrivals()
	{
		AirportControl ac = Field.Start();
		AircraftControl[] parked = Field.Flights();
		Assert.Equal(3, parked.Length);
		Assert.All(parked, a => { Assert.Equal(5, a.aircraftStatus); Assert.True(a.serviceMaxTime > 0); });
		// Positions are rounded and sorted, so the order in which Field.Flights lists the three
		// parked aircraft does not matter.
		Assert.Equal(new[] { -120f, -60f, 0f }, parked.Select(a => (float)Math.Round(a.transform.position.x)).OrderBy(x => x));
		Assert.All(parked, a => Assert.True(Play.Shows(a.flightCode)));
		AircraftControl arrival = Field.Arrival();
		Field.Until(() => Field.Subtitle() == arrival.flightCode + " IS ON FINAL", 10);
		Assert.True(Play.Shows("APPROACH"));
	}

	[Fact]
	public void CommandsFollowTheFlightsStateAndGetRadioReplies()
	{
		AirportControl ac = Field.Start();
		AircraftControl departing = Field.ToRunway(Field.Parked());
		Play.Tap("KeyBack");
		// KeyBack returns to the tower view first. The flight's label must then lie left of the
		// main camera's viewport edge in pixels: a rect width of 0.75 on a 1000-pixel screen puts
		// that edge at 750.
		Assert.True(Host.Find(departing.flightCode).Value.x < ac.mainCamera.rect.width * Screen.width, "the tower shows the aircraft at the holding point");
		Play.Tap(departing.flightCode);
		Play.Tap("LineUp");
		Field.Until(() => Field.Subtitle().StartsWith(departing.flightCode), 10);
		Field.Until(() => departing.aircraftStatus == 12, 60);
		AircraftControl arrival = Field.Arrival();
		Host.Wait(8);
		Play.Tap(arrival.flightCode);
		Host.Wait(0.2f);
		// Field.Button reads the last trigger, and "Disable" when there is none, so only Land
		// blinks for a flight still in the air.
		Assert.Equal("Blink", Field.Button("Land"));
		Assert.All(new[] { "Gate", "Pushback", "Taxi", "LineUp", "Takeoff", "Hold" }, b => Assert.Equal("Disable", Field.Button(b)));
		Play.Tap("Land");
		Assert.True(arrival.canLand);
		Field.Until(() => Field.Subtitle() == arrival.flightCode + " ROGER", 10);
		Host.Wait(0.2f);
		Assert.True(Play.Shows("LANDING"));
		Assert.Equal("Disable", Field.Button("Land"));
		// With pilot subtitles off, the Hold reply leaves the subtitle empty even after 10
		// seconds.
		MainVars.pilotSubtitles = false;
		Play.Tap("KeyCamera");
		Play.Tap(arrival.flightCode);
		Play.Tap("Hold");
		Host.Wait(10);
		Assert.Equal(string.Empty, Field.Subtitle());
	}
}

public class FlightLifeTests
{
	[Fact]
	public void FlightLandsIsServicedAndDeparts()
	{
		Field.Start();
		AircraftControl parked = Field.Parked();
		// The gate is read before its flight leaves. Gate buttons count from 1, so gate index 0 is
		// tapped as "GateA1".
		int gate = parked.currentGate;
		AircraftControl a = Field.Arrival();
		Field.Command(a, "Land");
		Field.Until(() => a.aircraftStatus == 2, 120);
		Assert.True(Play.Shows("TAXI"));
		Field.Until(() => a.aircraftStatus == 3 && a.isWaiting, 120);
		Assert.True(Play.Shows("CROSS"));
		Field.Command(a, "Hold");
		Field.Until(() => a.aircraftStatus == 4, 120);
		Assert.True(Play.Shows("WAITING GATE"));
		// The parked flight is taken to the runway before the arrival asks for a gate, so that its
		// gate is free to offer.
		Field.ToRunway(parked);
		Field.Command(a, "Gate");
		Host.Wait(1);
		Assert.True(Play.Shows("GATE TO " + a.flightCode));
		Play.Tap("GateA" + (gate + 1));
		Host.Wait(1);
		Assert.Equal(gate, a.currentGate);
		Field.Command(parked, "Takeoff");
		Field.Until(() => a.aircraftStatus == 5, 200);
		Assert.True(Play.Shows("GATE A" + (gate + 1)));
		Host.Wait(40);
		Assert.Contains("Open", a.transform.FindChild("DoorControl").GetComponent<DoorControl>().serviceDoor.triggers);
		Assert.Contains(Engine.sceneObjects, o => o.name == "Wagon(Clone)");
		Assert.Contains(Engine.sceneObjects, o => o.GetComponent<PeopleControl>() != null);
		// Only gates 0 and 1 are expected to get the aircraft's Extend trigger. For any higher
		// gate, the test expects it to be absent.
		Assert.Equal(gate < 2, Play.Find<AirportControl>().gates.gateList[gate].GetComponent<Animator>().triggers.Contains(a.AircraftName + "Extend"));
		// Service can run for hundreds of seconds, so it runs in 0.25 s steps with an 800 s bound.
		Field.Fast(() => Field.Until(() => a.aircraftStatus == 6, 800));
		Field.ToRunway(a);
		Field.Command(a, "LineUp");
		Field.Until(() => a.aircraftStatus == 12, 60);
		Field.Command(a, "Takeoff");
		Field.Until(() => a.aircraftStatus == 14, 60);
		// The count is 2: the first departure cleared earlier and this one.
		Assert.Equal(2, MainVars.AirportData[0].TotalAircrafts);
		// The trigger lists must match in full and in order, so any extra or reordered trigger
		// fails.
		Assert.Equal(new[] { "Full", "Retract", "TakeOff", "Retract" }, a.transform.FindChild("Flaps").GetComponent<Animator>().triggers);
		Assert.Equal(new[] { "On", "Reverse", "Shutdown", "Start" }, a.engines.GetComponent<Animator>().triggers);
		Field.Until(() => a == null, 200);
		Assert.False(Play.Shows(a.flightCode));
	}
}

public class ScoreTests
{
	[Fact]
	public void DepartureCountsALandingAndRaisesTheLevelWithCoins()
	{
		// Level 1 with two landings already counted, so this one departure is expected to reach
		// level 2.
		Field.Start(1, 2);
		AircraftControl a = Field.Depart();
		Field.Until(() => a.aircraftStatus == 14, 120);
		Assert.Equal(2, MainVars.AirportData[0].CurrentLevel);
		// Cash is expected to be 300 plus the flight's cycleValue; a cycleValue of 150 would give
		// 450.
		Assert.Equal(300 + a.cycleValue, MainVars.getCash());
		Host.Wait(0.5f);
		Assert.True(Play.Shows("LEVEL UP!"));
		Assert.Equal("2", Play.Find<TitleBar>().levelText.textMesh[0].text);
		// The missed count restarts at "0/5" on the new level.
		Assert.Equal("0/5", Play.Find<TitleBar>().missedText.textMesh[0].text);
	}

	[Fact]
	public void LateFlightIsDelayedAndMissedApproachesFailTheLevel()
	{
		// At level 20 no command is given, so the parked flight turns delayed and a single missed
		// approach already fails the level.
		Field.Start(20);
		AircraftControl a = Field.Parked();
		Field.Fast(() => Field.Until(() => a.isDelayed, 200));
		Host.Wait(0.5f);
		Assert.True(Play.Shows("DELAYED"));
		Field.Fast(() => Field.Until(() => MainVars.AirportData[0].LevelFail, 600));
		Assert.Equal(1, MainVars.AirportData[0].CurrentMissed);
		Host.Wait(0.5f);
		Assert.True(Play.Shows("TOO MANY MISSED APPROACHES"));
		Host.Wait(7);
		Assert.True(Play.Shows("TRY AGAIN?"));
	}
}

public class GateTests
{
	[Fact]
	public void MoreGatesAreAskedForAndBoughtGatesAreUsed()
	{
		AirportControl ac = Field.Start(5);
		Host.Wait(2);
		Assert.True(Play.Shows("MORE GATES NEEDED:") && Play.Shows("5"));
		Play.Tap("Pad3");
		Host.Wait(1);
		Assert.True(Play.Shows("PURCHASE GATE A4") && Play.Shows("$2400"));
		Play.Tap("btnYes");
		Host.Wait(1);
		Assert.True(Play.Shows("YOU NEED $2400"));
		Play.Tap("Close");
		Host.Wait(1);
		// Cash is topped up to cover both pads. With Pad3 at $2400 and Pad4 at the gate_1_5 price,
		// the expected balance afterwards is 100.
		MainVars.giveItem("currency_coins", 2500 + (int)MainVars.getPrice("gate_1_5"));
		foreach (string pad in new[] { "Pad3", "Pad4" })
		{
			Play.Tap(pad);
			Host.Wait(1);
			Play.Tap("btnYes");
			Host.Wait(2);
			// A bought pad is removed from the scene.
			Assert.Null(Host.Find(pad));
		}
		// Buying Pad4 unlocks gate index 4.
		Assert.False(ac.gates.gateList[4].gateLocked());
		Assert.Equal(100, MainVars.getCash());
		Assert.False(Play.Shows("MORE GATES NEEDED:"));
		// Leaving and replaying checks that the purchase persists: the demand stays gone and a
		// flight parks at gate 4.
		Play.Tap("Pause");
		Host.Wait(1);
		Play.Tap("btnExit");
		Host.Wait(5);
		Play.Tap("ButtonPlay");
		Host.Wait(6);
		Assert.False(Play.Shows("MORE GATES NEEDED:"));
		Assert.Contains(Field.Flights(), f => f.currentGate == 4);
	}
}

public class CameraTests
{
	[Fact]
	public void ControlKeysSwitchCamerasZoomSpeedAndFollow()
	{
		AirportControl ac = Field.Start();
		string Label() { return ac.camLabel.textMesh[0].text; }
		Play.Tap("KeySpeed");
		// Speed runs at 3x until the voice starts talking, which returns it to 1.
		Assert.Equal(3, Time.timeScale);
		Field.Until(() => Play.Find<VoiceControl>().isTalking, 30);
		Assert.Equal(1, Time.timeScale);
		AircraftControl a = Field.Flights().First(f => f.aircraftStatus == 5);
		Play.Tap(a.flightCode);
		Play.Tap("KeyCamera");
		Assert.Equal("RUNWAY 09", Label());
		Assert.Equal(new Vector3(-750, 25, 120), ac.mainCamera.transform.position);
		Play.Tap("KeyZoom");
		Host.Wait(0.2f);
		Assert.True(ac.binocularMask.activeSelf);
		// KeyZoom toggles between a 10° binocular view and 50°.
		Assert.Equal(10, ac.mainCamera.fieldOfView);
		Play.Tap("KeyZoom");
		Host.Wait(0.2f);
		Assert.Equal(50, ac.mainCamera.fieldOfView);
		Play.Tap("KeyFollow");
		Host.Wait(0.2f);
		Assert.Equal(a.flightCode, Label());
		// Follow hands the flight's mainObject to SmoothFollow. KeyBack restores the tower label
		// and clears the target.
		Assert.Equal(a.mainObject.transform, ac.mainCamera.GetComponent<SmoothFollow>().target);
		Host.Wait(1);
		Play.Tap("KeyBack");
		Assert.Equal("TOWER", Label());
		Assert.Null(ac.mainCamera.GetComponent<SmoothFollow>().target);
	}

	[Fact]
	public void DraggingTurnsTheCameraWithinItsLimits()
	{
		AirportControl ac = Field.Start();
		Vector3 before = ac.mainCamera.transform.localEulerAngles;
		// Dragging over the TitleBar turns the camera's yaw and leaves SmoothLookAt without a
		// target.
		Host.Drag("TitleBar", 200, 0);
		Vector3 turned = ac.mainCamera.transform.localEulerAngles;
		Assert.NotEqual(before.y, turned.y);
		Assert.Null(ac.mainCamera.GetComponent<SmoothLookAt>().target);
		Host.Drag("TitleBar", 0, -2000);
		// Euler angles wrap into 0–360, so a pitch clamped at -15° reads 345. The 1 is the number
		// of decimal places compared.
		Assert.Equal(345, ac.mainCamera.transform.localEulerAngles.x, 1);
		Host.Drag("TitleBar", 0, 2000);
		Assert.Equal(70, ac.mainCamera.transform.localEulerAngles.x, 1);
	}
}

public class SafetyTests
{
	[Fact]
	public void FollowerStopsBehindAFlightWaitingForAGate()
	{
		Field.Start();
		// The first flight waits for a gate, and the second crosses the runway behind it.
		AircraftControl first = Field.ToGateWait(), second = Field.Cross();
		// After 60 s to close up, 20 more seconds must not move the follower. It must stop 36 to
		// 60 units behind on z without a crash.
		Field.Fast(() => Host.Wait(60));
		Vector3 at = second.transform.position;
		Field.Fast(() => Host.Wait(20));
		Assert.Equal(at, second.transform.position);
		Assert.InRange(first.transform.position.z - at.z, 36, 60);
		Assert.False(first.crashed || second.crashed);
	}

	[Fact]
	public void RunwayIncursionAndNoseToNoseCrashAndTryAgainReloadsOrLeaves()
	{
		Field.Start();
		// Runs two crashes in turn. btnYes reloads Airport00, so the second pass plays in the
		// reloaded scene, and btnNo ends it at main_menu.
		foreach (string answer in new[] { "btnYes", "btnNo" })
		{
			AircraftControl arrival, other;
			if (answer == "btnYes")
			{
				// Incursion: a take-off is cleared while the arrival is held across the runway.
				other = Field.ToRunway(Field.Parked());
				arrival = Field.Cross();
				Field.Command(other, "Takeoff");
			}
			else
			{
				// Nose to nose: the arrival is sent to GateA3, which is gate index 2, the gate the
				// taxiing flight is leaving.
				other = Field.Flights().First(f => f.currentGate == 2);
				arrival = Field.ToGateWait();
				Field.Fast(() => Field.Until(() => other.aircraftStatus == 6, 900));
				Field.Command(other, "Pushback");
				Field.Fast(() => Field.Until(() => other.aircraftStatus == 8, 300));
				Field.Command(other, "Taxi");
				Field.Command(arrival, "Gate");
				Host.Wait(1);
				Play.Tap("GateA3");
			}
			// Both flights of a crash are expected to reach status 16.
			Field.Until(() => arrival.aircraftStatus == 16, 120);
			Assert.Equal(16, other.aircraftStatus);
			Host.Wait(0.5f);
			Assert.True(Play.Shows(answer == "btnYes" ? "CRASH!" : "NOSE TO NOSE!"));
			Host.Wait(7);
			Assert.True(Play.Shows("TRY AGAIN?"));
			Play.Tap(answer);
			Host.Wait(6);
			Assert.Equal(answer == "btnYes" ? "Airport00" : "main_menu", Engine.sceneName);
			Host.Wait(1);
		}
	}

	[Fact]
	public void TakeOffClearedWhileALandingRollsOutIsDangerous()
	{
		Field.Start();
		AircraftControl departing = Field.ToRunway(Field.Parked()), arrival = Field.Arrival();
		Field.Command(arrival, "Land");
		// Below 30 units the arrival is on its landing roll when the take-off is cleared.
		Field.Until(() => arrival.transform.position.y < 30, 120);
		Field.Command(departing, "Takeoff");
		Field.Until(() => departing.aircraftStatus == 14, 60);
		Assert.False(arrival.onFlight);
		Host.Wait(0.5f);
		Assert.True(Play.Shows("DANGER! RUNWAY OCCUPIED"));
		// No departure is counted after the danger.
		Assert.Equal(0, MainVars.AirportData[0].TotalAircrafts);
	}
}

public class WeatherTests
{
	[Fact]
	public void NightFallsWithLightsAndAStormLocksDepartures()
	{
		Play.Start();
		// The weather time and level are set before the scene loads. 25 seconds later, night has
		// fallen with lights, darker smoke and dimmer ambient light.
		MainVars.AirportData[0].weatherTime = 150;
		MainVars.AirportData[0].CurrentLevel = 2;
		Play.Tap("ButtonPlay");
		Host.Wait(3);
		AirportControl ac = Play.Find<AirportControl>();
		float daySmoke = ac.weather.smokeColor(), dayLight = RenderSettings.ambientLight.r;
		Assert.False(ac.weather.lightStatus() || ac.weather.nightLights[0].activeSelf);
		Host.Wait(25);
		Assert.True(ac.weather.lightStatus());
		Assert.True(ac.weather.nightLights[0].activeSelf);
		Assert.True(ac.weather.smokeColor() < daySmoke);
		Assert.True(RenderSettings.ambientLight.r < dayLight);
		Assert.Contains(Host.Look(), t => t.StartsWith("SPEED ") && t.EndsWith("KT"));
		Assert.True(Play.Shows("RWY 09") || Play.Shows("RWY 27"));
		// The storm is forced directly rather than waited for.
		ac.towerMonitor2.precipitation(2);
		ac.weather.startRain();
		ac.rainAnimator.SetTrigger("Storm");
		AircraftControl a = Field.Parked();
		Field.Until(() => a.aircraftStatus == 6, 60);
		Field.Command(a, "Pushback");
		Host.Wait(1);
		// During the storm the pushback command is refused.
		Assert.False(a.canPushback);
		Assert.Contains(Engine.sceneObjects, o => o.name == "Storm" && o.activeInHierarchy);
		// After 125 seconds the storm has passed and the monitor shows CLEAR.
		Field.Fast(() => Host.Wait(125));
		Assert.False(ac.rainVars.isRaining || ac.rainVars.isDanger);
		Assert.True(Play.Shows("CLEAR"));
	}
}

public class PauseTests
{
	[Fact]
	public void PauseStopsTheGameUntilContinueAndExitGoesToTheMenu()
	{
		Field.Start();
		AircraftControl a = Field.Arrival();
		Play.Tap("Pause");
		Host.Wait(1);
		Assert.True(Play.Shows("PAUSED") && MainVars.GamePaused && AudioListener.pause);
		// While paused, the windsock's Animator is disabled and the arrival does not move for 3
		// seconds.
		Assert.False(Play.Object("Windsock").GetComponent<Animator>().enabled);
		Vector3 at = a.transform.position;
		Host.Wait(3);
		Assert.Equal(at, a.transform.position);
		Play.Tap("btnContinue");
		Host.Wait(1);
		Assert.False(MainVars.GamePaused);
		Assert.NotEqual(at, a.transform.position);
		Play.Tap("Pause");
		Host.Wait(1);
		Play.Tap("btnExit");
		Host.Wait(5);
		Assert.Equal("main_menu", Engine.sceneName);
	}
}

public class RoadTests
{
	[Fact]
	public void CarsRunAlongTheRoadAndAreRemovedAtItsEnd()
	{
		Field.Start();
		GameObject car = Engine.sceneObjects.First(o => o.name == "Car(Clone)");
		Vector3 at = car.transform.position;
		Host.Wait(2);
		Assert.NotEqual(at, car.transform.position);
		// A car is removed once it reaches the road's end, within 200 seconds.
		Field.Fast(() => Field.Until(() => car == null, 200));
	}
}
