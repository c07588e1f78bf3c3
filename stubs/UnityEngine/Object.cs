// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform):
// fake null after Destroy, hierarchy with world transforms, components found by class name or type,
// and Instantiate copying a whole hierarchy as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName = string.Empty;
		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object o)
		{
			if (!IsNull(o)) Engine.destroyQueue.Add(o);
		}
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			// For an object that is not a root, this stub marks its root to be kept, unlike Unity,
			// which keeps only root objects and warns on any other.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		/// <summary>Copies a whole hierarchy: new component instances, serialized fields copied,
		/// references inside the copied hierarchy pointed at the copies.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = src.transform.position;
			copy.transform.localRotation = src.transform.rotation;
			foreach (var pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name);
			map[src] = go;
			map[src.transform] = go.transform;
			go.layer = src.layer;
			go.activeSelf = src.activeSelf;
			go.transform.SetParent(parent);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
				if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!f.IsPublic && !IsEngineType(t) && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			// Delegates and dictionaries are returned as they are, so a copy shares the original's
			// instance, unlike Unity, which does not serialize them and leaves the clone its own
			// initial value.
			if (v == null || v is string || v.GetType().IsValueType || v is Delegate || v is IDictionary) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) n.Add(CopyValue(e, map));
				return n;
			}
			if (v.GetType().IsSerializable)
			{
				object n = Activator.CreateInstance(v.GetType(), true);
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		/// <summary>A prefab is kept out of the scene by the host: never updated, hit or shown.</summary>
		public bool isPrefab;
		public int layer;
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		void Attach(Component c) { c.gameObject = this; components.Add(c); }

		public Component AddComponent(Type t)
		{
			// Only creates and attaches the component: no Awake or OnEnable runs here, unlike
			// Unity, which calls them at once on an active object.
			Component c = (Component)Activator.CreateInstance(t);
			Attach(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>
		/// Only the flag changes: no OnEnable or OnDisable is called on the scripts, unlike Unity.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		internal bool inScene { get { return !destroyed && !transform.root.gameObject.isPrefab; } }

		public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c)); }
		public Component GetComponent(string typeName)
		{
			return components.FirstOrDefault(c => { for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == typeName) return true; return false; });
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type t) { return components.Where(c => t.IsInstanceOfType(c)).ToArray(); }
		/// <summary>Self and active descendants.</summary>
		public Component[] GetComponentsInChildren(Type t)
		{
			var list = new List<Component>();
			Collect(this, t, list);
			return list.ToArray();
		}
		static void Collect(GameObject go, Type t, List<Component> list)
		{
			list.AddRange(go.GetComponents(t));
			foreach (Transform child in go.transform.children)
				if (child.gameObject.activeSelf) Collect(child.gameObject, t, list);
		}
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// <summary>Calls the named method on every script of this object, as Unity's SendMessage.</summary>
		public void SendMessage(string method, object value = null)
		{
			foreach (Component c in components.ToArray())
				Engine.Call(c, method, value);
		}
	}

	public class Component : Object
	{
		[NonSerialized] GameObject owner;
		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public Component GetComponent(Type t) { return owner.GetComponent(t); }
		public Component GetComponent(string t) { return owner.GetComponent(t); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public Component[] GetComponents(Type t) { return owner.GetComponents(t); }
		public Component[] GetComponentsInChildren(Type t) { return owner.GetComponentsInChildren(t); }
		public Camera camera { get { return owner.camera; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: turning it on or off calls no OnEnable or OnDisable, unlike Unity's
		/// property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Setting the parent keeps the local values, unlike Unity, whose parent setter keeps the
		/// world position, rotation and scale.
		/// </summary>
		public Transform parent { get { return parentT; } set { SetParent(value); } }
		/// <summary>Keeps the local values, as Unity's SetParent(p, false).</summary>
		public void SetParent(Transform p)
		{
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		/// <summary>The direct child of that name.</summary>
		public Transform FindChild(string n) { return children.FirstOrDefault(c => !c.gameObject.destroyed && c.name == n); }

		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}
		public void LookAt(Vector3 p) { if ((p - position).magnitude > 1e-5f) rotation = Quaternion.LookRotation(p - position); }
		public void LookAt(Transform t) { LookAt(t.position); }
	}
}
