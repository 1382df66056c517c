using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The scoring rules through MatchManager's own code in the Match scene: a ball is won as UpdateMatch scores it
// (AddPoint, AddPointOpponent or ServeFaultOpponent, then Stop), and frames run until the next serve is ready.
public class ScoringTests
{
	static MatchManager Mm => Game.Find<MatchManager>("MatchManager");
	static TeamManager Team(int n) => (n == 1 ? Mm._Team01 : Mm._Team02).GetComponent<TeamManager>();

	static void Call(string method, object arg) =>
		typeof(MatchManager).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Mm, new[] { arg });

	static void Stop(string step) => Call("Stop", Enum.Parse(typeof(MatchManager).GetNestedType("StopStep", BindingFlags.NonPublic), step));

	// A free match (games a set, sets to win), at its first serve.
	static Game Match(int games = 6, int winSets = 2)
	{
		var game = new Game();
		game.Do("wait 1");
		PLYENV.noMode = PLYENV.Mode.Free;
		(PLYENV.noGame, PLYENV.noWinSet, PLYENV.noSet) = (games, winSets, 2 * winSets - 1);
		game.Open("Match");
		Settle(game);
		return game;
	}

	// Frames until the next serve is ready or the match is over; returns the announcements shown meanwhile.
	static string Settle(Game game)
	{
		var words = new List<string>();
		GameObject word = Game.Find<UI_Announce>("Announce").goOneWord;
		for (int i = 0; i < 3600 && Mm.IsMatchStop() && Mm.GetState() < MatchManager.State.Result; i++)
		{
			string w = word.transform.FindChild("one").GetComponent<UISprite>().spriteName;
			if (word.activeSelf && words.LastOrDefault() != w) words.Add(w);
			game.Do("wait 0.02");
		}
		return string.Join(" ", words);
	}

	// Balls won by side ('1'/'2'); what the score showed for the last one ("next 1P/next 2P"), and the announcements.
	static string Points(Game game, string sides)
	{
		string shown = "";
		foreach (char side in sides)
		{
			Call("AddPoint", Team(side - '0').Player01);
			Stop("SCORE");
			shown = string.Join("/", Regex.Matches(game.Show(), @"Score/Anim/Next[12]P sprite: (\w+)").Select(m => m.Groups[1].Value));
			shown = (shown + " " + Settle(game)).Trim();
		}
		return shown;
	}

	[Theory]
	[InlineData("1121", "3-1 0-0 | score_number03/score_number01 announce_gamepoint")]
	[InlineData("1112221", "3-3 AD1 0-0 | score_number04/score_number03 announce_gamepoint")]
	[InlineData("11122212", "3-3 0-0 | score_number03/score_number03")]
	[InlineData("11122211", "0-0 1-0 | announce_gameserver announce_changecourt")]
	[InlineData("2222", "0-0 0-1 | announce_gamereceiver announce_changecourt")]
	public void PointsDeuceAndAdvantage(string sides, string expected)
	{
		using var game = Match();
		string shown = Points(game, sides);
		TeamManager t1 = Team(1), t2 = Team(2);
		string adv = t1.Advantage ? " AD1" : t2.Advantage ? " AD2" : "";
		Assert.Equal(expected, $"{t1.Point}-{t2.Point}{adv} {t1.Game}-{t2.Game} | {shown}");
	}

	// One game won from the score given (sets won by 1P, games of the set); games of that set, sets, ends, what follows.
	[Theory]
	[InlineData(0, 1, 0, '1', "2-0 0-0 stay Match")]
	[InlineData(0, 5, 4, '1', "6-4 1-0 stay Match")]
	[InlineData(0, 5, 3, '1', "6-3 1-0 change Match")]
	[InlineData(0, 5, 5, '1', "6-5 0-0 change Match")]
	[InlineData(0, 6, 5, '2', "6-6 0-0 stay TieBreak")]
	[InlineData(0, 6, 5, '1', "7-5 1-0 stay Match")]
	[InlineData(1, 5, 0, '1', "6-0 2-0 stay Result")]
	public void GameSetTieBreakAndMatch(int sets1, int games1, int games2, char winner, string expected)
	{
		using var game = Match();
		TeamManager t1 = Team(1), t2 = Team(2);
		(t1._Set, t1._Game[0], t2._Game[0]) = (sets1, games1, games2);
		CourtManager.Area area = t1.CourtArea;
		Points(game, new string(winner, 4));
		string next = Mm.GetState() >= MatchManager.State.Result ? "Result" : Mm.IsTieBreak() ? "TieBreak" : "Match";
		Assert.Equal(expected, $"{t1.GetGame(0)}-{t2.GetGame(0)} {t1.Set}-{t2.Set} {(t1.CourtArea == area ? "stay" : "change")} {next}");
	}

	[Fact]
	public void TieBreakIsWonAtSevenAndChangesEndsOnceEverySixPoints()
	{
		using var game = Match();
		TeamManager t1 = Team(1), t2 = Team(2);
		(t1._Game[0], t2._Game[0]) = (5, 6);
		Assert.EndsWith("announce_tiebreak", Points(game, "1111"));
		CourtManager.Area area = t1.CourtArea;
		Assert.Equal("score_tb_number6/score_number00 announce_setpoint", Points(game, "111111"));
		Assert.NotEqual(area, t1.CourtArea);
		Call("ServeFaultOpponent", t2.Player01);
		Assert.Equal("announce_fault announce_setpoint", Settle(game));
		Assert.NotEqual(area, t1.CourtArea);
		Points(game, "2");
		Assert.Equal((6, 1), (t1.TBPoint, t2.TBPoint));
		Points(game, "1");
		Assert.Equal((7, 6, 1, 0, false), (t1.GetGame(0), t2.GetGame(0), t1.Set, t2.Set, Mm.IsTieBreak()));
	}

	[Fact]
	public void APointAfterAFirstFaultClearsTheFault()
	{
		using var game = Match();
		GameObject server = Team(1).Player01, receiver = Team(2).Player01;
		Call("ServeFaultOpponent", server);
		Assert.Equal("announce_fault", Settle(game));
		Call("AddPointOpponent", receiver);
		Stop("OUT");
		Settle(game);
		Call("ServeFaultOpponent", server);
		Assert.Equal("announce_fault", Settle(game));
		Assert.Equal((1, 0), (Team(1).Point, Team(2).Point));
	}
}
