/*
 * Drives the mission system through the Game harness and checks the results. Tests set mission or
 * reward flags directly, or call the MissionUtility counters and checks. They then read back the
 * isNew and isClear flags on the MissionManager singleton, the points and announcement count in
 * SaveLoad.savedata, and what the screens show. Two tests restart with game.Start() and then
 * expect flags, counters and the equipped reward to come back from the save.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests
{
	/// <summary>
	/// A property, not a cached field, so after game.Start() it returns the singleton that is
	/// current then.
	/// </summary>
	static MissionManager M => MonoBehaviourSingleton<MissionManager>.I;
	/// <summary>
	/// Gives indexes 31 to 42; month 3 gives 33.
	/// </summary>
	static int MonthMission => 30 + DateTime.Now.Month;

	[Fact]
	public void ClearsReleaseARewardThatIsEquippedKeptAndSaved()
	{
		using var game = new Game();
		game.Do("wait 1");
		// Missions 1 to 8 are marked clear directly with no points; pressing TouchStart is what
		// triggers the clear of mission 0 and the month mission.
		for (int i = 1; i <= 8; i++) M.mission[i].isClear = true;
		game.Do("press TouchStart", "wait 1.5");
		Assert.Contains("label: 課題をクリアしたため、\r\\n200TP 獲得しました。", game.Show());
		Assert.Equal(200, SaveLoad.savedata.numPoint);
		Assert.True(M.mission[0].isClear && M.mission[MonthMission].isClear);
		game.Do("press TouchOK");
		Assert.Contains("label: 新しい効果が\r\\n解放されました。", game.Show());
		game.Do("press TouchOK", "wait 0.1", "press TouchKadai", "wait 1.5");
		string shown = game.Show();
		Assert.Contains("UI Root/labelMax label: 10", shown);
		Assert.Contains("UI Root/labelClear label: 1", shown);
		Assert.Contains("Equip/Task00/Frame sprite: flame_on", shown);
		Assert.Contains("Equip/Task00/New sprite: icon_new", shown);
		Assert.Contains("Equip/Task01/Frame sprite: flame_off", shown);
		Assert.Contains("Mission/TaskTitle00/New sprite: icon_new", shown);
		// Do returns the output of the steps; Task01's reward is not cleared, so pressing it is
		// reported as disabled.
		Assert.Contains("disabled: Task01", game.Do("press Task01"));
		game.Do("press Task00", "wait 0.1");
		Assert.Contains("Equip/Task00/Frame sprite: flame_on_set", game.Show());
		game.Do("press touchNext", "wait 1");
		Assert.Contains("UI Root/labelMax label: 100", shown = game.Show());
		Assert.Contains("UI Root/touchNext sprite: button_kouka", shown);
		// After touchNext the panel is expected to have slid to an x of -1000.
		Assert.Equal(-1000, Game.Find<SpringPanel>("Panel").transform.localPosition.x);
		game.Do("press TouchBack", "wait 1.5");
		Assert.Equal("MainMenu", EngineHost.LoadedScene);
		// Restarts the game, so everything checked below has to come back from the save.
		game.Start();
		game.Do("wait 1");
		Assert.Equal(1, M.bEquipFlag);
		Assert.True(M.equip[0].isClear && !M.equip[0].isNew && !M.mission[0].isNew);
		game.Open("Match");
		MatchManager match = Game.Find<MatchManager>("MatchManager");
		// With the first reward equipped (bEquipFlag 1), _IsVeryGoodRange is on and _IsCharaScale
		// is off; setting the COLORFUL_TRAIL bit then turns on _IsBallEffect in the next Match.
		Assert.True(match._IsVeryGoodRange && !match._IsCharaScale);
		M.bEquipFlag = 1 << (int)IDX_M_Unique.COLORFUL_TRAIL;
		game.Open("Match");
		Assert.True(Game.Find<MatchManager>("MatchManager")._IsBallEffect);
	}

	/// <summary>
	/// Each kind runs twice. The exact lists and point totals check that a second run clears
	/// nothing again: grandslam expects 400 points and 4 announcements.
	/// </summary>
	[Theory]
	[InlineData("unique", new[] { 2 })]
	[InlineData("tournament", new[] { 11 })]
	[InlineData("grandslam", new[] { 10, 53, 81, 83 })]
	[InlineData("freeplay", new[] { 24, 29 })]
	[InlineData("count", new[] { 6 })]
	[InlineData("rally", new[] { 5 })]
	[InlineData("playtime", new[] { 12 })]
	[InlineData("court", new[] { 65 })]
	[InlineData("basiccourts", new[] { 30 })]
	[InlineData("allclear", new[] { 99 })]
	public void EachMissionTypeClearsOnceWithPointsAndNotice(string kind, int[] cleared)
	{
		using var game = new Game();
		game.Do("wait 1");
		try
		{
			Run(kind);
			Run(kind);
		}
		finally { PLYENV.noMode = PLYENV.Mode.NONE; }
		// Only the playtime run also clears the month mission.
		if (kind == "playtime") cleared = cleared.Append(MonthMission).ToArray();
		Assert.Equal(cleared, Enumerable.Range(0, 100).Where(i => M.mission[i].isNew).ToArray());
		Assert.Equal(100 * cleared.Length, SaveLoad.savedata.numPoint);
		Assert.Equal(cleared.Length, SaveLoad.savedata.numClearAnnounce);
		Assert.Equal(1, SaveLoad.savedata.bDialog & 1);
	}

	static void Run(string kind)
	{
		switch (kind)
		{
			case "unique": MissionUtility.ClearUnique(IDX_M_Unique.SPECIAL_SPECIAL); break;
			case "tournament": MissionUtility.TournamentClear(0, GameDefine.CharaID.Chara05); break;
			case "grandslam":
				for (int c = 0; c < 3; c++) MissionUtility.TournamentClear(c, GameDefine.CharaID.Chara01);
				break;
			case "freeplay": MissionUtility.FreePlayClear(1, GameDefine.CharaID.Chara04); break;
			case "count": MissionUtility.AddCount(CountType.WIN); break;
			case "rally":
				PLYENV.noMode = PLYENV.Mode.Rally;
				MissionUtility.AddCount(CountType.WIN);
				MissionUtility.AddCount(CountType.SERVE, 15);
				for (int i = 0; i < 10; i++) MissionUtility.CountCaurt(GameDefine.CourtID.Court04);
				break;
			case "playtime":
				// That is 10799 seconds, one below three hours.
				SaveLoad.savedata.totalPlayTime = 3 * 3600 - 1;
				MissionUtility.CheckPlayTime();
				break;
			case "court":
				for (int i = 0; i < 5; i++) MissionUtility.CountCaurt(GameDefine.CourtID.Court04);
				break;
			case "basiccourts":
				// Casts 0 to 5 to CourtID, then adds Court07 as a seventh court.
				for (int c = 0; c < 6; c++) MissionUtility.CountCaurt((GameDefine.CourtID)c);
				MissionUtility.CountCaurt(GameDefine.CourtID.Court07);
				break;
			case "allclear":
				// The test expects flags set this way not to mark isNew, so only mission 99 shows
				// as new. Mission 98 is set after the first check, so the second run finds 0 to 98
				// clear.
				for (int i = 0; i < 98; i++) M.mission[i].isClear = true;
				M.AllClearCheck();
				M.mission[98].isClear = true;
				break;
		}
	}

	[Fact]
	public void MissionsAndRewardsSurviveARestart()
	{
		using var game = new Game();
		game.Do("wait 1");
		MissionUtility.AddCount(CountType.SERVE, 29);
		MissionUtility.CountCaurt(GameDefine.CourtID.Court03);
		MissionUtility.TournamentClear(1, GameDefine.CharaID.Chara08);
		MissionUtility.ClearUnique(IDX_M_Unique.NONE_SPECIAL);
		M.equip[2].isClear = M.equip[2].isNew = true;
		M.bEquipFlag = 4;
		M.ToSaveData();
		SaveLoad.Save();
		// Snapshots each mission's ConvertToData value before the restart, for an exact comparison
		// after it.
		int[] data = M.mission.Select(m => m.ConvertToData()).ToArray();
		game.Start();
		game.Do("wait 1");
		Assert.Equal(data, M.mission.Select(m => m.ConvertToData()).ToArray());
		Assert.True(M.mission[3].isClear && M.mission[3].isNew && !M.mission[5].isClear);
		Assert.True(M.equip[2].isClear && M.equip[2].isNew && !M.equip[1].isClear);
		Assert.Equal(4, M.bEquipFlag);
		MissionUtility.AddCount(CountType.SERVE);
		// The 29 serves kept through the restart plus one more make 30, which is enough for
		// mission 5.
		Assert.True(M.mission[5].isClear);
	}
}
