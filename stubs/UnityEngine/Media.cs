// Stand-in for the Unity engine (UnityEngine): legacy Animation (clips with a length, advanced by scaled time),
// silent AudioSource/AudioClip, Camera projection, trigger colliders, and renderers/particles as plain
// objects (no renderer). Not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		// Not Unity (its clips come from assets): a clip of that length.
		public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default) { this.name = name; this.length = length; this.wrapMode = wrapMode; }
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1;
		public WrapMode wrapMode;
		[NonSerialized] internal bool playing;
		[NonSerialized] float t;
		public float time { get => t; set => t = value; }
		public float length => clip != null ? clip.length : 0;
	}

	public class Animation : Behaviour
	{
		[SerializeField] internal List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
		public void AddClip(AnimationClip c, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = c, wrapMode = c.wrapMode });
			if (clip == null) clip = c;
		}
		// Not Unity: a clip of that length, for scene builders.
		public AnimationState AddClip(string name, float length, WrapMode wrap = WrapMode.Default)
		{
			AddClip(new AnimationClip(name, length, wrap), name);
			return this[name];
		}
		public bool isPlaying => states.Any(s => s.playing);
		public bool IsPlaying(string name) => this[name]?.playing ?? false;
		public bool Play() => clip != null && Play(states.FirstOrDefault(s => s.clip == clip)?.name ?? clip.name);
		public bool Play(string name)
		{
			AnimationState st = this[name];
			if (st == null) return false;
			foreach (AnimationState s in states) if (s != st) { s.playing = false; s.time = 0; }
			if (!st.playing) { st.time = 0; st.playing = true; }
			return true;
		}
		public void Stop() { foreach (AnimationState s in states) { s.playing = false; s.time = 0; } }
		internal override void OnEnabled() { if (playAutomatically && clip != null) Play(); }
		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.Where(s => s.playing).ToList())
			{
				s.time += dt * s.speed;
				WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (w == WrapMode.Loop) { if (s.length > 0) s.time = Mathf.Repeat(s.time, s.length); }
				else if (w == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0, s.length);
				else if (w != WrapMode.PingPong && (s.time >= s.length || s.time < 0)) { s.playing = false; s.time = 0; }
			}
		}
	}

	public class AudioClip : Object
	{
		public float length { get; }
		// Not Unity: a silent clip of that length.
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	// Silent: plays in real time (as audio does while the game is paused); isPlaying until the clip's end.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, playOnAwake = true;
		[NonSerialized] double start = double.NaN;   // real time the clip starts (after a delay)
		public bool isPlaying
		{
			get
			{
				if (double.IsNaN(start) || clip == null) return false;
				if (!loop && Time.realtimeSinceStartup - start >= clip.length) start = double.NaN;
				return !double.IsNaN(start);
			}
		}
		public void Play() => start = Time.realtimeSinceStartup;
		public void PlayDelayed(float delay) => start = Time.realtimeSinceStartup + delay;
		public void Stop() => start = double.NaN;
		internal override void OnEnabled() { if (playOnAwake && clip != null) Play(); }
		internal override void OnDisabled() => Stop();
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float aspect => (float)Screen.width / Screen.height;
		// Perspective from the camera's transform, looking down its +z.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * (Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z);
			return new Vector3(0.5f + l.x / (h * aspect) * 0.5f, 0.5f + l.y / h * 0.5f, l.z);
		}
	}

	public class Renderer : Component { public bool enabled = true; }
	public class ParticleSystemRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float startWidth = 1, endWidth = 1; }

	// Plays (looping) from Play until Stop or Pause; a ParticleSystemRenderer comes with it.
	public class ParticleSystem : Component
	{
		public float startSize = 1, emissionRate = 10;
		public bool playOnAwake = true;
		[NonSerialized] bool playing, paused;
		public bool isPlaying => playing && !paused;
		public void Play() { playing = true; paused = false; }
		public void Stop() { playing = paused = false; }
		public void Pause() { paused = playing; }
		public void Clear() { }
		public void Simulate(float t) { }
		internal override void OnEnabled() { if (playOnAwake && !playing) Play(); }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// After the frame's Updates: an enabled SphereCollider overlapping a trigger gets OnTriggerEnter/Exit
		// (and so does the trigger's object).
		internal static void CheckTriggers(List<Collider> live)
		{
			var on = live.Where(c => c.enabled && !c.dead).ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach (SphereCollider s in on.OfType<SphereCollider>().Where(c => !c.isTrigger))
			{
				// Checked on the frame before too: tested along the way it moved since (as a Rigidbody with continuous
				// collision detection), so a fast ball can't pass a thin trigger between two frames.
				Vector3 at = s.transform.TransformPoint(s.center), from = s.lastFrame == EngineHost.frame - 1 ? s.lastCentre : at;
				float r = s.WorldRadius;
				int n = 1 + (int)(Vector3.Distance(from, at) / Mathf.Max(r, 0.01f));
				(s.lastCentre, s.lastFrame) = (at, EngineHost.frame);
				foreach (Collider t in on.Where(c => c.isTrigger && c.gameObject != s.gameObject))
					for (int k = 1; k <= n; k++)
						if (t.Overlaps(Vector3.Lerp(from, at, (float)k / n), r)) { now.Add((s, t)); break; }
			}
			foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) Tell(p, EngineHost.Msg.OnTriggerEnter);
			foreach (var p in touching.Where(p => !now.Contains(p)).ToList())
				if (on.Contains(p.Item1) && on.Contains(p.Item2)) Tell(p, EngineHost.Msg.OnTriggerExit);
			touching = now;
		}
		static void Tell((Collider, Collider) p, EngineHost.Msg msg)
		{
			foreach (MonoBehaviour m in p.Item1.gameObject.GetComponents<MonoBehaviour>()) if (m.awoken && !m.dead) EngineHost.Send(m, msg, p.Item2);
			foreach (MonoBehaviour m in p.Item2.gameObject.GetComponents<MonoBehaviour>()) if (m.awoken && !m.dead) EngineHost.Send(m, msg, p.Item1);
		}
		internal virtual bool Overlaps(Vector3 c, float r) => false;
	}
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		[NonSerialized] internal Vector3 lastCentre;
		[NonSerialized] internal long lastFrame = -2;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
		internal override bool Overlaps(Vector3 c, float r) => Vector3.Distance(transform.TransformPoint(center), c) <= r + WorldRadius;
	}
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one, center;
		internal override bool Overlaps(Vector3 c, float r)
		{
			Vector3 l = transform.InverseTransformPoint(c) - center, h = size * 0.5f;
			Vector3 k = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
			return Vector3.Distance(transform.TransformPoint(k + center), c) <= r;
		}
	}
}
