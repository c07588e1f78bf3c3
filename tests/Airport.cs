// Helpers for the airport's tests: the airport started from the menu, its flights, waiting for a state.
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public static class Field
{
	public static AirportControl Start(int level = 1, int landed = 0)
	{
		Play.Start();
		MainVars.AirportData[0].CurrentLevel = level;
		MainVars.AirportData[0].LevelAircrafts = landed;
		MainVars.AirportData[0].Clear();
		Play.Tap("ButtonPlay");
		Host.Wait(3);
		// Fails if the play button did not open Airport00 within 3 s.
		Assert.Equal("Airport00", Engine.sceneName);
		Host.Wait(2);
		return Play.Find<AirportControl>();
	}

	public static AircraftControl[] Flights()
	{
		return Engine.sceneObjects.Select(o => o.GetComponent<AircraftControl>()).Where(a => a != null && a.listShow).ToArray();
	}

	/// <summary>Runs frames until the condition holds, at most that many seconds of game time.</summary>
	public static void Until(Func<bool> condition, float seconds)
	{
		// The condition is checked again after the loop, so a timeout fails with the message; then
		// 0.2 s more of game time runs.
		for (float end = Time.time + seconds; !condition() && Time.time < end;) Engine.Frame();
		Assert.True(condition(), "not reached in " + seconds + " s");
		Host.Wait(0.2f);
	}

	/// <summary>The parked flight with the shortest service.</summary>
	public static AircraftControl Parked() { return Flights().Where(f => f.aircraftStatus >= 5).OrderBy(f => f.serviceMaxTime).First(); }

	public static AircraftControl Arrival()
	{
		Until(() => Flights().Any(a => a.aircraftStatus == 0 && a.onFlight), 120);
		return Flights().First(a => a.aircraftStatus == 0);
	}

	/// <summary>The next arrival cleared to land and, once it holds short of the crossing, on across the runway.</summary>
	public static AircraftControl Cross()
	{
		AircraftControl a = Arrival();
		Command(a, "Land");
		// Landing, exit and taxi to the crossing run in quarter-second steps, for up to 300 s of
		// game time.
		Fast(() => Until(() => a.aircraftStatus == 3 && a.isWaiting, 300));
		Command(a, "Hold");
		return a;
	}

	/// <summary>The next arrival cleared to land, across the runway and on to wait for a gate.</summary>
	public static AircraftControl ToGateWait()
	{
		AircraftControl a = Cross();
		Fast(() => Until(() => a.aircraftStatus == 4, 300));
		return a;
	}

	/// <summary>Picks the flight (the aircraft where the tower shows it, or else its row in the list) and gives a command from the bar.</summary>
	public static void Command(AircraftControl a, string command)
	{
		Play.Tap(a.flightCode);
		Play.Tap(command);
	}

	/// <summary>The last state MenuCam gave a command button: Disable, On or Blink (none before it was enabled).</summary>
	public static string Button(string command)
	{
		Animator anim = Engine.sceneObjects.First(o => o.name == command && o.activeInHierarchy).GetComponent<Animator>();
		// A button with no trigger yet reads as Disable.
		return anim.triggers.LastOrDefault() ?? "Disable";
	}

	/// <summary>A flight ready at its gate, pushed back and taxied to the runway's holding point.</summary>
	public static AircraftControl ToRunway(AircraftControl a)
	{
		// Each leg waits for its status before the next command: 6 before pushback, 8 before taxi,
		// 10 at the holding point.
		Until(() => a.aircraftStatus == 6, 60);
		Command(a, "Pushback");
		Until(() => a.aircraftStatus == 8, 200);
		Command(a, "Taxi");
		Until(() => a.aircraftStatus == 10, 300);
		return a;
	}

	/// <summary>The parked flight first ready, taken to the runway and cleared for take-off.</summary>
	public static AircraftControl Depart()
	{
		AircraftControl a = ToRunway(Parked());
		Command(a, "Takeoff");
		return a;
	}

	/// <summary>Runs game time in bigger steps.</summary>
	public static void Fast(Action run)
	{
		// The step goes back to 1/24 s even when run throws, so a failed wait does not leave later
		// tests on big steps.
		Time.fixedStep = 0.25f;
		try { run(); }
		finally { Time.fixedStep = 1f / 24; }
	}

	/// <summary>The flight flag shown on that flight's row of the list.</summary>
	public static string Flag(string code)
	{
		// Throws when no row shows that code.
		GameObject row = Engine.sceneObjects.First(o => o.name == "FlightRow(Clone)" && o.transform.FindChild("Flight").GetComponent<TextMesh>().text == code);
		return row.transform.FindChild("FlightFlag").FindChild("Text").GetComponent<TextMesh>().text;
	}

	public static string Subtitle() { return Play.Find<VoiceControl>().labelBoxes[0].text; }
}
