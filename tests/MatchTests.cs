using System.Linq;
using UnityEngine;
using Xunit;
using Flag = PlayerManager.CtrlFlg;

public class MatchTests
{
	// Title, TouchQuick, then the start camera and the "game start" call: the player (Team01) holds the ball.
	static MatchManager StartQuick(Game game)
	{
		game.Do("wait 1", "press TouchQuick", "wait 1");
		MatchManager match = Game.Find<MatchManager>("MatchManager");
		Assert.True(match.CourtMng._StartCam.GetComponent<Camera>().enabled);
		game.Do("wait 2.6");
		Assert.Contains("sprite: announce_gamestart", game.Show());
		game.Do("wait 1.5");
		Assert.Equal(MatchManager.State.Match, match.GetState());
		return match;
	}

	// Played as the screen asks: toss and hit near the top of the toss, swipe left or right as the CPU's ball
	// comes (the special button when a stock is held), until the result.
	[Fact]
	public void QuickMatchPlaysFromTheTitleToTheResult()
	{
		using var game = new Game();
		MatchManager match = StartQuick(game);
		BallManager ball = Game.Find<BallManager>("MatchManager/Ball");
		PlayerManager me = match.MyPlayerMng;
		GameObject cpu = match.GetOppTeam(match.MyPlayer).Player01;
		bool bestServe = false, special = false;
		int rally = 0, cpuShots = 0;
		for (int i = 0; i < 20000 && match.GetState() != MatchManager.State.End; i++)
		{
			float dz = Mathf.Abs(ball.Position.z - me.Position.z);
			GameObject last = ball.LastReceivePlayer;
			if (!match.IsMatchStop() && ball.GetState() == BallManager.State.CATCH && dz < 1)
			{
				game.Do("tap", "wait 0.9", "tap");
				bestServe |= ball.IsVeryGood();
			}
			else if (last == cpu && dz < 2.5)
				game.Do(UIManager.I.special1p.spriteName != "skill_num0" ? "tap 480 40" : i % 2 == 0 ? "swipe -200 0" : "swipe 200 0", "wait 0.6");
			else
				game.Do("wait 0.0167");
			special |= match._SpShotCam.GetComponent<Camera>().enabled;
			cpuShots += last != cpu && ball.LastReceivePlayer == cpu ? 1 : 0;
			rally = Mathf.Max(rally, ball.RallyCount);
		}
		Assert.Equal(MatchManager.State.End, match.GetState());
		Assert.True(bestServe);
		Assert.True(special);
		Assert.True(cpuShots > 4 && rally > 4);

		bool won = SaveLoad.savedata.totalWin[PLYENV.settingClass] == 1;
		Assert.Equal(1, SaveLoad.savedata.totalWin[PLYENV.settingClass] + SaveLoad.savedata.totalLose[PLYENV.settingClass]);
		Assert.True(match.CourtMng._EndCam.GetComponent<Camera>().enabled);
		Assert.False(match._Camera.GetComponent<Camera>().enabled);
		Assert.True(me._Model.GetComponent<Animation>().IsPlaying(won ? "MTN_00_WIN00" : "MTN_00_LOSE00"));
		Assert.Contains("sprite: " + (won ? "word_win" : "word_lose"), game.Show());
		Assert.Equal(rally, SaveLoad.savedata.numMaxRally);
		Assert.True(SaveLoad.savedata.numMaxSpeed > 100);
		Assert.Equal(1, SaveLoad.savedata.totalUseChara[PLYENV.noChara_1p]);
		Assert.Equal(1, SaveLoad.savedata.totalUseCourt[PLYENV.noCourt]);
		Assert.True((won ? SaveLoad.savedata.totalGetScore : SaveLoad.savedata.totalLostScore) >= 4);
	}

	// The player's return after the serve and the CPU's return: a tap hits topspin, a swipe up a lob, down a
	// drop, and sideways with the device tilted a slice.
	[Theory]
	[InlineData("tap", 0f, BallManager.State.TOPSPIN)]
	[InlineData("swipe 0 100", 0f, BallManager.State.LOB)]
	[InlineData("swipe 0 -100", 0f, BallManager.State.DROP)]
	[InlineData("swipe -200 0", -1f, BallManager.State.SLICE)]
	public void TapsAndSwipesChooseTheStroke(string input, float tilt, BallManager.State stroke)
	{
		using var game = new Game();
		MatchManager match = StartQuick(game);
		BallManager ball = Game.Find<BallManager>("MatchManager/Ball");
		game.Do("tap", "wait 0.9", "tap", "wait 0.5");
		Assert.NotEqual(match.MyPlayer, ball.LastReceivePlayer);
		game.Do("tilt " + tilt, "wait 0.6", input, "wait 0.2");
		Assert.Equal(match.MyPlayer, ball.LastReceivePlayer);
		Assert.Equal(stroke, ball.GetState());
	}

	// Swiped sideways at the toss with the device tilted, the serve is a slice.
	[Fact]
	public void TiltedSwipeServesASlice()
	{
		using var game = new Game();
		StartQuick(game);
		game.Do("tilt 1", "tap", "wait 0.9", "swipe 200 0", "wait 0.1");
		Assert.Equal(BallManager.State.SLICE_SERVE, Game.Find<BallManager>("MatchManager/Ball").GetState());
	}

	// The CPU serves every kind its table weighs (flat, slice, spin, top-slice), as StartServe tells them apart.
	[Fact]
	public void CpuServesEveryKindItsTableWeighs()
	{
		using var game = new Game();
		game.Do("wait 1", "press TouchQuick", "wait 1");
		MatchManager match = Game.Find<MatchManager>("MatchManager");
		AiManager cpu = match.GetOppTeam(match.MyPlayer).Player01.GetComponent<AiManager>();
		Flag[] kinds = Enumerable.Range(0, 200).Select(_ => cpu.GetCtrlServe() & (Flag.FLAT_S | Flag.SLICE_S | Flag.SPIN_S | Flag.TOPSLICE_S)).Distinct().ToArray();
		Assert.Equal(new[] { Flag.FLAT_S, Flag.SLICE_S, Flag.SPIN_S, Flag.TOPSLICE_S }.OrderBy(f => f), kinds.OrderBy(f => f));
	}
}
