using UnityEngine;
using Xunit;

public class GameSettingTests
{
	/// <summary>
	/// This presses the settings button and waits a second for the scene to load, then returns what
	/// is on screen.
	/// </summary>
	static string Open(Game game)
	{
		game.Do("press TouchSetting", "wait 1");
		return game.Show();
	}

	[Fact]
	public void DecideSavesTheChoicesAndTheyOutliveARestart()
	{
		using var game = new Game();
		game.ToMenu();
		string shown = Open(game);
		Assert.StartsWith("scene: GameSetting", shown);
		// A fresh save starts on Beginner, two games and one set.
		Assert.Contains("UI Root/Beginner sprite: btn_Beginner_on", shown);
		Assert.Contains("UI Root/Advanced sprite: btn_Advanced_off", shown);
		Assert.Contains("UI Root/Game2 toggle: on", shown);
		Assert.Contains("UI Root/Set1 toggle: on", shown);
		game.Do("press Advanced", "press Game6", "press Set3", "wait 0.1");
		shown = game.Show();
		Assert.Contains("UI Root/Advanced sprite: btn_Advanced_on", shown);
		Assert.Contains("UI Root/Beginner sprite: btn_Beginner_off", shown);
		Assert.Contains("UI Root/Game2 toggle: off", shown);
		Assert.Contains("scene: MainMenu", game.Do("press TouchDecide", "wait 1"));
		// Advanced, Game6 and Set3 are stored as 2, 6 and 3, so the class is kept as its index and
		// the other two as their counts.
		Assert.Equal((2, 6, 3), (SaveLoad.settings.noCPUStrength, SaveLoad.settings.noGame, SaveLoad.settings.noWinSet));

		// The restart reads the same save, so the choices shown after it come only from what
		// Decide stored.
		game.Start();
		game.ToMenu();
		shown = Open(game);
		Assert.Contains("UI Root/Advanced toggle: on", shown);
		Assert.Contains("UI Root/Game6 toggle: on", shown);
		Assert.Contains("UI Root/Set3 sprite: btn_Set3_on", shown);
		Assert.Contains("UI Root/Set1 toggle: off", shown);
	}

	[Fact]
	public void BackLeavesWithoutSaving()
	{
		using var game = new Game();
		game.ToMenu();
		Open(game);
		game.Do("press Intermediate", "press Game4", "press Set2");
		Assert.Contains("scene: MainMenu", game.Do("press TouchBack", "wait 1"));
		string shown = Open(game);
		Assert.Contains("UI Root/Beginner toggle: on", shown);
		Assert.Contains("UI Root/Game2 toggle: on", shown);
		Assert.Contains("UI Root/Set1 toggle: on", shown);
		// Back must leave the stored values at the defaults of a fresh save: Beginner (0), two
		// games and one set.
		Assert.Equal((0, 2, 1), (SaveLoad.settings.noCPUStrength, SaveLoad.settings.noGame, SaveLoad.settings.noWinSet));
	}
}
