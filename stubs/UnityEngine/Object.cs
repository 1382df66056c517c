// Stand-in for the Unity engine (UnityEngine): Object (null-equal once destroyed, Destroy at the end of the
// frame, Instantiate of whole trees, DontDestroyOnLoad, FindObjectOfType), GameObject and the field attributes.
// Not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool dead;
		string _name = "";
		public virtual string name { get => _name; set => _name = value ?? ""; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.dead, bn = b is null || b.dead;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.dead;
		public override bool Equals(object o) => o is Object u ? this == u : o == null && dead;
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// The type is printed by its short name here, as in "Player (GameObject)", unlike Unity,
		/// which prints the full type name with its namespace, as in "Player
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object o) { if (o) EngineHost.doomed.Add(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}
		public static Object Instantiate(Object original) => EngineHost.Clone(original);
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => EngineHost.objs.Where(g => g.activeInHierarchy)
			.SelectMany(g => type.IsInstanceOfType(g) ? new Object[] { g } : g.comps.Where(c => type.IsInstanceOfType(c) && !c.dead).ToArray<Object>()).ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool active = true, prefab, keep;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Attach(typeof(Transform));
			EngineHost.objs.Add(this);
		}
		public bool activeSelf => active;
		public bool activeInHierarchy => !dead && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			EngineHost.ActiveChanged(this, was);
		}

		internal Component Attach(Type t)
		{
			EngineHost.owner = this;
			try { var c = (Component)Activator.CreateInstance(t, true); comps.Add(c); return c; }
			finally { EngineHost.owner = null; }
		}
		public Component AddComponent(Type t)
		{
			if (t == typeof(ParticleSystem) && GetComponent(typeof(Renderer)) == null) AddComponent(typeof(ParticleSystemRenderer));
			Component c = Attach(t);
			if (!prefab && !EngineHost.building && activeInHierarchy) EngineHost.Wake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component GetComponent(Type t) => comps.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.dead);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component[] GetComponents(Type t) => comps.Where(c => t.IsInstanceOfType(c) && !c.dead).ToArray();
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false)
		{
			var list = new List<Component>();
			void Walk(Transform tr)
			{
				if (!includeInactive && !tr.gameObject.activeInHierarchy) return;
				list.AddRange(tr.gameObject.GetComponents(t));
				foreach (Transform k in tr.kids.ToArray()) Walk(k);
			}
			Walk(transform);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Animation animation => GetComponent<Animation>();
		public Renderer renderer => GetComponent<Renderer>();

		// Name or path ("a/b/c", "/root/b") among active scene objects, first made first.
		public static GameObject Find(string path)
		{
			string[] seg = path.Split('/');
			bool rooted = path.StartsWith("/");
			foreach (GameObject g in EngineHost.objs)
			{
				if (!g.activeInHierarchy || g.name != seg[seg.Length - 1]) continue;
				Transform t = g.transform; int i = seg.Length - 2;
				for (; i >= (rooted ? 1 : 0) && t.parent != null && t.parent.name == seg[i]; i--) t = t.parent;
				if (i < (rooted ? 1 : 0) && (!rooted || t.parent == null)) return g;
			}
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
