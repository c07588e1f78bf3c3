// Stand-in for Unity's built-in components and services that the scripts call: cameras, physics (box colliders,
// raycasts, collisions), Animator with clips given by the host, audio, text, renderers, particles, settings and GUI.
// Nothing is drawn: the host reads the texts and turns typed taps into screen points.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		/// <summary>The viewport, in parts of the screen (origin bottom-left).</summary>
		public Rect rect = new Rect(0, 0, 1, 1);
		/// <summary>Layers this camera shows, as Unity's culling mask.</summary>
		public int cullingMask = -1;
		public float farClipPlane = 1000;

		Rect pixels { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		float halfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360); }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixels;
			float u = (p.x - r.x) / r.width * 2 - 1, v = (p.y - r.y) / r.height * 2 - 1, h = halfHeight(p.z);
			Transform t = transform;
			return t.position + t.forward * p.z + t.right * (u * h * r.width / r.height) + t.up * (v * h);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Rect r = pixels;
			Transform t = transform;
			Vector3 d = w - t.position;
			float depth = Vector3.Dot(d, t.forward), h = halfHeight(depth);
			if (h <= 0) h = 1e-6f;
			float u = Vector3.Dot(d, t.right) / (h * r.width / r.height), v = Vector3.Dot(d, t.up) / h;
			return new Vector3(r.x + (u + 1) / 2 * r.width, r.y + (v + 1) / 2 * r.height, depth);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - transform.position);
		}
		/// <summary>True when the point is in this camera's view (its viewport, in front of it) on a layer it shows.</summary>
		public bool Shows(GameObject go, Vector3 world)
		{
			Vector3 s = WorldToScreenPoint(world);
			return (cullingMask & (1 << go.layer)) != 0 && s.z >= -1e-3f && s.z <= farClipPlane && pixels.Contains(s);
		}
		public void Render() { }
	}

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }
	}

	public enum RigidbodyConstraints { None = 0 }

	public class Rigidbody : Component
	{
		public bool useGravity;
		public RigidbodyConstraints constraints;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		/// <summary>The nearest active box collider the ray meets, its box oriented with its transform.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = default(RaycastHit);
			direction = direction.normalized;
			float best = maxDistance;
			foreach (BoxCollider b in Engine.Live<BoxCollider>())
			{
				Transform t = b.transform;
				Quaternion inv = Quaternion.Inverse(t.rotation);
				Vector3 s = t.lossyScale, o = inv * (origin - b.worldCenter), d = inv * direction;
				float tMin = 0, tMax = best;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float half = Math.Abs(Axis(b.size, i) * Axis(s, i)) / 2, oi = Axis(o, i), di = Axis(d, i);
					if (Math.Abs(di) < 1e-9f) { miss = oi < -half || oi > half; continue; }
					float t1 = (-half - oi) / di, t2 = (half - oi) / di;
					tMin = Math.Max(tMin, Math.Min(t1, t2));
					tMax = Math.Min(tMax, Math.Max(t1, t2));
					miss = tMin > tMax;
				}
				if (!miss && tMin < best) { best = tMin; hit = new RaycastHit { collider = b }; }
			}
			return hit.collider != null;
		}

		static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

		/// <summary>Overlapping active box colliders, one of them with a Rigidbody, get OnCollisionStay each frame.</summary>
		internal static void Collide()
		{
			List<BoxCollider> boxes = Engine.Live<BoxCollider>();
			List<GameObject> bodies = boxes.Select(Body).ToList();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					GameObject a = bodies[i], b = bodies[j];
					if (a == b || (a.rigidbody == null && b.rigidbody == null) || !Overlap(boxes[i], boxes[j])) continue;
					if (a.rigidbody != null) a.SendMessage("OnCollisionStay", new Collision { gameObject = b });
					if (b.rigidbody != null) b.SendMessage("OnCollisionStay", new Collision { gameObject = a });
				}
		}

		static GameObject Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent) if (t.gameObject.rigidbody != null) return t.gameObject;
			return c.gameObject;
		}

		/// <summary>Boxes turned about Y: separating axes on the ground plane, and their heights.</summary>
		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			if (Vector3.Distance(a.worldCenter, b.worldCenter) > (Vector3.Scale(a.size, a.transform.lossyScale).magnitude + Vector3.Scale(b.size, b.transform.lossyScale).magnitude) / 2) return false;
			Vector3[] ca = Corners(a), cb = Corners(b);
			if (ca.Max(p => p.y) < cb.Min(p => p.y) || cb.Max(p => p.y) < ca.Min(p => p.y)) return false;
			foreach (Vector3 axis in new[] { a.transform.right, a.transform.forward, b.transform.right, b.transform.forward })
			{
				Vector3 n = new Vector3(axis.x, 0, axis.z);
				if (ca.Max(p => Vector3.Dot(p, n)) < cb.Min(p => Vector3.Dot(p, n)) || cb.Max(p => Vector3.Dot(p, n)) < ca.Min(p => Vector3.Dot(p, n))) return false;
			}
			return true;
		}

		static Vector3[] Corners(BoxCollider b)
		{
			var list = new List<Vector3>();
			for (int i = 0; i < 8; i++)
				list.Add(b.transform.TransformPoint(b.center + Vector3.Scale(b.size, new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f))));
			return list.ToArray();
		}
	}

	/// <summary>A host action or a method sent to the animator's GameObject, at a time of its clip (or each frame).</summary>
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public Action action;
		public bool eachFrame;
	}

	/// <summary>A clip that the host gives an animator: its length and its events.</summary>
	public class AnimationClip
	{
		public float length;
		public List<AnimationEvent> events = new List<AnimationEvent>();
		public AnimationClip(float length, params AnimationEvent[] events) { this.length = length; this.events.AddRange(events); }
	}

	public class Animator : Behaviour
	{
		/// <summary>The host's clips, one a trigger; a trigger without a clip is only recorded.</summary>
		public Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		/// <summary>The clip that plays when the object starts.</summary>
		public AnimationClip entry;
		[NonSerialized] public List<string> triggers = new List<string>();
		[NonSerialized] AnimationClip playing;
		[NonSerialized] float clipTime;
		[NonSerialized] bool entered;

		public void SetTrigger(string name)
		{
			triggers.Add(name);
			if (clips.TryGetValue(name, out AnimationClip clip)) Play(clip);
		}

		void Play(AnimationClip clip)
		{
			playing = clip;
			clipTime = 0;
			Fire(-1, 0);
		}

		internal void Step(float dt)
		{
			if (!entered) { entered = true; if (entry != null && playing == null) { Play(entry); return; } }
			if (playing == null) return;
			float from = clipTime;
			clipTime += dt;
			AnimationClip clip = playing;
			Fire(from, clipTime);
			if (playing == clip && clipTime >= clip.length) playing = null;
		}

		void Fire(float from, float to)
		{
			AnimationClip clip = playing;
			foreach (AnimationEvent e in clip.events)
			{
				if (playing != clip) return;
				if (e.eachFrame ? to < clip.length || from < 0 : e.time > from && e.time <= to || from < 0 && e.time <= 0)
				{
					if (e.action != null) e.action();
					else gameObject.SendMessage(e.functionName);
				}
			}
		}
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public int priority = 128;
		public float volume = 1;
		public void Play() { }
		public void Stop() { }
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public bool richText;
	}

	public class Texture : Object
	{
		public int width = 100, height = 100;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) { return new Sprite { texture = texture }; }
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class Material : Object
	{
		public void SetTexture(string property, Texture texture) { }
	}

	public class Renderer : Component
	{
		public Material[] materials = new Material[0];
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[5];
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(1, 1, 1, 1);
	}

	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

	public static class QualitySettings
	{
		public static AnisotropicFiltering anisotropicFiltering;
		public static int level;
		public static void SetQualityLevel(int index) { level = index; }
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>Editor drawing: nothing here.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class GUIStyle { }

	/// <summary>Immediate GUI: labels are not drawn; a button is true on a click released inside its rect (origin top-left).</summary>
	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}
}
