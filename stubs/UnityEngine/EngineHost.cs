// Stand-in for the Unity engine's player loop (UnityEngine): not part of Unity. EngineHost is the host's door
// into the stand-in: scene loading, the 1/60 s frame (Start, Update, coroutines, animation, triggers, OnGUI,
// destroys, a pending level load), messages found by reflection, Instantiate's tree cloning, injected input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static Func<string, bool> SceneBuilder;
		public static Action<string> SceneLoaded;
		public static Action<string> Print = s => Console.WriteLine(s);   // where stand-ins report (ads, logs)
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static Vector3 Acceleration = new Vector3(0, 0, -1);
		public static string LoadedScene { get; private set; } = "";
		public static IEnumerable<GameObject> Objects => objs.Where(g => !g.dead).ToList();
		public static List<string> GuiShown { get; } = new List<string>();

		internal static List<GameObject> objs = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static GameObject owner;
		internal static bool building;
		internal static string pendingLevel;
		internal static long frame;
		internal static bool suspended;   // in the background: the clock runs, frames don't
		internal static readonly Dictionary<long, List<Touch>> touches = new Dictionary<long, List<Touch>>();
		internal static readonly Dictionary<long, List<KeyCode>> keys = new Dictionary<long, List<KeyCode>>();
		internal static readonly List<string> guiPress = new List<string>();

		public static void Reset(string prefsPath, int seed)
		{
			foreach (GameObject g in objs.ToArray()) if (g.transform.parent == null) try { Kill(g); } catch (Exception) { }
			objs.Clear(); doomed.Clear(); routines.Clear(); touches.Clear(); keys.Clear(); guiPress.Clear(); GuiShown.Clear();
			pendingLevel = null; building = false; suspended = false; frame = 0; LoadedScene = "";
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork; Acceleration = new Vector3(0, 0, -1);
			Time.Reset(); Input.Clear(); Collider.touching.Clear(); Random.InitState(seed); PlayerPrefs.Bind(prefsPath);
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject g in objs.ToArray()) if (!g.dead && g.transform.parent == null && !g.keep) Kill(g);
			doomed.RemoveAll(o => o.dead);
			LoadedScene = name;
			building = true;
			bool known;
			try { known = SceneBuilder != null && SceneBuilder(name); }
			finally { building = false; }
			var fresh = objs.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).Where(c => !c.awoken).ToList();
			foreach (Component c in fresh) if (!c.dead && c.gameObject.activeInHierarchy && !c.awoken) { c.awoken = true; c.OnWake(); }
			foreach (Component c in fresh) if (!c.dead && c.awoken && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) c.OnEnabled();
			FlushDestroys();
			if (known) SceneLoaded?.Invoke(name);
		}

		public static void Frame()
		{
			if (suspended) { Time.Advance(true); return; }
			frame++;
			Time.Advance();
			Input.BeginFrame();
			var live = Live<Behaviour>();
			foreach (Behaviour b in live) if (Runs(b) && !b.started) Begin(b);
			foreach (Behaviour b in live)
				if (Runs(b)) { if (!b.started) Begin(b); if (b is MonoBehaviour m) Send(m, Msg.Update); }
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.owner.dead || !co.owner.gameObject.activeInHierarchy) { routines.Remove(co); continue; }
				if (routines.Contains(co) && co.Ready && !co.Step()) { co.done = true; routines.Remove(co); }
			}
			foreach (Animation a in Live<Animation>()) if (Runs(a)) a.Advance(Time.deltaTime);
			Collider.CheckTriggers(Live<Collider>());
			GuiShown.Clear();
			GUI.pressed = new List<string>(guiPress); guiPress.Clear();
			foreach (MonoBehaviour m in Live<MonoBehaviour>()) if (Runs(m)) Send(m, Msg.OnGUI);
			GUI.pressed = null;
			FlushDestroys();
			if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; LoadScene(l); }
		}

		// Sends OnApplicationPause(pause) to every running behaviour (the app going to or back from the background);
		// in the background, frames only advance the real clock.
		public static void ApplicationPause(bool pause)
		{
			suspended = pause;
			foreach (MonoBehaviour m in Live<MonoBehaviour>()) if (Runs(m)) Send(m, Msg.OnApplicationPause, pause);
		}

		public static void MakePrefab(GameObject root)
		{
			foreach (Transform t in Tree(root.transform)) { t.gameObject.prefab = true; objs.Remove(t.gameObject); }
		}

		public static void Tap(Vector2 p)
		{
			Queue(touches, frame + 1, new Touch { position = p, phase = TouchPhase.Began });
			Queue(touches, frame + 2, new Touch { position = p, phase = TouchPhase.Ended });
		}
		public static void Swipe(Vector2 from, Vector2 delta)
		{
			Queue(touches, frame + 1, new Touch { position = from, phase = TouchPhase.Began });
			Queue(touches, frame + 2, new Touch { position = from + delta, deltaPosition = delta, phase = TouchPhase.Moved });
			Queue(touches, frame + 3, new Touch { position = from + delta, phase = TouchPhase.Ended });
		}
		public static void Key(KeyCode key) => Queue(keys, frame + 1, key);
		public static void Gui(string label) => guiPress.Add(label);
		static void Queue<T>(Dictionary<long, List<T>> d, long f, T v)
		{
			if (!d.TryGetValue(f, out var l)) d[f] = l = new List<T>();
			l.Add(v);
		}

		// ---- lifecycle ----
		internal static List<T> Live<T>() where T : Component =>
			objs.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToList();
		static bool Runs(Behaviour b) => !b.dead && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
		static void Begin(Behaviour b)
		{
			b.started = true;
			if (b is MonoBehaviour m && Messages(m.GetType())[(int)Msg.Start] is MethodInfo s)
			{
				object r = Call(m, s, null);
				if (r is IEnumerator e) m.StartCoroutine(e);
			}
		}
		internal static void Wake(Component c)
		{
			if (!c.awoken) { c.awoken = true; c.OnWake(); }
			if (!c.dead && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) c.OnEnabled();
		}
		internal static IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(t.kids.ToList().SelectMany(Tree));

		internal static void ActiveChanged(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			if (was == now || g.prefab || building) return;
			foreach (Transform t in Tree(g.transform))
			{
				if (!ChainActive(t, g.transform)) continue;
				foreach (Component c in t.gameObject.comps.ToArray())
				{
					if (c.dead) continue;
					if (now) Wake(c);
					else if (c.awoken && (!(c is Behaviour b) || b.enabled)) c.OnDisabled();
				}
			}
			if (!now) routines.RemoveAll(co => co.owner.gameObject == g || co.owner.transform.IsChildOf(g.transform));
		}

		static bool ChainActive(Transform t, Transform top)
		{
			for (; t != top; t = t.par) if (!t.gameObject.active) return false;
			return true;
		}

		internal static void Kill(Object o)
		{
			if (o.dead) return;
			if (o is GameObject g)
			{
				bool act = g.activeInHierarchy;
				g.transform.par?.kids.Remove(g.transform);
				g.transform.par = null;
				foreach (Transform t in Tree(g.transform).Reverse())
				{
					foreach (Component c in t.gameObject.comps.ToArray()) End(c, act && t.gameObject.activeInHierarchy);
					t.gameObject.dead = true;
					objs.Remove(t.gameObject);
				}
			}
			else if (o is Component c && !(c is Transform)) { End(c, c.gameObject.activeInHierarchy); c.gameObject.comps.Remove(c); }
		}
		static void End(Component c, bool active)
		{
			if (c.dead) return;
			if (active && c.awoken && (!(c is Behaviour b) || b.enabled)) c.OnDisabled();
			if (c.awoken) c.OnDestroyed();
			c.dead = true;
			routines.RemoveAll(co => co.owner == (object)c);
		}
		internal static void FlushDestroys()
		{
			while (doomed.Count > 0) { var l = doomed.ToArray(); doomed.Clear(); foreach (Object o in l) Kill(o); }
		}

		// ---- messages ----
		internal enum Msg { Awake, Start, Update, OnGUI, OnEnable, OnDisable, OnDestroy, OnApplicationPause, OnTriggerEnter, OnTriggerExit }
		static readonly Dictionary<Type, MethodInfo[]> cache = new Dictionary<Type, MethodInfo[]>();
		static MethodInfo[] Messages(Type type)
		{
			if (cache.TryGetValue(type, out var ms)) return ms;
			ms = new MethodInfo[10];
			for (int i = 0; i < ms.Length; i++)
			{
				Type arg = i == (int)Msg.OnApplicationPause ? typeof(bool) : i >= (int)Msg.OnTriggerEnter ? typeof(Collider) : null;
				for (Type t = type; t != typeof(MonoBehaviour) && ms[i] == null; t = t.BaseType)
					ms[i] = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == ((Msg)i).ToString() && m.GetParameters().Select(p => p.ParameterType)
							.SequenceEqual(arg == null ? Type.EmptyTypes : new[] { arg }));
			}
			return cache[type] = ms;
		}
		internal static void Send(MonoBehaviour m, Msg msg, object arg = null)
		{
			if (Messages(m.GetType())[(int)msg] is MethodInfo mi) Call(m, mi, arg == null ? null : new[] { arg });
		}
		static object Call(object target, MethodInfo mi, object[] args)
		{
			try { return mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Report(e); return null; }
		}
		// A script's exception is printed and the frame goes on, as in Unity.
		public static void Report(Exception e)
		{
			string at = e.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("at ")) ?? "";
			Print("exception: " + e.GetType().Name + ": " + e.Message + " " + at);
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneNode(src.transform, null, map).gameObject;
			foreach (var kv in map.ToList()) if (kv.Key is Component c) CopyFields(c, kv.Value, map);
			copy.name = src.name + "(Clone)";
			copy.transform.lp = src.transform.position;
			copy.transform.lr = src.transform.rotation;
			if (!building) foreach (Transform t in Tree(copy.transform))
				if (t.gameObject.activeInHierarchy) foreach (Component c in t.gameObject.comps.ToArray()) if (!c.dead) Wake(c);
			return (Object)map[original];
		}
		static Transform CloneNode(Transform t, Transform parent, Dictionary<object, object> map)
		{
			GameObject o = t.gameObject, g = new GameObject(o.name) { tag = o.tag, layer = o.layer, active = o.active };
			map[o] = g;
			map[t] = g.transform;
			foreach (Component c in o.comps) if (!(c is Transform) && !c.dead) map[c] = g.Attach(c.GetType());
			if (parent != null) { g.transform.par = parent; parent.kids.Add(g.transform); }
			foreach (Transform k in t.kids) if (!k.dead) CloneNode(k, g.transform, map);
			return g.transform;
		}
		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType))
						f.SetValue(to, Remap(f.GetValue(from), map, depth));
		}
		static bool Serializable(Type t) =>
			t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| (t.IsValueType && t.Namespace == "UnityEngine")
			|| (t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType()))
			|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]))
			|| (!t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& !(t.Namespace ?? "").StartsWith("System"));
		static object Remap(object v, Dictionary<object, object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var c) ? c : o;
				case string _: return v;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map, depth), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) nl.Add(Remap(e, map, depth));
					return nl;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Namespace == "UnityEngine") || depth > 7) return v;
			object n = t.IsValueType ? v : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, n, map, depth + 1);
			return n;
		}
	}
}
