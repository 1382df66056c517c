// Scene builder part: the match overlay "PlayUI" (UIManager and the UI_* objects it and they name), built by the Match scene.
using UnityEngine;
using B = Build;

static class MatchUI
{
	/// <summary>
	/// The method name Build hides the Build class inside MatchUI, so its helpers are reached
	/// through the alias B.
	/// </summary>
	public static void Build()
	{
		// PlayUI is made as a root object with no parent.
		GameObject root = B.Make("PlayUI");
		Transform r = root.transform;
		UIManager ui = root.AddComponent<UIManager>();

		// In play: score, announce, combo, rally, gauges, frame UI (icons, special stock), special area, pause button.
		ui.goPlay = B.Make("Play", r);
		// Score, announce, combo, rally, gauges and the frame UI all sit under Play, so toggling
		// goPlay hides or shows them together.
		Transform play = ui.goPlay.transform;
		ui.goScore = Score(play);
		ui.goAnnounce = Announce(play);
		ui.goCombo = Combo(play);
		ui.goRally = Rally(play);
		UI_Gauge gauge = B.Add<UI_Gauge>("PowerGauge", play);
		gauge.uiSlide_1p = B.Add<UISlider>("Power1P", gauge.transform);
		gauge.uiSlide_2p = B.Add<UISlider>("Power2P", gauge.transform);
		ui.goPowerGauge = gauge.gameObject;
		UI_LeadGauge lead = B.Add<UI_LeadGauge>("LeadGauge", play);
		lead.uiSlider = B.Add<UISlider>("Slider", lead.transform);
		lead.sp1P = B.Sprite("Gold1P", lead.transform, "lead_gold");
		lead.sp2P = B.Sprite("Gold2P", lead.transform, "lead_gold");
		ui.goLeadGauge = lead.gameObject;
		ui.goFlameEtc = B.Make("FlameEtc", play);
		Transform etc = ui.goFlameEtc.transform;
		ui.icon1p = B.Sprite("Icon1P", etc);
		ui.icon2p = B.Sprite("Icon2P", etc);
		ui.special1p = B.Sprite("Special1P", etc, "skill_num0");
		ui.special2p = B.Sprite("Special2P", etc, "skill_num0");
		ui.goSpecialArea = B.Sprite("SpecialArea", play, "button_skill_off").gameObject;
		// The pause button calls UIManager.TouchPause, not a method of a child script.
		ui.goPauseButton = B.Button("TouchPause", ui, play).gameObject;

		// Flame, pause, result and ad hang directly under PlayUI, outside Play, so they stay
		// independent of goPlay's state.
		ui.goFlame = B.Sprite("Flame", r, "frame").gameObject;
		ui.goPause = Pause(ui, r);
		ui.goResult = Result(ui, r);
		// The ad button is bound to UIManager.TouchAd and starts inactive.
		ui.goAd = B.Button("TouchAd", ui, r).gameObject;
		ui.goAd.SetActive(false);
	}

	/// <summary>
	/// Every clip gets the same one-second length, and playAutomatically is off, so a clip plays
	/// only when a script starts it by name.
	/// </summary>
	static void Anim(GameObject go, params string[] clips)
	{
		Animation a = go.AddComponent<Animation>();
		a.playAutomatically = false;
		foreach (string c in clips) a.AddClip(c, 1f);
	}

	// UI_Score: hidden until a point; its "Anim" plays Score1PUpdate/Score2PUpdate while the now/next numbers show.
	static GameObject Score(Transform parent)
	{
		UI_Score score = B.Add<UI_Score>("Score", parent);
		score.goScore = B.Make("Anim", score.transform);
		Anim(score.goScore, "Score1PUpdate", "Score2PUpdate");
		Transform t = score.goScore.transform;
		score.spNow1P = B.Sprite("Now1P", t, "score_number00");
		score.spNext1P = B.Sprite("Next1P", t, "score_number00");
		score.spNow2P = B.Sprite("Now2P", t, "score_number00");
		score.spNext2P = B.Sprite("Next2P", t, "score_number00");
		// Deactivated last, after all children are attached, so the whole score block starts
		// hidden.
		score.gameObject.SetActive(false);
		return score.gameObject;
	}

	// UI_Announce: a word (and a sub word) under an animated object each; the words show while the first plays.
	static GameObject Announce(Transform parent)
	{
		UI_Announce announce = B.Add<UI_Announce>("Announce", parent);
		announce.goAnimation1 = B.Make("Anim1", announce.transform);
		announce.goAnimation2 = B.Make("Anim2", announce.transform);
		Anim(announce.goAnimation1, "Announce");
		Anim(announce.goAnimation2, "AnnounceSub");
		// Each word is a child of its animated object and starts inactive, so it moves with that
		// animation once shown.
		announce.goOneWord = Word("OneWord", announce.goAnimation1.transform);
		announce.goSubWord = Word("SubWord", announce.goAnimation2.transform);
		return announce.gameObject;
	}

	static GameObject Word(string name, Transform parent)
	{
		GameObject go = B.Make(name, parent);
		B.Sprite("one", go.transform);
		go.SetActive(false);
		return go;
	}

	static GameObject Combo(Transform parent)
	{
		UI_Combo combo = B.Add<UI_Combo>("Combo", parent);
		Transform t = combo.transform;
		// Unlike Score and Rally, Combo stays active and starts transparent through a UIWidget at
		// alpha 0; its ComboIn clip sits on the combo root itself.
		combo.gameObject.AddComponent<UIWidget>().alpha = 0;
		Anim(combo.gameObject, "ComboIn");
		// Each digit has a back sprite made before its front one; the combo has two digits, Num1
		// and Num2.
		combo.spNum2Back = B.Sprite("Num2Back", t);
		combo.spNum1Back = B.Sprite("Num1Back", t);
		combo.spNum2 = B.Sprite("Num2", t);
		combo.spNum1 = B.Sprite("Num1", t);
		combo.spComboChara = B.Sprite("Word", t, "combo_word");
		// Five colours: white, yellow, orange, red, magenta.
		combo.colorTrans = new[] { Color.white, new Color(1f, 1f, 0f), new Color(1f, 0.5f, 0f), new Color(1f, 0f, 0f), new Color(1f, 0f, 1f) };
		return combo.gameObject;
	}

	static GameObject Rally(Transform parent)
	{
		UI_Rally rally = B.Add<UI_Rally>("Rally", parent);
		Transform t = rally.transform;
		// The rally has three digits with backs; only Num1 starts with a sprite, combo_num0, and
		// the rest get none here.
		rally.spNum3Back = B.Sprite("Num3Back", t);
		rally.spNum2Back = B.Sprite("Num2Back", t);
		rally.spNum1Back = B.Sprite("Num1Back", t);
		rally.spNum3 = B.Sprite("Num3", t);
		rally.spNum2 = B.Sprite("Num2", t);
		rally.spNum1 = B.Sprite("Num1", t, "combo_num0");
		rally.spRallyChara = B.Sprite("Word", t, "rally_word");
		rally.gameObject.SetActive(false);
		return rally.gameObject;
	}

	// The pause screen: settings, the point, the set, the score board, and UIManager's continue/quit/help buttons.
	static GameObject Pause(UIManager ui, Transform parent)
	{
		UI_Pause pause = B.Add<UI_Pause>("Pause", parent);
		Transform t = pause.transform;
		B.Sprite("Back", t, "pause_back");
		pause.goSetting = B.Make("Setting", t);
		pause.spSettingGame = B.Sprite("Game", pause.goSetting.transform);
		pause.spSettingSet = B.Sprite("Set", pause.goSetting.transform);
		pause.goPoint = B.Make("Point", t);
		pause.spPoint1p = B.Sprite("Point1P", pause.goPoint.transform);
		pause.spPoint2p = B.Sprite("Point2P", pause.goPoint.transform);
		pause.goSet = B.Make("Set", t);
		pause.spNowSet = B.Sprite("NowSet", pause.goSet.transform);
		// A score board of its own, separate from the one the result screen builds.
		pause.uiScoreBoard = ScoreBoard(t);
		// Continue, Quit and Help are bound to UIManager and stored on it, though they sit under
		// the pause screen; Continue also carries a ButtonBlink clip.
		ui.btnContinue = B.Button("TouchContinue", ui, t);
		Anim(ui.btnContinue.gameObject, "ButtonBlink");
		ui.btnQuit = B.Button("TouchQuit", ui, t);
		ui.btnHelp = B.Button("TouchHelp", ui, t);
		pause.gameObject.SetActive(false);
		return pause.gameObject;
	}

	// UI_ScoreBoard: a OneSet per set (games of 1P and 2P) and the sets won.
	static UI_ScoreBoard ScoreBoard(Transform parent)
	{
		UI_ScoreBoard board = B.Add<UI_ScoreBoard>("ScoreBoard", parent);
		Transform t = board.transform;
		// The number of sets comes from the length goSetScore already has; names are one-based, so
		// i = 0 makes Set1, and each OneSet's spGame must already hold two entries.
		for (int i = 0; i < board.goSetScore.Length; i++)
		{
			OneSet set = B.Add<OneSet>("Set" + (i + 1), t);
			set.spGame[0] = B.Sprite("Game1P", set.transform);
			set.spGame[1] = B.Sprite("Game2P", set.transform);
			board.goSetScore[i] = set.gameObject;
		}
		// spSet must already hold two entries: [0] for 1P, [1] for 2P.
		board.spSet[0] = B.Sprite("Sets1P", t);
		board.spSet[1] = B.Sprite("Sets2P", t);
		return board;
	}

	// The result screen: the word (and round), the score board, the points earned, and UIManager's buttons.
	static GameObject Result(UIManager ui, Transform parent)
	{
		UI_Result result = B.Add<UI_Result>("Result", parent);
		Transform t = result.transform;
		// Back, Round, the score board and GetPoint start inactive while Word stays active, and
		// the whole Result is then hidden.
		result.goBack = B.Sprite("Back", t, "result_back").gameObject;
		result.goBack.SetActive(false);
		result.spResult = B.Sprite("Word", t);
		result.spRound = B.Sprite("Round", t);
		result.spRound.gameObject.SetActive(false);
		result.uiScoreBoard = ScoreBoard(t);
		result.uiScoreBoard.gameObject.SetActive(false);
		UI_GetPoint point = B.Add<UI_GetPoint>("GetPoint", t);
		point.labelPoint1_word = B.Add<UILabel>("Word1", point.transform);
		point.labelPoint1 = B.Add<UILabel>("Point1", point.transform);
		point.labelPoint2_word = B.Add<UILabel>("Word2", point.transform);
		point.labelPoint2 = B.Add<UILabel>("Point2", point.transform);
		point.labelPointSum = B.Add<UILabel>("Sum", point.transform);
		result.goPointResult = point.gameObject;
		result.goPointResult.SetActive(false);
		result.goRetry = B.Button("TouchRetry", ui, t).gameObject;
		result.goMenu = B.Button("TouchMenu", ui, t).gameObject;
		// The Next button is kept twice: ui.btnNext and result.goNext point at the same object.
		ui.btnNext = B.Button("TouchNext", ui, t);
		result.goNext = ui.btnNext.gameObject;
		result.gameObject.SetActive(false);
		return result.gameObject;
	}
}
