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
		Assert.Equal(new[] { -200f, -100f, 0f }, parked.Select(a => (float)Math.Round(a.transform.position.x)).OrderBy(x => x));
		Assert.All(parked, a => Assert.True(Play.Shows(a.flightCode)));
		AircraftControl arrival = Field.Arrival();
		Field.Until(() => Field.Subtitle() == arrival.flightCode + " IS ON FINAL", 10);
		Assert.True(Play.Shows("APPROACH"));
	}

	[Fact]
	public void CommandsFollowTheFlightsStateAndGetRadioReplies()
	{
		Field.Start();
		AircraftControl arrival = Field.Arrival();
		Host.Wait(8);
		Play.Tap(arrival.flightCode);
		Host.Wait(0.2f);
		Assert.Equal("Blink", Field.Button("Land"));
		Assert.All(new[] { "Gate", "Pushback", "Taxi", "LineUp", "Takeoff", "Hold" }, b => Assert.Equal("Disable", Field.Button(b)));
		Play.Tap("Land");
		Assert.True(arrival.canLand);
		Field.Until(() => Field.Subtitle() == arrival.flightCode + " ROGER", 10);
		Host.Wait(0.2f);
		Assert.True(Play.Shows("LANDING"));
		Assert.Equal("Disable", Field.Button("Land"));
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
		AircraftControl parked = Field.Flights().OrderBy(a => a.serviceMaxTime).First();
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
		Field.Until(() => parked.aircraftStatus == 6, 60);
		Field.Command(parked, "Pushback");
		Field.Until(() => parked.aircraftStatus == 8, 200);
		Field.Command(parked, "Taxi");
		Field.Until(() => parked.aircraftStatus == 10, 300);
		Field.Command(a, "Gate");
		Host.Wait(1);
		Assert.True(Play.Shows("GATE TO " + a.flightCode));
		Play.Tap("GateA" + (gate + 1));
		Host.Wait(1);
		Assert.Equal(gate, a.currentGate);
		Field.Command(parked, "Takeoff");
		Field.Until(() => a.aircraftStatus == 5, 200);
		Assert.True(Play.Shows("GATE A" + (gate + 1)));
		Time.fixedStep = 0.25f;
		try { Field.Until(() => a.aircraftStatus == 6, 800); }
		finally { Time.fixedStep = 1f / 24; }
		Field.Command(a, "Pushback");
		Field.Until(() => a.aircraftStatus == 8, 200);
		Field.Command(a, "Taxi");
		Field.Until(() => a.aircraftStatus == 10, 300);
		Field.Command(a, "LineUp");
		Field.Until(() => a.aircraftStatus == 12, 60);
		Field.Command(a, "Takeoff");
		Field.Until(() => a.aircraftStatus == 14, 60);
		Assert.Equal(2, MainVars.AirportData[0].TotalAircrafts);
		Field.Until(() => a == null, 200);
		Assert.False(Play.Shows(a.flightCode));
	}
}
