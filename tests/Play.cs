// Test helpers: each test starts the game through the example, in a data folder of its own.
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	/// <summary>Starts the game in a new data folder and runs the intro until the menu takes taps.</summary>
	public static string Start(bool toMenu = true)
	{
		string folder = Path.Combine(Path.GetTempPath(), "uatc-" + Guid.NewGuid().ToString("N"));
		Soomla.Store.StoreInventory.marketPays = false;
		Host.Start(folder);
		if (toMenu) Menu();
		return folder;
	}

	/// <summary>Taps through the intro and waits for the menu to take taps.</summary>
	public static void Menu()
	{
		Host.Wait(1.5f);
		Tap("Message" + MainVars.lngCode);
		Host.Wait(4);
		Assert.Equal("main_menu", Engine.sceneName);
	}

	public static void Tap(string name) { Assert.True(Host.Tap(name), "nothing shows " + name); }

	public static bool Shows(string text) { return Host.Look().Contains(text); }

	public static T Find<T>() where T : Component
	{
		return Engine.sceneObjects.Select(o => o.GetComponent<T>()).First(c => c != null);
	}

	public static GameObject Object(string name) { return Engine.sceneObjects.First(o => o.name == name); }
}
