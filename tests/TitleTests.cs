/*
 * Boots the game through the Game harness and checks the title screen. A first start writes the
 * starting save and a second start reads it back. Each test then follows one title button:
 * controls help, Start to the main menu, or Quick into a Match.
 */
using System;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void NewPlayerBootsToTitleAndGetsTheStartingSave()
	{
		using var game = new Game();
		game.Do("wait 1");
		string shown = game.Show();
		Assert.StartsWith("scene: Title", shown);
		Assert.Contains("audio: BGM.MENU", shown);
		Assert.Equal(1 | 16, SaveLoad.savedata.byCharaRelease);
		int month = DT_Court.monthRelease[DateTime.Now.Month - 1];
		// Bits 0 and 1, plus the bit that monthRelease gives for the current month; month 1 reads
		// index 0.
		Assert.Equal(1 | 2 | 1 << month, SaveLoad.savedata.byCourtRelease);
		Assert.Equal(100, SaveLoad.savedata.bMissionClear.Length);
		// The save file is already written on the first boot.
		Assert.Contains("SaveData", System.IO.File.ReadAllText(game.SavePath));
	}

	[Fact]
	public void SecondStartReadsTheSave()
	{
		using var game = new Game();
		game.Do("wait 1");
		SaveLoad.savedata.numPoint = 1234;
		SaveLoad.Save();
		game.Start();
		game.Do("wait 1");
		Assert.Equal(1234, SaveLoad.savedata.numPoint);
	}

	[Fact]
	public void ControlsHelpOpensAndCloses()
	{
		using var game = new Game();
		game.Do("wait 1", "press TouchSousa");
		Assert.Contains("dialog_HelpPlay", game.Show());
		Assert.Equal(Dialog_ID.HELP_PLAY, MonoBehaviourSingleton<DialogManager>.I.DialogSatate);
		game.Do("press TouchClose", "wait 0.1");
		Assert.Equal(Dialog_ID.NONE, MonoBehaviourSingleton<DialogManager>.I.DialogSatate);
		// No black sprite is left showing once the dialog is closed.
		Assert.DoesNotContain("black", game.Show());
		Assert.False(SaveLoad.flags.isNewSousa);
	}

	[Fact]
	public void StartFadesOutToTheMainMenu()
	{
		using var game = new Game();
		game.Do("wait 1", "press TouchStart", "wait 0.1");
		// After 0.1 seconds the fade is still running, so Title is the loaded scene; MainMenu
		// loads within the next second.
		Assert.Equal("Title", EngineHost.LoadedScene);
		Assert.Contains("scene: MainMenu", game.Do("wait 1"));
	}

	[Fact]
	public void QuickPlayDrawsAnUnlockedMatch()
	{
		using var game = new Game();
		game.Do("wait 1", "press TouchQuick");
		Assert.Equal(PLYENV.Mode.Quick, PLYENV.noMode);
		Assert.True(GameDefine.IsUnlockChara(PLYENV.noChara_1p));
		Assert.True(GameDefine.IsUnlockCourt(PLYENV.noCourt));
		Assert.True(GameDefine.IsUnlockCostume(PLYENV.noCostume_1p));
		Assert.Contains("scene: Match", game.Do("wait 1"));
	}
}
