// Stand-in for the Unity engine (not rebuilt): objects, the GameObject/Transform tree,
// components and messages. The host (example, tests) calls Awake, Start and Update itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum HideFlags { None = 0, DontSave = 52, HideAndDontSave = 61 }
	public enum Space { World, Self }

	public class Object
	{
		internal bool destroyed;
		string _name;
		public virtual string name { get { return _name; } set { _name = value; } }
		public HideFlags hideFlags;
		/// <summary>
		/// Runtime hash codes can repeat, so two objects may share an ID in this stub, unlike
		/// Unity, where each live object's ID is unique.
		/// </summary>
		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		static bool alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return alive(a) || alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return alive(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return GetInstanceID(); }
		public override string ToString() { return name; }

		// Destroy marks the object; the host destroys what was marked at the end of the frame (Host.frame).
		internal static List<Object> marked = new List<Object>();
		public static void Destroy(Object o) { Destroy(o, 0); }
		/// <summary>
		/// The delay t is ignored here, and the object goes at the end of this frame, unlike Unity,
		/// which waits t seconds first.
		/// </summary>
		public static void Destroy(Object o, float t) { if (alive(o) && !marked.Contains(o)) marked.Add(o); }
		public static void DestroyImmediate(Object o)
		{
			if (!alive(o)) return;
			if (o is GameObject) ((GameObject)o).destroy_tree();
			else if (o is Component) { Component c = (Component)o; c.destroyed = true; if (c.gameObject != null) c.gameObject.components.Remove(c); }
			else o.destroyed = true;
		}
		internal static void destroy_marked() { Object[] m = marked.ToArray(); marked.Clear(); foreach (Object o in m) DestroyImmediate(o); }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, where the object outlives a scene load.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original) { return Clone.copy(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Clone.copy(original, null);
			Transform t = o is GameObject ? ((GameObject)o).transform : o is Component ? ((Component)o).transform : null;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			T o = (T)Clone.copy(original, null);
			Transform t = o is GameObject ? (o as GameObject).transform : (o as Component).transform;
			t.SetParent(parent, false);
			return o;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject g in GameObject.all_active())
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> r = new List<T>();
			foreach (GameObject g in GameObject.all_active())
				foreach (Component c in g.components)
					if (c is T) r.Add((T)(Object)c);
			return r.ToArray();
		}
	}

	// Instantiate: copies a GameObject tree with its components; references inside the copied tree
	// are pointed at their copies, as the engine does.
	static class Clone
	{
		public static Object copy(Object original, Transform parent)
		{
			if (original is GameObject || original is Component)
			{
				GameObject src = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
				Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				GameObject dst = copy_tree(src, map);
				foreach (KeyValuePair<object, object> kv in map)
					if (kv.Value is Component) remap((Component)kv.Value, map);
				dst.transform.SetParent(parent, false);
				dst.name = src.name + "(Clone)";
				foreach (MonoBehaviour m in dst.transform.GetComponentsInChildren<MonoBehaviour>(true)) { m.awoken = false; m.started = false; }
				dst.awake_tree();
				return original is GameObject ? (Object)dst : (Object)map[original];
			}
			Object o = (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			return o;
		}

		static GameObject copy_tree(GameObject src, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name, src.transform is RectTransform);
			map[src] = dst;
			dst.tag = src.tag; dst.layer = src.layer; dst.active_self = src.active_self;
			foreach (Component c in src.components)
			{
				Component n;
				if (c is Transform) { n = dst.transform; ((Transform)c).copy_to((Transform)n); }
				else
				{
					n = (Component)c.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
					n.gameObject = dst;
					n.on_clone();
					dst.components.Add(n);
				}
				map[c] = n;
			}
			foreach (Transform child in src.transform.children.ToArray())
			{
				GameObject cd = copy_tree(child.gameObject, map);
				cd.transform.SetParent(dst.transform, false);
			}
			return dst;
		}

		static void remap(Component c, Dictionary<object, object> map)
		{
			if (c is Transform) return;
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) continue;
					object v = f.GetValue(c);
					if (v == null) continue;
					object m;
					if (v is Object && map.TryGetValue(v, out m)) f.SetValue(c, m);
					else if (v is Array && !f.FieldType.GetElementType().IsPrimitive)
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++)
						{
							object e = a.GetValue(i);
							if (e != null && map.TryGetValue(e, out m)) a.SetValue(m, i);
						}
						f.SetValue(c, a);
					}
					else if (v is Array) f.SetValue(c, ((Array)v).Clone());
				}
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool active_self = true;
		Transform _transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] types) : this(name, Array.IndexOf(types, typeof(RectTransform)) >= 0)
		{
			foreach (Type t in types) if (t != typeof(RectTransform)) AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			_transform = rect ? new RectTransform() : new Transform();
			_transform.gameObject = this;
			components.Add(_transform);
			roots.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active_self; } }
		public bool activeInHierarchy { get { return active_self && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		/// <summary>
		/// No OnEnable or OnDisable is sent in this stub, unlike Unity, which calls them when the
		/// active state changes.
		/// </summary>
		public void SetActive(bool value) { active_self = value; if (value) awake_tree(); }
		// Awake runs once, when a behaviour is first active in the scene.
		internal void awake_tree()
		{
			if (!activeInHierarchy) return;
			foreach (MonoBehaviour m in _transform.GetComponentsInChildren<MonoBehaviour>(false))
				if (!m.awoken && !m.destroyed) { m.awoken = true; m.call("Awake"); }
		}
		public void SetActiveRecursively(bool value) { foreach (Transform t in _transform.GetComponentsInChildren<Transform>(true)) t.gameObject.active_self = value; }
		public bool CompareTag(string t) { return tag == t; }

		// Every scene object is found here: the host's objects and what Instantiate made.
		public static void clear_scene() { marked.Clear(); foreach (GameObject g in roots.ToArray()) DestroyImmediate(g); roots.Clear(); }
		internal static IEnumerable<GameObject> all_active()
		{
			foreach (GameObject r in roots.ToArray())
				foreach (Transform t in r.transform.GetComponentsInChildren<Transform>(false))
					yield return t.gameObject;
		}
		internal void destroy_tree()
		{
			foreach (Transform t in _transform.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.destroyed = true;
				foreach (Component c in t.gameObject.components) c.destroyed = true;
			}
			if (_transform.parent != null) _transform.parent.children.Remove(_transform);
			roots.Remove(this);
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject g in all_active())
			{
				if (g.name != path[path.Length - 1]) continue;
				Transform t = g.transform; int i = path.Length - 1;
				while (i > 0 && t.parent != null && t.parent.name == path[i - 1]) { t = t.parent; i--; }
				if (i == 0 && (!name.StartsWith("/") || t.parent == null)) return g;
			}
			return Host.on_missing_object != null ? Host.on_missing_object(name) : null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { foreach (GameObject g in all_active()) if (g.tag == tag) return g; return null; }
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { List<GameObject> r = new List<GameObject>(); foreach (GameObject g in all_active()) if (g.tag == tag) r.Add(g); return r.ToArray(); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			serialized_defaults(c);
			components.Add(c);
			if (c is MonoBehaviour && activeInHierarchy && !Host.loading) { ((MonoBehaviour)c).awoken = true; ((MonoBehaviour)c).call("Awake"); }
			return c;
		}
		// As the engine's serializer does: a public field of a [Serializable] class, an array or a
		// string is never null on a script.
		static void serialized_defaults(Component c)
		{
			if (c is MonoBehaviour) serialized_defaults(c, 0);
		}
		static void serialized_defaults(object o, int depth)
		{
			foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.IsInitOnly) continue;
				Type t = f.FieldType;
				object v = f.GetValue(o);
				if (v == null)
				{
					if (t == typeof(string)) v = "";
					else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
						v = Activator.CreateInstance(t);
					f.SetValue(o, v);
				}
				if (v != null && depth < 3 && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t))
					serialized_defaults(v, depth + 1);
			}
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T) return (T)(object)c;
			if (Host.on_missing_component != null && typeof(Component).IsAssignableFrom(typeof(T)))
			{
				Component m = Host.on_missing_component(this, typeof(T));
				if (m != null) return (T)(object)m;
			}
			return default(T);
		}
		public Component GetComponent(string type) { foreach (Component c in components) if (c.GetType().Name == type) return c; return null; }
		public T[] GetComponents<T>() { List<T> r = new List<T>(); foreach (Component c in components) if (c is T) r.Add((T)(object)c); return r.ToArray(); }
		public Component[] GetComponents(Type type) { return components.FindAll(type.IsInstanceOfType).ToArray(); }
		public T GetComponentInChildren<T>() { return _transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return _transform.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _transform.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _transform.GetComponentInParent<T>(); }

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool got = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) got |= ((MonoBehaviour)c).call_message(method, value);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void SendMessageUpwards(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options argument is ignored, so no error is logged when nothing receives the
			// message, unlike Unity with RequireReceiver.
			for (Transform t = _transform; t != null; t = t.parent) t.gameObject.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}
		public void BroadcastMessage(string method) { BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object value) { BroadcastMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options)
		{
			bool got = false;
			foreach (MonoBehaviour m in _transform.GetComponentsInChildren<MonoBehaviour>(false))
				got |= m.call_message(method, value);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + method + " has no receiver!");
		}
	}

	public class Component : Object
	{
		// A copy made by Instantiate gets its own state where the engine gives it one.
		internal virtual void on_clone() { }
		GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public bool CompareTag(string t) { return _gameObject.tag == t; }
		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string method) { _gameObject.SendMessage(method); }
		public void SendMessage(string method, object value) { _gameObject.SendMessage(method, value); }
		public void SendMessage(string method, object value, SendMessageOptions options) { _gameObject.SendMessage(method, value, options); }
		public void SendMessage(string method, SendMessageOptions options) { _gameObject.SendMessage(method, null, options); }
		public void BroadcastMessage(string method) { _gameObject.BroadcastMessage(method); }
		public void BroadcastMessage(string method, object value) { _gameObject.BroadcastMessage(method, value); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options) { _gameObject.BroadcastMessage(method, value, options); }
		public void BroadcastMessage(string method, SendMessageOptions options) { _gameObject.BroadcastMessage(method, null, options); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { public float seconds; public WaitForSeconds(float s) { seconds = s; } }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class Coroutine : YieldInstruction { internal IEnumerator routine; }

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;
		class invoke_entry { public string method; public float time; public float repeat; }
		List<invoke_entry> invokes = new List<invoke_entry>();
		List<Coroutine> routines = new List<Coroutine>();
		internal override void on_clone() { invokes = new List<invoke_entry>(); routines = new List<Coroutine>(); }

		// Calls a method of this behaviour by name, private ones included, as the engine does.
		public bool call(string method, object value = null) { return call_message(method, value); }
		internal bool started, awoken;
		static Dictionary<(Type, string, Type), MethodInfo> receivers = new Dictionary<(Type, string, Type), MethodInfo>();
		static MethodInfo receiver(Type type, string method, object value)
		{
			var key = (type, method, value == null ? null : value.GetType());
			MethodInfo found;
			if (receivers.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != method) continue;
					ParameterInfo[] p = m.GetParameters();
					if (p.Length > 1) continue;
					if (p.Length == 1 && value != null && !p[0].ParameterType.IsInstanceOfType(value)) continue;
					found = m;
					break;
				}
			receivers[key] = found;
			return found;
		}
		internal bool call_message(string method, object value)
		{
			MethodInfo m = receiver(GetType(), method, value);
			if (m == null) return false;
			object r;
			try { r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value }); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (r is IEnumerator) StartCoroutine((IEnumerator)r);
			return true;
		}

		public void Invoke(string method, float time) { invokes.Add(new invoke_entry { method = method, time = Time.time + time, repeat = -1 }); }
		public void InvokeRepeating(string method, float time, float repeat) { invokes.Add(new invoke_entry { method = method, time = Time.time + time, repeat = repeat }); }
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string method) { invokes.RemoveAll(e => e.method == method); }
		public bool IsInvoking(string method) { return invokes.Exists(e => e.method == method); }
		public bool IsInvoking() { return invokes.Count > 0; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine };
			routines.Add(c);
			step(c);
			return c;
		}
		/// <summary>
		/// Returns null in this stub, unlike Unity, which returns a Coroutine for the started
		/// routine.
		/// </summary>
		public Coroutine StartCoroutine(string method) { call_message(method, null); return null; }
		public void StopCoroutine(IEnumerator routine) { routines.RemoveAll(c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { routines.Remove(routine); }
		public void StopAllCoroutines() { routines.Clear(); }
		float wait_until;
		void step(Coroutine c)
		{
			if (!c.routine.MoveNext()) { routines.Remove(c); return; }
			// One wait_until is shared by all coroutines of this behaviour, so a WaitForSeconds in
			// one holds back the others, unlike Unity, where each coroutine waits on its own.
			if (c.routine.Current is WaitForSeconds) wait_until = Time.time + ((WaitForSeconds)c.routine.Current).seconds;
		}

		// The host's part of a frame for this behaviour: its due Invokes and its coroutines.
		public void run_timers()
		{
			foreach (invoke_entry e in invokes.ToArray())
			{
				if (e.time > Time.time) continue;
				if (e.repeat >= 0) e.time += Math.Max(e.repeat, 1e-4f); else invokes.Remove(e);
				call_message(e.method, null);
			}
			if (Time.time >= wait_until)
				foreach (Coroutine c in routines.ToArray()) step(c);
		}

		public static void print(object message) { Debug.Log(message); }
	}

	// The host's loop, as the engine runs a frame: Start once, before any of the Update methods, then Update and LateUpdate on every
	// active, enabled behaviour, with its due Invokes and coroutines.
	public static class Host
	{
		static List<MonoBehaviour> behaviours()
		{
			List<MonoBehaviour> r = new List<MonoBehaviour>();
			foreach (GameObject g in GameObject.all_active())
				foreach (Component c in g.components)
					if (c is MonoBehaviour && ((MonoBehaviour)c).enabled) r.Add((MonoBehaviour)c);
			return r;
		}
		// While a scene loads, Awake waits until every object of it is there (Host.start).
		public static bool loading;
		public static void start()
		{
			loading = false;
			foreach (GameObject g in GameObject.roots.ToArray()) g.awake_tree();
			foreach (MonoBehaviour m in behaviours())
				if (!m.started && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy) { m.started = true; m.call("Start"); }
		}
		public static void frame(float dt)
		{
			Time.step(dt);
			start();
			foreach (MonoBehaviour m in behaviours()) if (!m.destroyed && m.gameObject.activeInHierarchy) { m.call("Update"); m.run_timers(); }
			// One made or shown during Update starts before its first LateUpdate.
			start();
			foreach (MonoBehaviour m in behaviours()) if (!m.destroyed && m.gameObject.activeInHierarchy) m.call("LateUpdate");
			Object.destroy_marked();
			Input.end_frame();
		}
		// A host that builds its scene as the scripts look it up (the tests) answers these: an
		// object, a child or a component that is not there yet. Unset, a lookup finds nothing, as
		// in the engine.
		public static Func<string, GameObject> on_missing_object;
		public static Func<Transform, string, Transform> on_missing_child;
		public static Func<GameObject, Type, Component> on_missing_component;

		// A new scene: no objects, the clock and the host's requests back at their start.
		public static void reset()
		{
			on_missing_object = null; on_missing_child = null; on_missing_component = null; loading = false;
			GameObject.clear_scene();
			Time.time = Time.realtimeSinceStartup = Time.unscaledTime = Time.timeSinceLevelLoad = 0; Time.timeScale = 1; Time.frameCount = 0;
			Application.level_requested = null; Application.urls_opened.Clear(); Application.quit_requested = false;
			Input.keys_held.Clear(); Input.end_frame(); Input.touches = new Touch[0]; Input.mouse_buttons = new bool[3];
		}
	}
}
