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
