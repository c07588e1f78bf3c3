/*
 * Drives the whole game through taps and waits, from the intro message through the menu, store,
 * settings, fleet, exit window and Google Play. Each test starts with Play.Start, which resets the
 * static fields of MainVars and the two SDK classes to their first values before starting the
 * host. State that survives a restart can therefore only come from the data folder that is passed
 * back in. Money is read through Coins, and screen text through Play.Shows.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using GooglePlayGames;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// The "0" format rounds cash to a whole number, so checks compare against strings like "600".
	/// </summary>
	static string Coins() { return MainVars.getCash().ToString("0"); }

	[Fact]
	public void StartShowsTheMessageThenTheMenu()
	{
		Play.Start(false);
		Assert.Contains("YOU ARE THE TOWER. TAP TO START", Host.Look());
		Host.Wait(2);
		Play.Tap("YOU ARE THE TOWER. TAP TO START");
		// 1.2 s after the tap the intro scene is still loaded, and the last shown text is a
		// percentage from 1% to 99%.
		Host.Wait(1.2f);
		Assert.Equal("intro_message", Engine.sceneName);
		Assert.Matches("^[1-9][0-9]?%$", Host.Look().Last());
		Host.Wait(3);
		Assert.Equal("main_menu", Engine.sceneName);
		Assert.True(Play.Shows("PLAY"));
	}

	[Fact]
	public void StartInPortugueseAfterTwentySeconds()
	{
		// The finally block puts back English and lngCode 0 so later tests see English text.
		Application.systemLanguage = SystemLanguage.Portuguese;
		try
		{
			Play.Start(false);
			Assert.True(Play.Shows("VOCÊ É A TORRE. TOQUE PARA COMEÇAR"));
			// Without a tap, the intro still holds at 19 s, and the Portuguese menu shows by 23 s.
			Host.Wait(19);
			Assert.Equal("intro_message", Engine.sceneName);
			Host.Wait(4);
			Assert.True(Play.Shows("JOGAR"));
		}
		finally { Application.systemLanguage = SystemLanguage.English; MainVars.lngCode = 0; }
	}

	[Fact]
	public void ProgressIsKeptAfterQuitting()
	{
		string folder = Play.Start();
		Play.Tap("ButtonPlay");
		Host.Wait(5);
		AircraftControl a = Field.Depart();
		Field.Until(() => a.aircraftStatus == 14, 60);
		Play.Tap("Pause");
		Host.Wait(1);
		Play.Tap("btnExit");
		Host.Wait(5);
		Assert.Equal("main_menu", Engine.sceneName);
		// Read after returning to the menu; the restart must bring back exactly this value from
		// the folder.
		float time = MainVars.AirportData[0].weatherTime;
		Play.Tap("ExitKey");
		Host.Wait(1);
		Play.Tap("btnYes");
		Host.Wait(2);
		Assert.True(Application.quitting);
		// Reusing the folder after the static reset means the one landing and the weather time can
		// only come from what was written before quitting.
		Play.Start(true, folder);
		Assert.Equal(1, MainVars.AirportData[0].TotalAircrafts);
		Assert.Equal(time, MainVars.AirportData[0].weatherTime);
		Assert.Equal("1", Play.Find<TitleBar>().landingText.textMesh[0].text);
	}

	[Fact]
	public void OldVersionSaveIsReadAndRemoved()
	{
		string folder = Play.Folder();
		Application.persistentDataPath = folder;
		BinaryFile old = new BinaryFile("1A20B0C8D1EF000");
		old.writeDWord(2); old.writeByte(1); old.writeByte(2);
		old.writeDWord(0); old.writeDWord(0);
		old.writeDWord(2);
		// The two runs of writes start with 2 and 3. The checks below expect the first two
		// airports to load at levels 2 and 3 with 8 and 15 aircraft per level. The third airport
		// keeps level 1, and airport 1 becomes the saved one.
		old.writeWord(2); for (int i = 0; i < 5; i++) old.writeWord(i == 2 ? 4 : 0);
		old.writeWord(3); for (int i = 0; i < 5; i++) old.writeWord(i == 3 ? 5 : 0);
		old.writeByte(200); old.writeWord(0); old.writeWord(1); old.writeWord(0);
		old.Close();
		Play.Start(false, folder);
		Host.Wait(0.2f);
		Assert.Equal(new[] { 2, 3, 1 }, MainVars.AirportData.Take(3).Select(d => d.CurrentLevel));
		Assert.Equal(new[] { 8, 15 }, MainVars.AirportData.Take(2).Select(d => d.LevelAircrafts));
		Assert.Equal(1, MainVars.SavedAirport);
		// Once read, the file under this name is deleted and the data is written back under the
		// second name.
		Assert.False(File.Exists(Path.Combine(folder, "1A20B0C8D1EF000")));
		Assert.True(File.Exists(Path.Combine(folder, "1A20D0C8D1EF000")));
	}

	[Fact]
	public void SelectorsStepThroughTheAirportsAndStopAtTheEnds()
	{
		Play.Start();
		// The first airport shows no left selector. After four steps right, the fifth, index 4,
		// shows no right selector, so stepping stops at both ends.
		Assert.Null(Host.Find("LeftSelector"));
		for (int i = 0; i < 4; i++) Play.Tap("RightSelector");
		Assert.Equal(4, MainVars.CurrentAirport);
		Assert.True(Play.Shows("CAPEVILLE CITY"));
		Assert.False(Play.Shows("GREEN VALLEY"));
		Assert.Null(Host.Find("RightSelector"));
		Play.Tap("LeftSelector");
		Assert.Equal(3, MainVars.CurrentAirport);
		Assert.True(Play.Shows("SNOWLAKE SKI STATION"));
		Assert.True(Play.Shows("$40000"));
	}

	[Fact]
	public void AirportIsBoughtWithEarnedCoinsOnly()
	{
		Play.Start();
		Play.Tap("RightSelector");
		Assert.True(Play.Shows("$10000"));
		// Airport 1 costs $10000 and is not owned, so it has no play button until it is bought.
		Assert.Null(Host.Find("ButtonPlay"));
		Play.Tap("ButtonBuyAirport");
		Host.Wait(1);
		Assert.True(Play.Shows("YOU NEED $10000"));
		Play.Tap("Close");
		Host.Wait(1);
		// 11000 − 10000 leaves the "1000" checked below.
		MainVars.giveItem("currency_coins", 11000);
		Play.Tap("ButtonBuyAirport");
		Host.Wait(0.5f);
		Assert.Equal("1000", Coins());
		Assert.NotNull(Host.Find("ButtonPlay"));
		Assert.True(MainVars.isOwn("airport_1"));
	}

	[Fact]
	public void CoinPackStaysUnpaid()
	{
		Play.Start();
		Play.Tap("ButtonPurchase");
		Host.Wait(1);
		Play.Tap("Coins1k");
		Host.Wait(1);
		// Tapping the pack adds no coins and never shows its name, even after the window is
		// reopened. Closing it leaves the window unlocked.
		Assert.Equal("0", Coins());
		Assert.False(Play.Shows("1k COINS"));
		Play.Tap("ButtonPurchase");
		Host.Wait(1);
		Play.Tap("Close");
		Host.Wait(1);
		Assert.False(MainVars.WindowLocked);
		Assert.False(Play.Shows("1k COINS"));
	}

	[Fact]
	public void RefundIsTakenFromTheCoinsAndTheRestWaits()
	{
		Play.Start();
		MainVars.giveItem("currency_coins", 600);
		// The refund takes back 1000 coins. Only 600 are held, so cash drops to 0 and the missing
		// 400 is stored under "refund".
		StoreEvents.RefundFromMarket("coins_1k");
		Host.Wait(0.5f);
		Assert.Equal("0", Coins());
		Assert.Equal(400, PlayerPrefs.GetFloat("refund"));
		// The next 700 coins first pay the 400 owed: 700 − 400 = 300 remain and the stored refund
		// becomes 0.
		MainVars.giveItem("currency_coins", 700);
		Host.Wait(0.5f);
		Assert.Equal("300", Coins());
		Assert.Equal(0, PlayerPrefs.GetFloat("refund"));
	}

	[Fact]
	public void SettingsFollowTheirRulesAndAreKept()
	{
		string folder = Play.Start();
		Play.Tap("ButtonSetup");
		Host.Wait(1);
		Play.Tap("Low");
		Assert.True(Play.Shows("LOW: ON") && Play.Shows("MED: OFF"));
		// Muting turns voices off but leaves subtitles on. Turning voices back on restores volume
		// 1.
		Play.Tap("Volume");
		Assert.Equal(0, MainVars.masterVolume);
		Assert.False(MainVars.pilotVoices);
		Assert.True(MainVars.pilotSubtitles);
		Play.Tap("Voices");
		Assert.True(MainVars.pilotVoices);
		Assert.Equal(1, MainVars.masterVolume);
		Play.Tap("Subtitles");
		Assert.False(MainVars.pilotSubtitles);
		// Voices and subtitles are never both off: switching voices off while subtitles are off
		// switches subtitles back on.
		Play.Tap("Voices");
		Assert.False(MainVars.pilotVoices);
		Assert.True(MainVars.pilotSubtitles);
		Play.Tap("Close");
		Host.Wait(1);
		// Stops the host without going through the exit window, so the settings must already be
		// written by the time Close is tapped.
		Host.Stop();
		Play.Start(true, folder);
		Assert.Equal(0, MainVars.graphicQuality);
		Assert.False(MainVars.pilotVoices);
		// Low quality is kept as graphicQuality 0. In play it hides trees and buildings, and no
		// car clone shows during the first minute.
		Play.Tap("ButtonPlay");
		Host.Wait(6);
		Assert.False(Play.Object("Trees").activeSelf);
		Assert.False(Play.Object("Buildings").activeSelf);
		Host.Wait(60);
		Assert.DoesNotContain(Engine.sceneObjects, o => o.name == "Car(Clone)");
	}

	[Fact]
	public void ResetReturnsEveryAirportToLevelOneOnlyOnYes()
	{
		Play.Start();
		MainVars.AirportData[2].CurrentLevel = 4;
		MainVars.AirportData[2].TotalAircrafts = 30;
		// "No" must leave level 4 with 30 aircraft. "Yes" must then set level 1 with 0 aircraft.
		foreach (string answer in new[] { "btnNo", "btnYes" })
		{
			Play.Tap("ButtonSetup");
			Host.Wait(1);
			Play.Tap("Reset");
			Host.Wait(2);
			Assert.True(Play.Shows("RESET ALL PROGRESS?"));
			Play.Tap(answer);
			Host.Wait(1);
			Assert.Equal(answer == "btnNo" ? 4 : 1, MainVars.AirportData[2].CurrentLevel);
			Assert.Equal(answer == "btnNo" ? 30 : 0, MainVars.AirportData[2].TotalAircrafts);
		}
		// After the reset the game is not left paused, and the fleet screen still opens with the
		// SUN livery at $400.
		Assert.False(MainVars.GamePaused);
		Play.Tap("ButtonAircrafts");
		Host.Wait(1);
		Play.Tap("SUN");
		Assert.True(Play.Shows("$400"));
	}

	[Fact]
	public void FleetLiveriesAreBoughtChosenAndFlown()
	{
		Play.Start();
		MainVars.giveItem("currency_coins", 1000);
		Play.Tap("ButtonAircrafts");
		Host.Wait(1);
		Assert.True(Play.Shows("ATR42") && Play.Shows("SKYBLUE"));
		Play.Tap("SUN");
		// Of the 1000 coins, the SUN livery takes 400 and leaves "600". The SUN livery on the next
		// aircraft then takes the remaining 600.
		Assert.True(Play.Shows("$400"));
		Play.Tap("ButtonBuyLivery");
		Assert.True(MainVars.isOwn("atr42_1"));
		Assert.Equal("600", Coins());
		Assert.True(Play.Shows("SUNAIR"));
		Play.Tap("AircraftRightSelector");
		Play.Tap("SUN");
		Play.Tap("ButtonBuyLivery");
		Assert.Equal("0", Coins());
		Play.Tap("UnselectAll");
		Play.Tap("Checked");
		Play.Tap("ExitKey");
		Host.Wait(1);
		Assert.True(Play.Shows("PLAY"));
		Play.Tap("ButtonAircrafts");
		Host.Wait(1);
		Play.Tap("SelectAll");
		Play.Tap("ExitKey");
		Host.Wait(1);
		Play.Tap("ButtonPlay");
		Host.Wait(6);
		// Only flights shown in the list are checked; the test expects each of their codes to
		// start with SUN.
		var flights = Engine.sceneObjects.Select(o => o.GetComponent<AircraftControl>()).Where(a => a != null && a.listShow).ToList();
		Assert.NotEmpty(flights);
		Assert.All(flights, a => Assert.StartsWith("SUN", a.flightCode));
	}

	[Fact]
	public void ExitWindowClosesOnNoAndQuitsOnYes()
	{
		Play.Start();
		Play.Tap("ButtonAircrafts");
		Host.Wait(1);
		Play.Tap("ExitKey");
		Host.Wait(1);
		Assert.True(Play.Shows("PLAY"));
		// A second ExitKey on the menu opens the exit question. "No" only closes it; "Yes" behind
		// Exit ends the application.
		Play.Tap("ExitKey");
		Host.Wait(1);
		Assert.True(Play.Shows("EXIT UATC?"));
		Play.Tap("btnNo");
		Host.Wait(1);
		Assert.False(Play.Shows("EXIT UATC?"));
		Play.Tap("Exit");
		Host.Wait(1);
		Play.Tap("btnYes");
		Host.Wait(2);
		Assert.True(Application.quitting);
	}

	[Fact]
	public void GooglePlaySignsInShowsBoardsAndMergesTheCloudSave()
	{
		string folder = Play.Start();
		Assert.True(Social.localUser.authenticated);
		var output = new StringWriter();
		// Captures what the two taps print, then restores standard output with AutoFlush so later
		// writes still appear.
		Console.SetOut(output);
		Play.Tap("ButtonLeaderboard");
		Play.Tap("ButtonAchievements");
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Assert.Contains("Leaderboard LEADERBOARD_ID_0", output.ToString());
		Assert.Contains("PLACEHOLDER_achievement_green_valley_20 0%", output.ToString());
		MainVars.AirportData[1].CurrentLevel = 6;
		MainVars.AirportData[1].TotalAircrafts = 50;
		MainVars.AirportData[0].TotalAircrafts = 7;
		// Saving the level posts airport 0's 7 aircraft to its leaderboard.
		MainVars.AirportData[0].SaveLevel();
		Assert.Equal(7, PlayGamesPlatform.Instance.scores["LEADERBOARD_ID_0"]);
		MainVars.cloudSave();
		MainVars.AirportData[1].CurrentLevel = 2;
		// The cloud copy holds level 6 with 50 aircraft, while the local save has the later level
		// 2. After the restart, level 6 and 50 are what load.
		MainVars.saveVars();
		Play.Start(true, folder);
		Assert.Equal(7, PlayGamesPlatform.Instance.scores["LEADERBOARD_ID_0"]);
		Assert.Equal(6, MainVars.AirportData[1].CurrentLevel);
		Assert.Equal(50, MainVars.AirportData[1].TotalAircrafts);
	}
}
