// Stand-in for Unity's player loop and its static services (Time, Input, Screen, Application, PlayerPrefs, Debug):
// the host (example/) registers scene builders, sets the input of a frame and calls Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		/// <summary>The host's builders, one a scene name.</summary>
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static string sceneName = string.Empty;
		internal static string pendingScene;
		internal static AsyncOperation pendingAsync;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>The objects of the scene (prefabs and destroyed objects left out).</summary>
		public static IEnumerable<GameObject> sceneObjects { get { return objects.Where(o => o.inScene).ToList(); } }

		/// <summary>A new start: every object, coroutine and pending load forgotten, time at zero.</summary>
		public static void Clear()
		{
			foreach (GameObject go in objects.ToList()) Kill(go);
			coroutines.Clear();
			destroyQueue.Clear();
			pendingScene = null;
			pendingAsync = null;
			Time.time = 0;
			Time.timeScale = 1;
		}

		/// <summary>Forgets every object and starts a scene from its builder.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToList())
				if (!go.transform.root.gameObject.keepOnLoad) Kill(go);
			coroutines.RemoveAll(c => c.owner.destroyed);
			sceneName = name;
			Time.timeSinceLevelLoad = 0;
			Debug.Log("scene " + name);
			scenes[name]();
		}

		/// <summary>Runs one frame: Start, Update, coroutines, animators, LateUpdate, collisions, then the frame's end.</summary>
		public static void Frame()
		{
			// deltaTime is always the fixed step times timeScale, so frames are evenly spaced,
			// whereas Unity measures the real time since the last frame.
			Time.deltaTime = Time.fixedStep * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			List<MonoBehaviour> scripts = Live<MonoBehaviour>();
			foreach (MonoBehaviour b in scripts)
				if (!b.started && Running(b)) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in scripts) if (b.started && Running(b)) Call(b, "Update");
			foreach (Coroutine c in coroutines.ToList())
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
				else if (Time.time >= c.resumeAt) Resume(c);
			foreach (Animator a in Live<Animator>()) if (Running(a)) a.Step(Time.deltaTime);
			foreach (MonoBehaviour b in scripts) if (b.started && Running(b)) Call(b, "LateUpdate");
			// Overlaps are checked here, after LateUpdate, whereas Unity runs its physics step
			// before Update.
			Physics.Collide();
			EndFrame();
		}

		static bool Running(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		internal static List<T> Live<T>() where T : Component
		{
			var list = new List<T>();
			foreach (GameObject go in objects.ToList())
				if (go.transform.parent == null && !go.isPrefab && !go.destroyed) Collect(go, list);
			return list;
		}

		static void Collect<T>(GameObject go, List<T> list) where T : Component
		{
			if (!go.activeSelf) return;
			foreach (Component c in go.components) if (c is T t) list.Add(t);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, list);
		}

		static void EndFrame()
		{
			Input.EndFrame();
			foreach (Object o in destroyQueue.ToList())
			{
				if (o is GameObject go) Kill(go);
				else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
			}
			destroyQueue.Clear();
			if (pendingAsync != null && pendingScene == null)
			{
				// Progress grows by a fixed 0.9/12 each frame, so the scene loads after about a
				// dozen frames; in Unity it follows the actual loading.
				pendingAsync.progress = Math.Min(0.9f, pendingAsync.progress + 0.9f / 12);
				if (pendingAsync.progress >= 0.9f) { pendingScene = pendingAsync.scene; pendingAsync.progress = 1; }
			}
			if (pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				pendingAsync = null;
				LoadScene(s);
			}
		}

		static void Kill(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToList()) Kill(child.gameObject);
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			go.transform.SetParent(null);
			objects.Remove(go);
		}

		/// <summary>Calls a script's method by name (public or not), as Unity's messages do.</summary>
		internal static void Call(object target, string method, object arg = null)
		{
			Type t = target.GetType();
			if (!methods.TryGetValue((t, method), out MethodInfo m))
			{
				for (Type b = t; m == null && b != null; b = b.BaseType)
					m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
				methods[(t, method)] = m;
			}
			if (m == null) return;
			object result;
			// An exception thrown by a script reaches the host and ends the frame, whereas Unity
			// logs it and goes on with the other scripts.
			try { result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			if (!c.routine.MoveNext()) { coroutines.Remove(c); return; }
			// Any yielded value but WaitForSeconds, even a nested coroutine or an AsyncOperation,
			// resumes on the next frame, whereas Unity waits for those to finish.
			c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time + 1e-6f;
		}
	}

	public static class Time
	{
		/// <summary>The host's fixed step.</summary>
		public static float fixedStep = 1f / 24;
		public static float timeScale = 1;
		public static float deltaTime;
		public static float time;
		public static float timeSinceLevelLoad;
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static bool down, up;
		/// <summary>The host sets a frame's input: a press, a release, and where the pointer is.</summary>
		public static void SetMouse(Vector3 position, bool press, bool release)
		{
			mousePosition = position;
			down = press;
			up = release;
		}
		internal static void EndFrame() { down = up = false; }
		public static Vector3 mousePosition;
		/// <summary>
		/// No touch is ever reported, unlike Unity, which counts the fingers on the screen.
		/// </summary>
		public static int touchCount { get { return 0; } }
		/// <summary>
		/// Only button 0 reports presses and releases here, unlike Unity, which also reads buttons
		/// 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static Touch GetTouch(int index) { return new Touch { position = mousePosition }; }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed size, unlike Unity, which reports the actual screen or window in pixels.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum SystemLanguage { English, Portuguese, Spanish }

	public class AsyncOperation
	{
		internal string scene;
		public float progress;
	}

	public static class Application
	{
		static string dataPath;
		/// <summary>The host's data folder.</summary>
		public static string persistentDataPath
		{
			get { return dataPath ?? (persistentDataPath = Path.GetFullPath("save")); }
			set { dataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Load(); }
		}
		/// <summary>From the environment's language: pt Portuguese, es Spanish, else English.</summary>
		public static SystemLanguage systemLanguage = FromEnvironment();
		static SystemLanguage FromEnvironment()
		{
			string lang = Environment.GetEnvironmentVariable("LC_ALL");
			if (string.IsNullOrEmpty(lang)) lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
			return lang.StartsWith("pt") ? SystemLanguage.Portuguese : lang.StartsWith("es") ? SystemLanguage.Spanish : SystemLanguage.English;
		}
		public static int targetFrameRate;
		/// <summary>True once the game has asked to quit; the host stops.</summary>
		public static bool quitting;
		public static void Quit() { quitting = true; PlayerPrefs.Save(); }
		public static void LoadLevel(string name) { Engine.pendingScene = name; }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			Engine.pendingAsync = new AsyncOperation { scene = name };
			return Engine.pendingAsync;
		}
	}

	/// <summary>Kept in memory, written to a file in persistentDataPath on Save, on Quit and when the host stops.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] p = line.Split('\t');
				if (p.Length < 3) continue;
				values[p[1]] = p[0] == "i" ? int.Parse(p[2]) : (object)float.Parse(p[2], CultureInfo.InvariantCulture);
			}
		}
		public static void Save()
		{
			File.WriteAllLines(file, values.Select(v => (v.Value is int ? "i" : "f") + "\t" + v.Key + "\t" +
				Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
		}
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static float GetFloat(string key) { return values.TryGetValue(key, out object v) && v is float f ? f : 0; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
