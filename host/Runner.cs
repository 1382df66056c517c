// The runner: stands in for the engine's player. It resets the engine stand-in, builds scenes with the [Scene]
// builders, and runs typed commands (wait, press, tap, swipe, key, gui, show, network, tilt, background, repeat, quit);
// the tests drive it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Runner
{
	readonly string prefsPath;
	readonly TextWriter output;
	readonly int seed;
	/// <summary>
	/// Static, so every Runner shares one map; each Start rebuilds it, and the SceneBuilder closure
	/// reads it when a scene loads.
	/// </summary>
	static Dictionary<string, MethodInfo> scenes;

	// seed: Random's seed (the start takes one from the clock, the tests a fixed one).
	public Runner(string prefsPath, TextWriter output, int seed)
	{
		this.prefsPath = prefsPath;
		this.output = output;
		this.seed = seed;
	}

	// [Scene] builders of the host and of any loaded assembly that references it (the tests).
	static Dictionary<string, MethodInfo> Scenes()
	{
		// Assemblies are matched by simple name. If two builders carry the same scene name, the
		// one found last overwrites the earlier one.
		string host = typeof(Runner).Assembly.GetName().Name;
		var found = new Dictionary<string, MethodInfo>();
		foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			if (a == typeof(Runner).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == host))
				foreach (Type t in a.GetTypes())
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
						if (m.GetCustomAttribute<SceneAttribute>() is SceneAttribute s) found[s.Name] = m;
		return found;
	}

	public void Start(string scene = null)
	{
		scenes = Scenes();
		// The hooks below are assigned after Reset, so they are in place before the first
		// LoadScene runs.
		EngineHost.Reset(prefsPath, seed);
		EngineHost.Print = output.WriteLine;
		EngineHost.SceneBuilder = name =>
		{
			if (!scenes.TryGetValue(name, out MethodInfo m)) { output.WriteLine("unknown scene: " + name); return false; }
			// DoNotWrapExceptions lets a builder's own exception come through instead of a
			// TargetInvocationException, so Guard reports the real error.
			m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
			return true;
		};
		EngineHost.SceneLoaded = name => output.WriteLine("scene: " + name);
		// A null scene means "Boot". A failing load is reported, not thrown.
		Guard(() => EngineHost.LoadScene(scene ?? "Boot"));
	}

	/// <summary>
	/// Stops at the end of input, or at the first line for which Do returns false (quit).
	/// </summary>
	public void RunLines(TextReader input)
	{
		string line;
		while ((line = input.ReadLine()) != null) if (!Do(line)) break;
	}

	// Runs one command line; false on quit.
	public bool Do(string commandLine)
	{
		// Null becomes empty. Empty lines and lines starting with # do nothing and keep the loop
		// going.
		string line = (commandLine ?? "").Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		// A null separator splits on any whitespace, and RemoveEmptyEntries collapses runs of it.
		// rest keeps the inner spacing after the first word, so press and gui names may contain
		// spaces.
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string cmd = w[0].ToLowerInvariant(), rest = line.Substring(w[0].Length).Trim();
		switch (cmd)
		{
			case "quit": return false;
			case "wait" when w.Length == 2 && TryF(w[1], out float s):
				// Seconds become frames at 60 a second: "wait 0.5" gives 30 frames, and "wait
				// 0.01" gives 0.6, which rounds to 1.
				Frames((int)Math.Round(s * 60)); break;
			case "press" when rest.Length > 0: Guard(() => Press(rest)); break;
			case "tap" when w.Length == 1: EngineHost.Tap(Centre); Frames(2); break;
			case "tap" when w.Length == 3 && TryF(w[1], out float x) && TryF(w[2], out float y):
				EngineHost.Tap(new Vector2(x, y)); Frames(2); break;
			case "swipe" when w.Length == 3 && TryF(w[1], out float dx) && TryF(w[2], out float dy):
				EngineHost.Swipe(Centre, new Vector2(dx, dy)); Frames(3); break;
			case "key" when w.Length == 2:
				// Enum.TryParse also accepts plain integers such as "5" even when no key has that
				// value, so numeric text is rejected first.
				if (Enum.TryParse(w[1], true, out KeyCode k) && !int.TryParse(w[1], out _)) { EngineHost.Key(k); Frames(1); }
				else output.WriteLine("unknown key: " + w[1]);
				break;
			case "gui" when rest.Length > 0:
				EngineHost.Gui(rest); Frames(1);
				// GuiShown is checked after the frame, and an error line is written when no shown
				// GUI button carries that text.
				if (!EngineHost.GuiShown.Contains(rest)) output.WriteLine("no gui button: " + rest);
				break;
			case "show": Show(); break;
			case "network" when w.Length == 2 && (w[1] == "on" || w[1] == "off"):
				EngineHost.Reachability = w[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; break;
			// Only x is set; y stays 0 and z stays -1.
			case "tilt" when w.Length == 2 && TryF(w[1], out float ax): EngineHost.Acceleration = new Vector3(ax, 0, -1); break;
			case "background" when w.Length == 2 && (w[1] == "on" || w[1] == "off"): EngineHost.ApplicationPause(w[1] == "on"); break;
			case "repeat" when w.Length >= 3 && int.TryParse(w[1], out int n):
				// rest begins with the count, so cutting its length leaves the command: "repeat 3
				// tap 10 20" runs "tap 10 20" three times. A count of zero or less runs nothing,
				// and a quit inside ends the whole run.
				string inner = rest.Substring(w[1].Length).Trim();
				for (int i = 0; i < n; i++) if (!Do(inner)) return false;
				break;
			default: output.WriteLine("unknown command: " + line); break;
		}
		return true;
	}

	/// <summary>
	/// Half the screen size in floats, e.g. 800x600 gives (400, 300).
	/// </summary>
	static Vector2 Centre => new Vector2(Screen.width / 2f, Screen.height / 2f);
	/// <summary>
	/// InvariantCulture makes "0.5" parse the same under any locale.
	/// </summary>
	static bool TryF(string s, out float v) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);

	void Frames(int n)
	{
		// Each frame is guarded on its own, so an exception in one frame is reported and the
		// remaining frames still run.
		for (int i = 0; i < n; i++) Guard(EngineHost.Frame);
	}

	void Guard(Action a)
	{
		try { a(); }
		catch (Exception e) { EngineHost.Report(e); }
	}

	static bool Under(GameObject g, string name)
	{
		// Checks g itself and then each ancestor.
		for (Transform t = g.transform; t != null; t = t.parent) if (t.name == name) return true;
		return false;
	}

	// The newest active object named NAME with an enabled button or toggle, unless a blocker is up.
	void Press(string name)
	{
		var live = EngineHost.Objects.Where(g => g.activeInHierarchy).ToList();
		var hits = live.Where(g => g.name == name && (g.GetComponent<UIButton>() != null || g.GetComponent<UIToggle>() != null)).ToList();
		if (hits.Count == 0) { output.WriteLine("no button: " + name); return; }
		// The backdrop and the store's blocker let only the dialogs (panel depth 11, in front of both) through.
		if (live.Any(g => g.name == "black" || g.name == "goBlocker")) hits = hits.Where(g => Under(g, "panel_Dialog")).ToList();
		if (hits.Count == 0) { output.WriteLine("blocked: " + name); return; }
		// The last match in EngineHost.Objects order wins among those with an enabled button or
		// toggle.
		GameObject go = hits.LastOrDefault(g => g.GetComponent<UIButton>()?.isEnabled == true || g.GetComponent<UIToggle>()?.enabled == true);
		if (go == null) { output.WriteLine("disabled: " + name); return; }
		UIButton b = go.GetComponent<UIButton>();
		// An object can carry both a button and a toggle; each is acted on.
		if (b != null && b.isEnabled) EventDelegate.Execute(b.onClick);
		UIToggle t = go.GetComponent<UIToggle>();
		// A toggle in group 0 flips. A grouped toggle can only be switched on.
		if (t != null && t.enabled) t.value = t.group == 0 ? !t.value : true;
	}

	// Scene, then each active object that shows something (creation order; widgets with alpha 0 show nothing; a tint
	// other than white; playing particles and where), GUI texts, playing clips.
	void Show()
	{
		output.WriteLine("scene: " + EngineHost.LoadedScene);
		foreach (GameObject g in EngineHost.Objects.Where(o => o.activeInHierarchy))
		{
			string path = g.name;
			// The path is built by walking up the parents, e.g. "UI Root/TP".
			for (Transform p = g.transform.parent; p != null; p = p.parent) path = p.name + "/" + path;
			foreach (UIWidget wd in g.GetComponents<UIWidget>().Where(x => x.enabled && x.alpha > 0))
			{
				if (wd is UILabel l) output.WriteLine(path + " label: " + l.text.Replace("\n", "\\n"));
				else if (wd is UISprite sp) output.WriteLine(path + " sprite: " + sp.spriteName);
				Color c = wd.color;
				// Color is printed only when it differs from opaque white. "0.##" turns 0.5 into
				// "0.5" and 0.333 into "0.33".
				if (c.r != 1 || c.g != 1 || c.b != 1 || c.a != 1)
					output.WriteLine(path + " color: " + string.Join(" ", new[] { c.r, c.g, c.b, c.a }.Select(v => v.ToString("0.##", CultureInfo.InvariantCulture))));
			}
			if (g.GetComponents<ParticleSystem>().Any(x => x.isPlaying))
				output.WriteLine(path + " particles at: " + g.transform.position);
			foreach (UIToggle t in g.GetComponents<UIToggle>().Where(x => x.enabled))
				output.WriteLine(path + " toggle: " + (t.value ? "on" : "off"));
			foreach (UIButton b in g.GetComponents<UIButton>().Where(x => x.enabled))
				output.WriteLine(path + " button" + (b.isEnabled ? "" : " (disabled)"));
			foreach (UISlider s in g.GetComponents<UISlider>().Where(x => x.enabled))
				output.WriteLine(path + " slider: " + s.value.ToString("0.##", CultureInfo.InvariantCulture));
		}
		foreach (string s in EngineHost.GuiShown) output.WriteLine("gui: " + s);
		// Audio is a second pass over the active objects, so all audio lines come after the object
		// and GUI lines.
		foreach (GameObject g in EngineHost.Objects.Where(o => o.activeInHierarchy))
			foreach (AudioSource a in g.GetComponents<AudioSource>())
				if (a.enabled && a.isPlaying && a.clip != null) output.WriteLine("audio: " + a.clip.name);
	}
}
