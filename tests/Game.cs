// Test helper: a run of the host's runner on a save file of its own, with what it printed.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	public readonly string SavePath = Path.Combine(Path.GetTempPath(), "tennis-test-" + Guid.NewGuid().ToString("N") + ".txt");
	readonly StringWriter output = new StringWriter();
	public Runner Runner;

	public Game(string scene = null, string save = null)
	{
		if (save != null) File.Copy(save, SavePath);
		Start(scene);
	}

	public void Start(string scene = null)
	{
		Runner = new Runner(SavePath, output, 1);
		Runner.Start(scene);
	}

	// Runs the commands and returns what they printed.
	public string Do(params string[] commands)
	{
		output.GetStringBuilder().Clear();
		foreach (string command in commands) Runner.Do(command);
		Assert.DoesNotContain("exception:", output.ToString());
		return output.ToString();
	}

	public string Show() => Do("show");

	// Title -> main menu, with its first visit's mission notice closed.
	public string ToMenu(params string[] then) => Do(new[] { "wait 1", "press TouchStart", "wait 1", "press TouchOK", "wait 0.1" }.Concat(then).ToArray());

	// Asks SceneManager for the scene, as the game's buttons do, and waits until it is open.
	public void Open(string scene)
	{
		MonoBehaviourSingleton<SceneManager>.I.ChangeScene(scene);
		Do("wait 1");
	}

	public static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

	public void Dispose() => File.Delete(SavePath);
}
