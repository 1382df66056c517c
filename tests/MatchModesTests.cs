using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MatchModesTests
{
	const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
	/// <summary>
	/// StopStep is a nonpublic nested enum, so SCORE is parsed by name to be passed to the private
	/// Stop.
	/// </summary>
	static readonly object Score = Enum.Parse(typeof(MatchManager).GetNestedType("StopStep", BindingFlags.NonPublic), "SCORE");

	static MatchManager Match => Game.Find<MatchManager>("MatchManager");

	/// <summary>
	/// This polls at most 400 times; with the default wait of 0.05 that is 20 seconds of game time
	/// before the test fails.
	/// </summary>
	static void Until(Game game, Func<bool> done, string command = "wait 0.05")
	{
		for (int f = 0; !done(); f++)
		{
			Assert.True(f < 400, "timed out");
			game.Do(command);
		}
	}

	// n points as a real one ends: to the player (mine) or the CPU, each once the rally is under way; then the next or the result.
	static void Points(Game game, bool mine, int n)
	{
		for (int i = 0; i < n; i++)
		{
			// Each point is given only once play is live and not stopped, so it lands mid-rally as
			// a real one would.
			Until(game, () => Match.GetState() == MatchManager.State.Match && !Match.IsMatchStop());
			// The point goes to the loser's opponent: for a point of mine, the CPU team's Player01
			// is the loser.
			GameObject loser = (mine ? Match._Team02 : Match._Team01).GetComponent<TeamManager>().Player01;
			typeof(MatchManager).GetMethod("AddPointOpponent", Private).Invoke(Match, new object[] { loser });
			// Stopping with SCORE runs the same step a real point ends with.
			typeof(MatchManager).GetMethod("Stop", Private).Invoke(Match, new[] { Score });
		}
		// After the last point, the helper waits for either the next rally to start or the match
		// to end.
		Until(game, () => Match.GetState() == MatchManager.State.End || !Match.IsMatchStop());
	}

	// The title, then the match PLYENV holds (sets of two games).
	static Game Open(PLYENV.Mode mode, int settingClass, int winSets = 1)
	{
		var game = new Game();
		game.Do("wait 1");
		(PLYENV.noMode, PLYENV.settingClass, PLYENV.noGame, PLYENV.noWinSet, PLYENV.noSet) = (mode, settingClass, 2, winSets, 2 * winSets - 1);
		// Clearing the tournament wins makes a tournament match start at its first round.
		PLYENV.noTournamentWin = 0;
		game.Open("Match");
		return game;
	}

	// TP less the 100 a mission cleared meanwhile adds.
	static int Tp => SaveLoad.savedata.numPoint - 100 * SaveLoad.savedata.numClearAnnounce;

	/// <summary>
	/// Only the buttons present are listed, in this fixed order, for example "TouchRetry
	/// TouchMenu".
	/// </summary>
	static string Buttons() => string.Join(" ", Array.FindAll(new[] { "TouchRetry", "TouchMenu", "TouchNext" }, b => GameObject.Find(b) != null));

	[Fact]
	public void QuickMatchPausesThenEndsWithItsPointsSaved()
	{
		using var game = new Game();
		game.Do("wait 1", "press TouchQuick", "wait 1");
		int tp = Tp;
		// One point is scored first so that the pause board has a score to show (Point1P reads
		// 01).
		Points(game, true, 1);
		string shown = game.Do("press TouchPause", "wait 1", "show");
		Assert.Equal(0, Time.timeScale);
		Assert.False(UIManager.I.isTouch(UIManager.ButtonID.PAUSE_RETURN));
		Assert.Contains("PlayUI/Pause/Point/Point1P sprite: score_number01", shown);
		Assert.DoesNotContain("Pause/Setting", shown);
		shown = game.Do("press TouchHelp", "wait 0.1", "show");
		Assert.Contains("PlayUI/DialogRoot/panel_Dialog/Dialog/frame sprite: dialog_HelpPlay", shown);
		Assert.Contains("PlayUI/Pause/Back", shown);
		// After Continue the pause board stays briefly with time still stopped; it is gone within
		// 0.2 s, and the time scale is back to 1.
		Assert.Contains("PlayUI/Pause/Back", game.Do("press TouchClose", "wait 0.1", "press TouchContinue", "wait 0.1", "show"));
		Assert.Equal(0, Time.timeScale);
		Assert.DoesNotContain("PlayUI/Pause", game.Do("wait 0.2", "show"));
		Assert.Equal(1, Time.timeScale);
		Assert.True(UIManager.I.isTouch(UIManager.ButtonID.PAUSE_RETURN));

		// Four points in all end the quick match, as in the Quick row below.
		Points(game, true, 3);
		Assert.Contains("PlayUI/Result/Word sprite: word_win", game.Show());
		Assert.Equal("TouchNext", Buttons());
		shown = game.Do("press TouchNext", "wait 0.3", "show");
		Assert.Contains("PlayUI/Result/GetPoint/Sum label: 100TP", shown);
		Assert.Equal(tp + 100, Tp);
		Assert.Contains("ad: GF.ShowAppController", game.Do("press TouchAd"));
		Assert.Contains("scene: Match", game.Do("press TouchRetry", "wait 1"));

		// Quitting from the pause must restore the time scale, and the TP must outlive a restart.
		Assert.Contains("scene: MainMenu", game.Do("press TouchPause", "press TouchQuit", "wait 1"));
		Assert.Equal(1, Time.timeScale);
		tp = SaveLoad.savedata.numPoint;
		game.Start();
		game.Do("wait 1");
		Assert.Equal(tp, SaveLoad.savedata.numPoint);
	}

	// Going to the background pauses a match in play, and the time there is not play time; on the result (no pause
	// button) it shows the ad instead, and coming back hides it.
	[Fact]
	public void GoingToTheBackgroundPausesTheMatchOrShowsTheAd()
	{
		using var game = new Game();
		game.Do("wait 1", "press TouchQuick", "wait 1");
		Points(game, true, 1);
		// A hundred seconds are spent in the background, yet the play time below may grow by only
		// one or two seconds.
		game.Do("background on", "wait 100");
		int played = SaveLoad.savedata.totalPlayTime;
		Assert.Contains("PlayUI/Pause/Back", game.Do("background off", "wait 1", "show"));
		Assert.Equal(0, Time.timeScale);
		// UpdateTime adds the elapsed time to totalPlayTime before it is read.
		MonoBehaviourSingleton<SceneManager>.I.UpdateTime();
		Assert.InRange(SaveLoad.savedata.totalPlayTime - played, 1, 2);

		game.Do("press TouchContinue", "wait 0.3");
		Points(game, true, 3);
		// The result screen has no pause button, so going to the background shows the ad instead.
		Assert.Contains("ad: ADGUnitySDK.showADG", game.Do("background on"));
		Assert.DoesNotContain("PlayUI/Pause/Back", game.Show());
		Assert.Contains("ad: ADGUnitySDK.hideADG", game.Do("background off"));
	}

	// Win or lose points by class (Rally: by rallies; it ends at the first point and counts as won), then the buttons.
	[Theory]
	[InlineData(PLYENV.Mode.Quick, 1, false, 4, "中級で敗北", 25, "TouchRetry TouchMenu")]
	[InlineData(PLYENV.Mode.Free, 2, true, 8, "上級で勝利", 140, "TouchRetry TouchMenu")]
	[InlineData(PLYENV.Mode.Tournament, 0, false, 8, "初級で敗北", 20, "TouchRetry TouchMenu")]
	[InlineData(PLYENV.Mode.Tournament, 1, true, 8, "中級で勝利", 120, "TouchNext")]
	[InlineData(PLYENV.Mode.Rally, 2, false, 1, "ラリー回数", 1, "TouchRetry TouchMenu")]
	public void PointsByModeAndClass(PLYENV.Mode mode, int settingClass, bool win, int points, string word, int tp, string buttons)
	{
		using Game game = Open(mode, settingClass);
		int before = Tp, wins = SaveLoad.savedata.totalWin[settingClass];
		// The loop taps until the rally count is positive, so the serve really happened before the
		// point is given.
		if (mode == PLYENV.Mode.Rally)	// a real serve: the rally's first shot
		{
			Until(game, () => Match._Ball.GetComponent<BallManager>().RallyCount > 0, "tap");
			Assert.Contains("PlayUI/Play/Rally/Num1 sprite: combo_num1", game.Show());
		}
		Points(game, win, points);
		// A Rally match goes straight to its result, so there is no Next to press; "wait 0" keeps
		// the steps the same.
		string shown = game.Do(mode == PLYENV.Mode.Rally ? "wait 0" : "press TouchNext", "wait 0.3", "show");
		Assert.Contains(win || mode == PLYENV.Mode.Rally ? "audio: SE.WIN" : "audio: SE.LOSE", shown);
		Assert.Contains("PlayUI/Result/GetPoint/Word1 label: " + word, shown);
		Assert.Contains("PlayUI/Result/GetPoint/Sum label: " + tp + "TP", shown);
		Assert.Equal(before + tp, Tp);
		// A Rally match plays the win sound but never adds to totalWin.
		Assert.Equal(wins + (win && mode != PLYENV.Mode.Rally ? 1 : 0), SaveLoad.savedata.totalWin[settingClass]);
		Assert.Equal(buttons, Buttons());
		// The last button is pressed: Menu leads to the main menu, and Next leads to another
		// match.
		Assert.Contains(buttons.EndsWith("Menu") ? "scene: MainMenu" : "scene: Match", game.Do("press " + buttons.Split(' ')[^1], "wait 1"));
	}

	[Fact]
	public void TournamentTakesThreeUnbeatenOpponentsToTheCongratulation()
	{
		using var game = new Game();
		game.ToMenu("press TouchTournament", "wait 1", "press TouchNext", "wait 1");
		var met = new List<int>();
		for (int round = 1; round <= 3; round++)
		{
			// Each round faces a new opponent, never the player's own character, on an unlocked
			// court.
			Assert.DoesNotContain(PLYENV.noChara_2p, met);
			Assert.NotEqual(PLYENV.noChara_1p, PLYENV.noChara_2p);
			Assert.True(GameDefine.IsUnlockCourt(PLYENV.noCourt));
			met.Add(PLYENV.noChara_2p);
			Points(game, true, 8);
			string shown = game.Show();
			Assert.Contains(round < 3 ? "PlayUI/Result/Round sprite: word_clear" + round : "PlayUI/Result/Word sprite: word_champion", shown);
			Assert.Equal(round < 3, shown.Contains("Round"));
			// noTournamentVSChara holds the opponents met so far, with -1 for rounds not yet
			// played.
			Assert.Equal(met.GetRange(0, round), Array.FindAll(PLYENV.noTournamentVSChara, c => c >= 0));
			game.Do("press TouchNext", "wait 0.3");
			Assert.Equal("TouchNext", Buttons());
			Assert.Contains(round < 3 ? "scene: Match" : "scene: Congratulation", game.Do("press TouchNext", "wait 1"));
		}
		Assert.NotNull(GameObject.Find("Chara" + PLYENV.noChara_1p.ToString("D2")));
		// After the Congratulation the win count and the first opponent are reset to 0 and -1.
		Assert.Equal((0, -1), (PLYENV.noTournamentWin, PLYENV.noTournamentVSChara[0]));
		Assert.Contains("audio: BGM.CONGLATULATION", game.Show());
		Assert.Contains("scene: MainMenu", game.Do("press TouchNext", "wait 1"));
	}

	// A five-set match won 3-2: the board shows the last set's games and the sets.
	[Fact]
	public void FiveSetMatchWonThreeTwoShowsItsBoard()
	{
		using Game game = Open(PLYENV.Mode.Free, 0, 3);
		TeamManager t1 = Match._Team01.GetComponent<TeamManager>(), t2 = Match._Team02.GetComponent<TeamManager>();
		// Each pass gives a set's two games to alternating teams and moves both teams on, so the
		// match is at set 5 (index 4).
		for (int set = 0; set < 4; set++, t1.IncNowSet(), t2.IncNowSet()) (set % 2 == 0 ? t1 : t2)._Game[set] = 2;
		// Sets are tied 2-2, so eight points win the deciding set 2-0 and the match 3-2.
		t1.Set = t2.Set = 2;	// 2-0 0-2 2-0 0-2
		Points(game, true, 8);
		string shown = game.Show();
		Assert.Contains("ScoreBoard/Set5/Game1P sprite: num_game_point2", shown);
		Assert.Contains("ScoreBoard/Sets1P sprite: num_set_big3", shown);
		Assert.Contains("ScoreBoard/Sets2P sprite: num_set_big2", shown);
	}
}
