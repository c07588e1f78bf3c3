// The rules the game follows, grouped by the part that holds them.
using System;
using System.IO;
using System.Linq;
using Example;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using static Example.Make;

public class BinaryFileTests
{
	[Fact]
	public void WordsDoubleWordsEndianSignAndEncryptedStringsRoundTrip()
	{
		Application.persistentDataPath = Play.Folder();
		BinaryFile f = new BinaryFile("data");
		// The default order is little-endian (34 12). setEndian(1) writes big-endian (12 34, then
		// 12 34 56 78). setEndian(2) writes little-endian again (78 56 34 12), which gives the
		// twelve bytes checked below.
		f.writeWord(0x1234);
		f.setEndian(1);
		f.writeWord(0x1234);
		f.writeDWord(0x12345678);
		f.setEndian(2);
		f.writeDWord(0x12345678);
		f.writeWord(0xFFFE);
		f.writeEncryptString("b737_3");
		f.writePrefixString("GATE");
		f.writeDWord(0xF0000000);
		f.Close();
		byte[] raw = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "data"));
		Assert.Equal(new byte[] { 0x34, 0x12, 0x12, 0x34, 0x12, 0x34, 0x56, 0x78, 0x78, 0x56, 0x34, 0x12 }, raw.Take(12));
		// The encrypted string never appears as plain UTF-8 in the file.
		Assert.DoesNotContain("b737_3", System.Text.Encoding.UTF8.GetString(raw));
		f = new BinaryFile("data");
		Assert.Equal(0x1234, f.readWord());
		f.setEndian(1);
		Assert.Equal(0x1234, f.readWord());
		Assert.Equal(0x12345678, f.readDWord());
		// Mode 0 reads back the dword written in mode 2, so both use little-endian order.
		f.setEndian(0);
		Assert.Equal(0x12345678, f.readDWord());
		f.setSigned(true);
		// With signing on, the word 0xFFFE reads as -2.
		Assert.Equal(-2, f.readWord());
		Assert.Equal("b737_3", f.readEncryptString());
		Assert.Equal("GATE", f.readPrefixString());
		// Signing is turned off before the last dword so 0xF0000000 comes back unsigned instead of
		// negative.
		f.setSigned(false);
		Assert.Equal(0xF0000000, f.readDWord());
		f.Close();
	}
}

public class MainVarsTests
{
	[Fact]
	public void StorePricesFollowTheAssetsAndPurchasesAreChecked()
	{
		Play.Start(false);
		// gate_1_3 is free, while gate_1_4 costs 2400.
		Assert.Equal(0, MainVars.getPrice("gate_1_3"));
		Assert.Equal(2400, MainVars.getPrice("gate_1_4"));
		Assert.Equal(6400, MainVars.getPrice("gate_20_14"));
		Assert.Equal(2000, MainVars.getPrice("b747_1"));
		Assert.True(MainVars.isOwn("b747_0"));
		Assert.Equal(60000, MainVars.getPrice("airport_4"));
		MainVars.giveItem("currency_coins", 3000);
		Assert.True(MainVars.buyProduct("gate_1_4"));
		// A second purchase of an owned item returns true without charging again: 3000 − 2400 =
		// 600.
		Assert.True(MainVars.buyProduct("gate_1_4"));
		Assert.Equal(600, MainVars.getCash());
		Assert.True(MainVars.isOwn("gate_1_4"));
		Assert.Equal(0, MainVars.getPrice("gate_1_4"));
		// buyCoins returns true, but cash stays at 600.
		Assert.True(MainVars.buyCoins("coins_5k"));
		Assert.Equal(600, MainVars.getCash());
		// airport_1 costs more than the 600 held, so the purchase fails.
		Assert.False(MainVars.buyProduct("airport_1"));
		Assert.True(Application.quitting);
	}
}

public class LevelDataTests
{
	[Fact]
	public void AchievementsAreReportedAsFlightsAddUp()
	{
		Play.Start();
		LevelData d = MainVars.AirportData[0];
		// The level is set to 9 before Clear. Each landing adds progress: one landing is 1 of 4
		// (25%) on the first entry, and two landings complete the second (2 of 2 = 100%). The
		// third entry, with a maximum of 99, is never reported.
		var list = new[] {
			new AchievementData { dataType = 0, maxValue = 4, androidID = GooglePlayServices.achievement_green_valley_20, completed = false },
			new AchievementData { dataType = 2, maxValue = 2, androidID = GooglePlayServices.achievement_copper_medal, completed = false },
			new AchievementData { dataType = 1, maxValue = 99, androidID = GooglePlayServices.achievement_iron_medal, completed = false } };
		d.CurrentLevel = 9;
		d.Clear(list);
		d.AddAircraft(1, true);
		Assert.Equal(25, PlayGamesPlatform.Instance.progress[GooglePlayServices.achievement_green_valley_20]);
		d.AddAircraft(1, true);
		Assert.Equal(100, PlayGamesPlatform.Instance.progress[GooglePlayServices.achievement_copper_medal]);
		Assert.True(list[1].completed);
		Assert.False(list[2].completed);
		Assert.False(PlayGamesPlatform.Instance.progress.ContainsKey(GooglePlayServices.achievement_iron_medal));
	}
}

public class TrafficTests
{
	[Fact]
	public void OnlyTheFollowerBrakesAndOnlyForOneAhead()
	{
		AirportControl ac = Field.Start();
		AircraftControl[] a = Field.Flights();
		// Both aircraft face +z in status 2. The second stands 36 + 10 = 46 units ahead of the
		// first, so only the follower, index 0, detects traffic.
		a[0].aircraftStatus = a[1].aircraftStatus = 2;
		a[0].transform.position = new Vector3(0, 0.2f, 100);
		a[0].transform.eulerAngles = new Vector3(0, 0, 0);
		a[1].transform.position = new Vector3(0, 0.2f, 100 + 36 + 10);
		a[1].transform.eulerAngles = new Vector3(0, 0, 0);
		Assert.True(ac.trafficDetection(0));
		Assert.False(ac.trafficDetection(1));
		Assert.False(a[0].noseCrash);
		// Moved 150 units sideways, the other aircraft no longer counts as ahead.
		a[1].transform.position = new Vector3(150, 0.2f, 100);
		Assert.False(ac.trafficDetection(0));
	}

	[Fact]
	public void ClearedFlightGoesAroundWhileTheRunwayIsTaken()
	{
		Field.Start();
		AircraftControl departing = Field.ToRunway(Field.Parked());
		Field.Command(departing, "LineUp");
		// The departing flight holds on the runway while an arrival is cleared to land.
		Field.Until(() => departing.aircraftStatus == 12 && departing.onRunway, 60);
		AircraftControl arrival = null;
		Field.Fast(() => Field.Until(() => (arrival = Field.Flights().FirstOrDefault(f => f.aircraftStatus == 0 && f.listShow)) != null, 300));
		Field.Command(arrival, "Land");
		Assert.True(arrival.canLand);
		// The arrival is allowed to land but turns to status 1. The departing flight stays on the
		// runway at status 12.
		Field.Until(() => arrival.aircraftStatus == 1, 120);
		Assert.Equal(12, departing.aircraftStatus);
	}

	[Fact]
	public void AbortedTakeOffLeavesTheRunwayForAGate()
	{
		Field.Start(4);
		AircraftControl a = null;
		Field.Fast(() =>
		{
			a = Field.ToRunway(Field.Parked());
			// Above level 3 a take-off may abort once 250 s have passed: from this seed the game's own draw at the ABORT point aborts.
			Host.Wait(270 - Time.timeSinceLevelLoad);
			UnityEngine.Random.InitState(128);
			Field.Command(a, "Takeoff");
			Field.Until(() => Field.Subtitle() == a.flightCode + " ABORTING TAKEOFF", 60);
			Field.Until(() => a.aircraftStatus == 4, 200);
		});
		// After the abort the aircraft may go to a gate, its engines get the "Blow" trigger, and
		// no aircraft is counted for the airport.
		Assert.True(a.canGate);
		Assert.Contains("Blow", a.engines.GetComponent<Animator>().triggers);
		Assert.Equal(0, MainVars.AirportData[0].TotalAircrafts);
	}
}

public class CarTests
{
	[Fact]
	public void CarWaitsDrivesOpensItsDoorsAndEndsItsTrack()
	{
		Play.Start(false);
		GameObject car = Obj("Bus");
		CarControl cc = car.Add<CarControl>();
		Obj("PointCalc", car);
		Animator doors = Anim(Obj("Doors", Obj("MasterObject", car)));
		// Builds four waypoints at x = 0, 20, 40 and 60 on z = 0, the second marked WAIT and the
		// last END.
		CarWaypoint start = Example.Airport.Track(Obj("Road"), "W", 10, new[] { "", "WAIT", "", "END" }, 0, 0, 20, 0, 40, 0, 60, 0);
		cc.carStart(start, 2, 5, "", 0);
		Host.Wait(1.5f);
		// At 1.5 s the bus has not yet left x = 0.
		Assert.Equal(0, car.transform.position.x, 1);
		Host.Wait(3);
		Assert.Contains("Open", doors.triggers);
		Host.Wait(4);
		Assert.Contains("Close", doors.triggers);
		Field.Until(() => cc.killMe, 20);
		// Reaching the END point sets killMe, by which time the bus is past x = 50.
		Assert.True(car.transform.position.x > 50);
	}

	[Fact]
	public void WagonsFollowTheirPivotAtTheirDistance()
	{
		Play.Start(false);
		GameObject tractor = Obj("Tractor");
		GameObject hitch = Obj("TractorJoint1", tractor, 0, 0, -2);
		GameObject wagon = Obj("Wagon");
		CarControl w = wagon.Add<CarControl>();
		Obj("PointCalc", wagon);
		Obj("TractorJoint1", wagon, 0, 0, 1.5f);
		// At a yaw of 90° the wagon's joint offset (0, 0, 1.5) points along +x. So the wagon
		// origin sits 1.5 short of the hitch at (0, 0, -2), which puts it at (-1.5, 0, -2).
		w.wagonStart(90, hitch, 0);
		Assert.Equal(-1.5f, wagon.transform.position.x, 2);
		Assert.Equal(-2, wagon.transform.position.z, 2);
		tractor.transform.position = new Vector3(0, 0, 10);
		// After the tractor moves 10 along z, one recalculation keeps the wagon 1.5 units from the
		// hitch.
		w.wagonRecalc(0.1f, 1);
		Assert.Equal(1.5f, Vector3.Distance(wagon.transform.position, hitch.transform.position), 2);
	}
}
