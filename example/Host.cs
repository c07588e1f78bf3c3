// Unity's part at run time: registers the scene builders, runs frames, turns typed taps into touches
// and prints what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
	public static class Host
	{
		/// <summary>Starts the game with its data in that folder: scene intro_message.</summary>
		public static void Start(string dataFolder)
		{
			Engine.Clear();
			// A fixed seed gives every run the same random sequence.
			UnityEngine.Random.InitState(1);
			Application.persistentDataPath = Path.GetFullPath(dataFolder);
			Application.quitting = false;
			Engine.scenes["intro_message"] = Menus.Intro;
			Engine.scenes["main_menu"] = Menus.Menu;
			// Airport00 to Airport04 share one builder; Build reads MainVars.CurrentAirport to
			// tell them apart.
			for (int i = 0; i < 5; i++) Engine.scenes["Airport" + i.ToString("00")] = Airport.Build;
			GooglePlayGames.PlayGamesPlatform.achievementIds = typeof(GooglePlayServices).GetFields()
				.Where(f => f.Name.StartsWith("achievement_")).Select(f => (string)f.GetValue(null)).ToList();
			Engine.LoadScene("intro_message");
			Engine.Frame();
		}

		/// <summary>Runs that many seconds of game time, or until the game quits.</summary>
		public static void Wait(float seconds)
		{
			// Zero or negative seconds run no frame, and quitting stops the loop early.
			for (float end = Time.time + seconds; Time.time < end && !Application.quitting;) Engine.Frame();
		}

		/// <summary>Where a camera shows the active object named X, or else the active text or logo showing X
		/// (the first enabled camera, in scene order, that shows it).</summary>
		public static Vector3? Find(string name)
		{
			List<GameObject> scene = Engine.sceneObjects.Where(o => o.activeInHierarchy).ToList();
			List<Camera> cams = scene.Select(o => o.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToList();
			// The rules go in order: an object name on any camera wins over a text, and a text
			// wins over a logo. Within a rule, earlier cameras win.
			foreach (Func<GameObject, bool> match in new Func<GameObject, bool>[] {
				o => o.name == name,
				o => o.GetComponent<TextMesh>()?.text == name,
				o => o.GetComponent<SpriteRenderer>()?.sprite?.texture?.name == name })
				foreach (Camera c in cams)
					foreach (GameObject o in scene.Where(match))
					{
						BoxCollider box = o.GetComponent<BoxCollider>();
						// Where there is a collider, its center is used, since that is where a tap
						// hits.
						Vector3 at = box != null ? o.transform.TransformPoint(box.center) : o.transform.position;
						if (c.Shows(o, at)) return c.WorldToScreenPoint(at);
					}
			return null;
		}

		/// <summary>Presses and releases, one frame each, where X is shown.</summary>
		public static bool Tap(string name)
		{
			Vector3? at = Find(name);
			if (at == null) return false;
			Input.SetMouse(at.Value, true, false);
			Engine.Frame();
			// The release lands on the same point one frame after the press.
			Input.SetMouse(at.Value, false, true);
			Engine.Frame();
			return true;
		}

		/// <summary>Presses on X, moves by dx,dy pixels over some frames and releases.</summary>
		public static bool Drag(string name, float dx, float dy)
		{
			Vector3? at = Find(name);
			if (at == null) return false;
			Vector3 p = at.Value;
			Input.SetMouse(p, true, false);
			Engine.Frame();
			// Ten moves of a tenth each, then the release at the full offset.
			for (int i = 1; i <= 10; i++)
			{
				Input.SetMouse(p + new Vector3(dx * i / 10, dy * i / 10, 0), false, false);
				Engine.Frame();
			}
			Input.SetMouse(p + new Vector3(dx, dy, 0), false, true);
			Engine.Frame();
			return true;
		}

		/// <summary>The scene's name and every active text.</summary>
		public static List<string> Look()
		{
			var lines = new List<string> { "[" + Engine.sceneName + "]" };
			foreach (GameObject o in Engine.sceneObjects)
			{
				TextMesh t = o.GetComponent<TextMesh>();
				if (t != null && o.activeInHierarchy && t.text.Length > 0) lines.Add(t.text);
			}
			return lines;
		}

		/// <summary>Runs one typed command; false when the game should stop.</summary>
		public static bool Run(string line)
		{
			string[] p = line.Trim().Split(' ');
			string arg = string.Join(" ", p.Skip(1));
			switch (p[0])
			{
				case "wait":
					// Invariant culture, so 0.5 parses the same under any system locale.
					if (!float.TryParse(arg, CultureInfo.InvariantCulture, out float seconds)) goto default;
					Wait(seconds);
					break;
				case "tap": if (!Tap(arg)) Console.WriteLine("nothing shows " + arg); break;
				case "drag":
					// The name may hold spaces: the last two words are dx and dy and the rest is
					// the name, so "drag Flight list 0 -50" drags "Flight list".
					if (p.Length < 4 || !float.TryParse(p[p.Length - 2], CultureInfo.InvariantCulture, out float dx)
						|| !float.TryParse(p[p.Length - 1], CultureInfo.InvariantCulture, out float dy)) goto default;
					if (!Drag(string.Join(" ", p.Skip(1).Take(p.Length - 3)), dx, dy))
						Console.WriteLine("nothing shows " + arg);
					break;
				case "look": foreach (string s in Look()) Console.WriteLine(s); break;
				case "quit": return false;
				case "": break;
				default: Console.WriteLine("commands: wait S, tap X, drag X DX DY, look, quit"); break;
			}
			return !Application.quitting;
		}

		public static void Stop() { PlayerPrefs.Save(); }
	}

	public static class Program
	{
		public static void Main(string[] args)
		{
			Host.Start(args.Length > 0 ? args[0] : "save");
			string line;
			// Ends at the end of input, on quit, or when the game quits by itself.
			while (!Application.quitting && (line = Console.ReadLine()) != null && Host.Run(line)) { }
			Host.Stop();
			Console.WriteLine("quit");
		}
	}
}
