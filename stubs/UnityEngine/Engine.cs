// Stand-in for the Unity engine: the host's side (player loop, scheduler, destroy queue, cloning, prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		class Timer { public double due; public float rate; public MonoBehaviour owner; public string method; public Object target; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static List<Action> later = new List<Action>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int frame;
		const double Eps = 1e-5;

		// Host side: what the scripts asked of the platform.
		public static readonly List<string> OpenedURLs = new List<string>();
		// Host side: set when a script called Application.Quit.
		public static bool QuitRequested;
		// Host side: scene names by build index, for SceneManager.LoadScene(int).
		public static string[] BuildScenes = new string[0];

		// Host side: one frame of the player loop, deltaTime seconds long.
		public static void Step(float deltaTime)
		{
			List<Action> now = later;
			later = new List<Action>();
			foreach (Action a in now) Guard(a);
			frame++;
			Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
			Time.now += deltaTime;
			List<Behaviour> all = objects.Where(InScene).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
			foreach (Behaviour b in all)
				if (b.live && !b.started && !b.doomed) { b.started = true; Call(b, "Start"); }
			// A Step runs only Start, Update, OnAnimatorMove, Invoke timers, coroutines and
			// LateUpdate. No FixedUpdate, physics or trigger messages are sent, which Unity would
			// send.
			Each(all, "Update");
			foreach (Behaviour b in all)
				if (b.live && b.started && !b.doomed && !(b is Animator) && b.GetComponent<Animator>() is Animator an && an.live) Call(b, "OnAnimatorMove");
			foreach (Timer t in timers.ToArray())
				while (t.due <= Time.now + Eps && timers.Contains(t))
				{
					if (t.rate <= 0f) timers.Remove(t); else t.due += t.rate;
					if (t.method == null) doomed.Add(t.target); else Call(t.owner, t.method);
				}
			// Any yielded value other than WaitForSeconds or a waiting CustomYieldInstruction
			// resumes on the next frame at this point, before LateUpdate. Unity resumes
			// WaitForEndOfFrame after rendering and WaitForFixedUpdate after physics.
			foreach (Coroutine c in coroutines.ToArray())
				if (c.frame < frame && coroutines.Contains(c) && (c.wait is WaitForSeconds ? c.until <= Time.now + Eps : !(c.wait is CustomYieldInstruction y) || !y.keepWaiting))
					Resume(c);
			Each(all, "LateUpdate");
			while (doomed.Count > 0) { Object o = doomed[0]; doomed.RemoveAt(0); DestroyNow(o); }
			Input.EndFrame();
		}

		static void Each(List<Behaviour> all, string message)
		{
			foreach (Behaviour b in all) if (b.live && b.started && !b.doomed) Call(b, message);
		}

		// Host side: clears the scene, prefabs, time, input, prefs and what was recorded.
		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
			objects.Clear(); prefabs.Clear(); later.Clear(); doomed.Clear(); timers.Clear(); coroutines.Clear();
			frame = 0;
			Time.now = Time.levelStart = 0; Time.deltaTime = Time.unscaledDeltaTime = 0f;
			Input.Clear();
			PlayerPrefs.prefs.Clear();
			OpenedURLs.Clear(); QuitRequested = false; BuildScenes = new string[0];
			SceneManager.active = default(Scene);
			Screen.orientation = default(ScreenOrientation);
			Cursor.lockState = CursorLockMode.None;
			Application.ClearLog();
			Resetting?.Invoke();
		}
		// Other stand-ins clear their static state here.
		internal static event Action Resetting;

		// Host side: a new prefab root, outside the scene (no messages, not found), for Resources.Load(name).
		// Parent new children to it before adding their components.
		public static GameObject Prefab(string name)
		{
			GameObject g = new GameObject(name) { prefab = true };
			prefabs[name] = g;
			return g;
		}

		// Host side: input. Keys by Unity's names ("k", "0", "escape", "left shift") or KeyCode; mouse buttons 0, 1, 2.
		public static void SetKey(string name, bool down) { Input.Set(name, down); }
		public static void SetKey(KeyCode key, bool down) { Input.Set(Input.Name(key), down); }
		public static void SetMouseButton(int button, bool down) { Input.Set("mouse " + button, down); }
		// Host side: "Mouse X"/"Mouse Y" and the scroll last one frame; other axes stay.
		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
		public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }
		public static Vector2 MouseScroll { get { return Input.mouseScrollDelta; } set { Input.mouseScrollDelta = value; } }

		// Live objects of the scene (not prefabs, not destroyed), active and inactive.
		internal static IEnumerable<GameObject> SceneObjects { get { return objects.Where(InScene).ToList(); } }
		// Runs at the start of the next Step.
		internal static void Later(Action a) { later.Add(a); }

		internal static bool InScene(GameObject g)
		{
			Transform t = g.transform;
			while (t.p != null) t = t.p;
			return !g.destroyed && !t.go.prefab;
		}

		// Brings a behaviour's messages up to date with its object's state: Awake, OnEnable, OnDisable.
		internal static void Sync(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) if (c is Behaviour b) Sync(b);
			foreach (Transform t in g.transform.children.ToArray()) Sync(t.go);
		}
		internal static void Sync(Behaviour b)
		{
			bool act = !b.doomed && InScene(b.go) && b.go.activeInHierarchy;
			if (act && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
			bool live = act && b.enabled;
			if (live != b.live) { b.live = live; Call(b, live ? "OnEnable" : "OnDisable"); }
			if (!act) StopCoroutines(b);
		}

		// Calls a message by name at any visibility; a returned IEnumerator runs as a coroutine.
		internal static void Call(Component c, string name, object arg = null)
		{
			Type type = c.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = m;
			}
			if (m == null) return;
			object r = null;
			Guard(() => r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }));
			// Any message that returns an IEnumerator becomes a coroutine, Update included; Unity
			// reports an error for an Update coroutine.
			if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
		}

		// As Unity does, an exception in a script is logged and the frame goes on.
		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception x)
			{
				if (x is TargetInvocationException && x.InnerException != null) x = x.InnerException;
				Debug.Write(x.GetType().Name + ": " + x.Message, x.StackTrace, LogType.Exception);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator routine)
		{
			if (!m.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = m, routine = routine };
			coroutines.Add(c);
			Resume(c);
			return c;
		}
		internal static void StopCoroutines(Component m) { coroutines.RemoveAll(c => ReferenceEquals(c.owner, m)); }
		static void Resume(Coroutine c)
		{
			bool more = false;
			Guard(() => more = c.routine.MoveNext());
			if (!more) { coroutines.Remove(c); return; }
			c.wait = c.routine.Current;
			c.frame = frame;
			if (c.wait is WaitForSeconds w) c.until = Time.now + w.seconds;
		}

		internal static void Invoke(MonoBehaviour m, string method, float time, float rate)
		{
			timers.Add(new Timer { due = Time.now + time, rate = rate, owner = m, method = method });
		}

		internal static void Destroy(Object o, float t)
		{
			if (ReferenceEquals(o, null)) return;
			if (t > 0f) { timers.Add(new Timer { due = Time.now + t, target = o }); return; }
			if (o is Component c) c.doomed = true;
			doomed.Add(o);
		}
		static void DestroyNow(Object o)
		{
			// Destroying a Transform is silently ignored here, while Unity logs an error for it.
			if (o.destroyed || o is Transform) return;
			if (o is GameObject g)
			{
				List<GameObject> tree = new List<GameObject>();
				Tree(g, tree);
				foreach (GameObject x in tree) foreach (Component c in x.components.ToArray()) Kill(c);
				if (g.transform.p != null) g.transform.p.children.Remove(g.transform);
				g.transform.p = null;
				foreach (GameObject x in tree) { x.destroyed = true; objects.Remove(x); }
			}
			else if (o is Component c) { Kill(c); c.go.components.Remove(c); }
			else o.destroyed = true;
		}
		static void Tree(GameObject g, List<GameObject> tree)
		{
			tree.Add(g);
			foreach (Transform t in g.transform.children) Tree(t.go, tree);
		}
		static void Kill(Component c)
		{
			c.doomed = true;
			if (c is Behaviour b)
			{
				if (b.live) { b.live = false; Call(b, "OnDisable"); }
				if (b.awoken) Call(b, "OnDestroy");
			}
			c.destroyed = true;
			StopCoroutines(c);
			timers.RemoveAll(x => ReferenceEquals(x.owner, c));
		}

		// Instantiate: clones the whole hierarchy; a component original returns its clone's counterpart.
		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.go;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, null, map);
			foreach (KeyValuePair<object, object> kv in map) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
			root.name = src.name + "(Clone)";
			root.transform.position = position ?? src.transform.position;
			root.transform.rotation = position.HasValue ? rotation : src.transform.rotation;
			Sync(root);
			return (Object)map[original];
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			g.tag = src.tag; g.layer = src.layer; g.active = src.active;
			map[src] = g;
			map[src.transform] = g.transform;
			if (parent != null) { g.transform.p = parent; parent.children.Add(g.transform); }
			foreach (Component c in src.components.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.go = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform t in src.transform.children) CloneTree(t.go, g.transform, map);
			return g;
		}
		// Scripts: Unity's serialised fields (public); engine classes: every field.
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					// Private fields marked SerializeField are not copied here, though Unity's
					// Instantiate copies them.
					if (!engine && !f.IsPublic) continue;
					if (CopyValue(f.GetValue(from), map, engine, out object v)) f.SetValue(to, v);
				}
			}
		}
		static bool CopyValue(object v, Dictionary<object, object> map, bool engine, out object r)
		{
			r = v;
			if (v == null || v is string) return true;
			if (v is Object o) { if (map.TryGetValue(o, out object m)) r = m; return true; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum) return true;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) if (CopyValue(a.GetValue(i), map, engine, out object e)) n.SetValue(e, i);
				r = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, engine, out object x) ? x : null);
				r = n;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly || engine && !t.IsValueType && t.Assembly == typeof(Object).Assembly)
			{
				r = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
					? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
				CopyFields(v, r, map);
				return true;
			}
			return engine || t.IsValueType;
		}
	}
}
