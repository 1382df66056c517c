using System.Linq;
using UnityEngine;
using Xunit;

public class CharaSelectTests
{
	// Boots, sets the release masks (0: leave as saved) and opens the scene for that mode.
	static Game Open(PLYENV.Mode mode, int charas = 0, int costumes = 0, int courts = 0)
	{
		var game = new Game();
		game.Do("wait 1");
		if (charas != 0) SaveLoad.savedata.byCharaRelease = charas;
		if (costumes != 0) SaveLoad.savedata.byCostumeRelease = costumes;
		if (courts != 0) SaveLoad.savedata.byCourtRelease = courts;
		PLYENV.noMode = mode;
		game.Open(mode == PLYENV.Mode.Tournament ? "CharacterSelectTournament" : "CharacterSelectFreePlay");
		return game;
	}

	static int Bars(string shown, string gauge) => shown.Split('\n').Count(l => l.StartsWith("UI Root/" + gauge + "/bar"));

	[Fact]
	public void FreePlayPicksBothPlayersThenACourtAndAsksForTheMatch()
	{
		using Game game = Open(PLYENV.Mode.Free);
		string shown = game.Show();
		Assert.Contains("UI Root/Panel/Icons/Icon03 sprite: icon_chara04", shown);
		Assert.DoesNotContain("Icon04", shown);
		Assert.DoesNotContain("Panel_CPU", shown);
		Assert.Contains("UI Root/name sprite: chara_name00", shown);
		Assert.Contains("disabled: TouchCostume", game.Do("press TouchCostume"));
		shown = game.Do("press TouchRButton", "wait 0.1", "show");
		Assert.Contains("UI Root/name sprite: chara_name04", shown);
		Assert.Equal(DT_Charactor.Power[4], Bars(shown, "Power"));
		Assert.Equal(DT_Charactor.Control[4], Bars(shown, "Control"));
		shown = game.Do("press TouchNext", "press TouchLButton", "wait 0.1", "show");
		Assert.Contains("UI Root/cursor sprite: choice_cursor_com", shown);
		Assert.Contains("UI Root/Panel_CPU/Icons/Icon07 sprite: icon_chara07", shown);
		Assert.Contains("UI Root/name sprite: chara_name07", shown);
		shown = game.Do("press TouchBack", "wait 0.1", "show");
		Assert.Contains("UI Root/window sprite: frame_player", shown);
		Assert.Contains("UI Root/name sprite: chara_name04", shown);
		shown = game.Do("press TouchNext", "press TouchNext", "wait 1", "show");
		Assert.StartsWith("scene: CourtSelect", shown);
		Assert.Contains("UI Root/Panel/Icons/Icon02 sprite: icon_court", shown);
		Assert.DoesNotContain("Icon03", shown);
		Assert.Contains("UI Root/speed sprite: ball_speed_num" + DT_Court.speed[0].ToString("D2"), shown);
		Assert.Contains("scene: CharacterSelectFreePlay", game.Do("press TouchBack", "wait 1"));
		Assert.Contains("scene: Match", game.Do("press TouchNext", "press TouchNext", "wait 1", "press TouchNext", "wait 1"));
		Assert.Equal((0, 0, 0), (PLYENV.noChara_1p, PLYENV.noChara_2p, PLYENV.noCourt));
	}

	// Slot = target.x rounded to the nearest icon, wrapped both ways into the strip; player strip: charas 0, 2, 5;
	// CPU strip: all 8; courts: 1, 3, 8.
	[Theory]
	[InlineData("player", -290f, 2)]
	[InlineData("player", -310f, 5)]
	[InlineData("player", 90f, 0)]
	[InlineData("player", 110f, 5)]
	[InlineData("player", -600f, 0)]
	[InlineData("player", 400f, 2)]
	[InlineData("cpu", 200f, 7)]
	[InlineData("cpu", -1800f, 1)]
	[InlineData("court", 200f, 8)]
	[InlineData("court", -1090f, 8)]
	public void SelectionRoundsToTheNearestSlotAndWraps(string strip, float x, int expected)
	{
		using Game game = Open(PLYENV.Mode.Free, 1 | 4 | 32, 0, 2 | 8 | 256);
		if (strip == "court") game.Do("press TouchNext", "press TouchNext", "wait 1");
		else if (strip == "cpu") game.Do("press TouchNext");
		if (strip == "court")
		{
			S_CourtSelect s = Game.Find<S_CourtSelect>("UI Root");
			s.springPanel.target.x = x;
			Assert.Equal(expected, s.GetSelectCourt());
		}
		else
		{
			S_CharaSelect s = Game.Find<S_CharaSelect>("UI Root");
			(strip == "cpu" ? s.springPanel_CPU : s.springPanel).target.x = x;
			Assert.Equal(expected, s.GetSelectChara());
		}
	}

	// Player: second released chara (2) in costume 3 (the only costume released); CPU: one left of 0 (7), default
	// costume; court: one left of the first (the last released, 7); rules from the settings.
	[Theory]
	[InlineData(PLYENV.Mode.Free, 0, 2, 1)]
	[InlineData(PLYENV.Mode.Rally, 2, 6, 3)]
	public void NextLeavesBothPicksTheCourtAndTheRules(PLYENV.Mode mode, int strength, int games, int winSets)
	{
		using Game game = Open(mode, 1 | 4 | 32, 4, 1 | 2 | 128);
		SaveLoad.settings.noCPUStrength = strength;
		SaveLoad.settings.noGame = games;
		SaveLoad.settings.noWinSet = winSets;
		game.Do("press TouchRButton", "press TouchCostume", "press TouchNext", "press TouchLButton", "press TouchNext", "wait 1");
		Assert.Contains("scene: Match", game.Do("press TouchLButton", "press TouchNext", "wait 1"));
		Assert.Equal((2, 3, 7, 0, 7), (PLYENV.noChara_1p, PLYENV.noCostume_1p, PLYENV.noChara_2p, PLYENV.noCostume_2p, PLYENV.noCourt));
		Assert.Equal((strength, games, winSets, 2 * winSets - 1), (PLYENV.settingClass, PLYENV.noGame, PLYENV.noWinSet, PLYENV.noSet));
		Assert.Equal(mode, PLYENV.noMode);
	}

	[Fact]
	public void TournamentPicksOnlyThePlayerAndGoesStraightToAShortMatch()
	{
		using Game game = Open(PLYENV.Mode.Tournament, 1 | 4 | 32);
		SaveLoad.settings.noCPUStrength = 1;
		SaveLoad.settings.noGame = 6;
		SaveLoad.settings.noWinSet = 3;
		Assert.DoesNotContain("Panel_CPU", game.Show());
		Assert.Contains("scene: Match", game.Do("press TouchLButton", "press TouchNext", "wait 1"));
		Assert.Equal(5, PLYENV.noChara_1p);
		Assert.NotEqual(5, PLYENV.noChara_2p);
		Assert.InRange(PLYENV.noChara_2p, 0, 7);
		Assert.True(GameDefine.IsUnlockCourt(PLYENV.noCourt));
		Assert.Equal((1, 2, 1, 1), (PLYENV.settingClass, PLYENV.noGame, PLYENV.noSet, PLYENV.noWinSet));
	}
}
