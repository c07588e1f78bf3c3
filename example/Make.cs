// Helpers that build the scenes' objects in code, as the Unity editor would have them: no art, blank textures,
// silent clips, and the animation clips the scripts rely on.
using System;
using UnityEngine;

namespace Example
{
	public static class Make
	{
		public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static T Add<T>(this GameObject go) where T : Component { return go.AddComponent<T>(); }

		/// <summary>An inactive object the host keeps out of the scene, to be copied by Instantiate.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = Obj(name);
			go.isPrefab = true;
			return go;
		}

		public static BoxCollider Box(GameObject go, float w, float h, float d = 0.2f)
		{
			BoxCollider b = go.Add<BoxCollider>();
			b.size = new Vector3(w, h, d);
			return b;
		}

		public static TextMesh Text(GameObject parent, string name, string text, float x = 0, float y = 0, float z = 0)
		{
			TextMesh t = Obj(name, parent, x, y, z).Add<TextMesh>();
			t.text = text;
			return t;
		}

		public static Texture2D Tex(string name) { return new Texture2D(100, 100) { name = name }; }

		public static AudioSource Snd(GameObject go, float length = 0.5f)
		{
			AudioSource s = go.Add<AudioSource>();
			s.clip = new AudioClip(go.name, length);
			return s;
		}

		/// <summary>A MenuButton with its collider and its text in the three languages.</summary>
		public static MenuButton Button(GameObject parent, string name, float x, float y, params string[] text)
		{
			GameObject go = Obj(name, parent, x, y);
			Box(go, 2.4f, 0.9f);
			MenuButton b = go.Add<MenuButton>();
			b.button = go;
			if (text.Length > 0)
			{
				b.buttonText = text.Length == 3 ? text : new[] { text[0], text[0], text[0] };
				b.textMesh = Text(go, "Text", string.Empty);
			}
			return b;
		}

		/// <summary>A MenuLabel: fixed in three languages, or set by the scripts when given no text.</summary>
		public static MenuLabel Label(GameObject parent, string name, float x, float y, params string[] text)
		{
			MenuLabel l = Obj(name, parent, x, y).Add<MenuLabel>();
			l.labelText = text.Length == 0 ? new[] { string.Empty } : text;
			l.textMesh = new[] { Text(l.gameObject, "Text", string.Empty) };
			return l;
		}

		public static AnimationEvent Ev(float time, string method) { return new AnimationEvent { time = time, functionName = method }; }
		public static AnimationEvent Ev(float time, Action action) { return new AnimationEvent { time = time, action = action }; }
		public static AnimationEvent EachFrame(string method) { return new AnimationEvent { functionName = method, eachFrame = true }; }
		public static AnimationClip Clip(float length, params AnimationEvent[] events) { return new AnimationClip(length, events); }

		public static Animator Anim(GameObject go) { return go.GetComponent<Animator>() ?? go.Add<Animator>(); }

		public static Camera Cam(string name, GameObject parent, Vector3 position, Rect rect, bool ortho = true)
		{
			Camera c = Obj(name, parent, position.x, position.y, position.z).Add<Camera>();
			c.orthographic = ortho;
			c.rect = rect;
			return c;
		}

		/// <summary>A window: its script, an Animator whose Open and Close show and hide its "Window" contents.</summary>
		public static T Window<T>(GameObject parent, string name, float x, float y) where T : Component
		{
			GameObject go = Obj(name, parent, x, y);
			GameObject contents = Obj("Window", go);
			contents.SetActive(false);
			Animator a = Anim(go);
			a.clips["Open"] = Clip(0.5f, Ev(0, "WindowStarted"), Ev(0, () => contents.SetActive(true)), Ev(0.5f, "WindowOpened"));
			a.clips["Close"] = Clip(0.5f, Ev(0.5f, () => contents.SetActive(false)), Ev(0.5f, "WindowClosed"));
			return go.Add<T>();
		}

		public static GameObject Contents(Component window) { return window.transform.FindChild("Window").gameObject; }

		/// <summary>FadeControl with its clips: FadeIn plays when it starts.</summary>
		public static FadeControl Fade(GameObject parent)
		{
			GameObject go = Obj("Fade", parent);
			Animator a = Anim(go);
			a.entry = a.clips["FadeIn"] = Clip(1, Ev(0, "startFadeIn"), Ev(1, "endFadeIn"));
			a.clips["FadeOut"] = Clip(1, Ev(0, "startFadeOut"), Ev(1, "endFadeOut"));
			return go.Add<FadeControl>();
		}

		/// <summary>LoadingBar: its Start clip shows the bar and refreshes it each frame.</summary>
		public static LoadingBar Loading(GameObject parent)
		{
			GameObject go = Obj("LoadingBar", parent, 0, -4);
			GameObject bar = Obj("Bar", go);
			bar.SetActive(false);
			Anim(go).clips["Start"] = Clip(float.MaxValue, Ev(0, () => bar.SetActive(true)), EachFrame("Refresh"));
			LoadingBar l = go.Add<LoadingBar>();
			l.loadingText = Label(bar, "Percent", 0, 0);
			return l;
		}

		/// <summary>Children Level0..LevelN, as the shield pictures of the levels.</summary>
		public static GameObject Shields(GameObject parent, string name, int count)
		{
			GameObject go = Obj(name, parent);
			for (int i = 0; i < count; i++) Obj("Level" + i, go).SetActive(false);
			return go;
		}

		public static PercentBar Bar(GameObject parent, float x, float y)
		{
			GameObject go = Obj("LevelBar", parent, x, y);
			Obj("levelbar_min", go);
			Obj("levelbar_max", go);
			return go.Add<PercentBar>();
		}

		public static TitleBar Title(GameObject parent, Camera cam, float x, float y)
		{
			GameObject go = Obj("TitleBar", parent, x, y);
			Shields(Obj("Level", Obj("Objects", go)), "Shields", 10);
			TitleBar t = go.Add<TitleBar>();
			t.thisCamera = cam;
			t.landingText = Label(go, "Landings", -8, 0);
			t.missedText = Label(go, "Missed", -4, 0);
			t.levelText = Label(go, "Level", 0, 0);
			t.coinsText = Label(go, "Coins", 6, 0);
			t.levelBar = Bar(go, 2, 0);
			return t;
		}

		public static PriceLabel Price(GameObject parent, float x, float y)
		{
			PriceLabel p = Obj("Price", parent, x, y).Add<PriceLabel>();
			p.label = p.gameObject;
			p.textLabel = Text(p.gameObject, "Text", string.Empty);
			return p;
		}
	}
}
