// Test helpers: each test starts the game through the example, in a data folder of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: Play.RemoveFolders]

public static class Play
{
	/// <summary>The static fields of the game and of the SDK stand-ins as a new process has them.</summary>
	static readonly (FieldInfo, object)[] pristine = new[] { typeof(MainVars), typeof(GooglePlayGames.PlayGamesPlatform), typeof(Soomla.Store.SoomlaStore) }
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null))).ToArray();

	static readonly List<string> folders = new List<string>();

	/// <summary>A new data folder, removed when the test ends.</summary>
	public static string Folder()
	{
		// A GUID name keeps every test's data folder apart.
		folders.Add(Path.Combine(Path.GetTempPath(), "uatc-" + Guid.NewGuid().ToString("N")));
		return folders[folders.Count - 1];
	}

	public class RemoveFoldersAttribute : BeforeAfterTestAttribute
	{
		public override void After(MethodInfo test)
		{
			// Folders are deleted with their contents. The list is cleared so the next test starts
			// with none.
			foreach (string f in folders) if (Directory.Exists(f)) Directory.Delete(f, true);
			folders.Clear();
		}
	}

	/// <summary>Starts the game as a new process would (in a new data folder unless one is given),
	/// and runs the intro until the menu takes taps.</summary>
	public static string Start(bool toMenu = true, string folder = null)
	{
		folder = folder ?? Folder();
		foreach (var (f, value) in pristine) f.SetValue(null, value is Array a ? a.Clone() : value);
		Host.Start(folder);
		if (toMenu) Menu();
		return folder;
	}

	/// <summary>Taps through the intro and waits for the menu to take taps.</summary>
	public static void Menu()
	{
		Host.Wait(1.5f);
		// The intro's tap target is named after the current language code.
		Tap("Message" + MainVars.lngCode);
		Host.Wait(4);
		Assert.Equal("main_menu", Engine.sceneName);
	}

	public static void Tap(string name) { Assert.True(Host.Tap(name), "nothing shows " + name); }

	public static bool Shows(string text) { return Host.Look().Contains(text); }

	public static T Find<T>() where T : Component
	{
		// First throws when no object in the scene has the component.
		return Engine.sceneObjects.Select(o => o.GetComponent<T>()).First(c => c != null);
	}

	public static GameObject Object(string name) { return Engine.sceneObjects.First(o => o.name == name); }
}
