using System;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	// Title, TouchStart, and the menu with the news of its first entry closed.
	static Game Menu()
	{
		var game = new Game();
		game.ToMenu();
		return game;
	}

	[Fact]
	public void NewPlayerGetsTheNewsThenTheBadgesAndMyData()
	{
		using var game = new Game();
		string shown = game.Do("wait 1", "press TouchStart", "wait 1", "show");
		// The three ad calls must come in this order; carriage returns are stripped so the check
		// does not depend on line endings.
		Assert.Contains("ad: ADGUnitySDK.showADG\nad: GF.ActivateGF\nad: GF.LoadPopupAd", shown.Replace("\r", ""));
		// the first entry and the month of play clear two missions
		Assert.Contains("200TP 獲得しました。", shown);
		Assert.DoesNotContain("New sprite", shown);
		shown = game.Do("press TouchOK", "wait 0.1", "show");
		Assert.DoesNotContain("black", shown);
		Assert.Contains("UI Root/spMissionNew sprite", shown);
		Assert.Contains("UI Root/spSousaNew sprite", shown);
		Assert.DoesNotContain("spSpecialNew", shown);
		// A record and its new flag are set by hand: MyData must show the record and clear the
		// flag, and the restart shows the record was saved.
		SaveLoad.savedata.numMaxRally = 42;
		SaveLoad.savedata.isNewMainRec = true;
		shown = game.Do("press TouchMyData", "wait 0.1", "show");
		Assert.Contains("Dialog/MaxRally label: 42", shown);
		Assert.Contains("Dialog/Point label: 200TP", shown);
		Assert.False(SaveLoad.savedata.isNewMainRec);
		game.Start();
		game.Do("wait 1");
		Assert.Equal(42, SaveLoad.savedata.numMaxRally);
	}

	// The starting save: characters 0 and 4, courts 0, 1 and the month's; content bits as the tables map them.
	[Theory]
	[InlineData(299, 0, 0, 0, 0, 0)]
	[InlineData(300, 0, 1 << 1, 0, 0, 1)]
	[InlineData(300, 1 << 1, 0, 0, 0, 0)]
	[InlineData(99999, 0, 0xEE, 0xF, 0x3C0, 0x3FC3F)]   // courts 2..5 (-1) stay locked
	public void CheckReleaseUnlocksWhatTheTPReaches(int tp, int released, int chara, int costume, int court, int contents)
	{
		using var game = Menu();
		// monthRelease maps the month (1 to 12, so index 0 to 11) to a court index, and the shift
		// turns that into its release bit.
		int month = 1 << DT_Court.monthRelease[DateTime.Now.Month - 1];
		SaveLoad.savedata.numPoint = tp;
		// 17 sets bits 0 and 4, the starting characters, and 3 on the courts sets courts 0 and 1.
		SaveLoad.savedata.byCharaRelease = 17 | released;
		SaveLoad.savedata.byCostumeRelease = SaveLoad.savedata.byCharaNew = SaveLoad.savedata.byCostumeNew = 0;
		SaveLoad.savedata.byCourtRelease = 3 | month;
		SaveLoad.savedata.byCourtNew = SaveLoad.savedata.byContentsRelease = SaveLoad.savedata.bDialog = 0;
		Game.Find<S_MainMenu>("UI Root").CheckRelease();
		Assert.Equal(17 | released | chara, SaveLoad.savedata.byCharaRelease);
		Assert.Equal(chara, SaveLoad.savedata.byCharaNew);
		Assert.Equal(costume, SaveLoad.savedata.byCostumeNew);
		Assert.Equal(3 | month | court, SaveLoad.savedata.byCourtRelease);
		Assert.Equal(court, SaveLoad.savedata.byCourtNew);
		Assert.Equal(contents, SaveLoad.savedata.byContentsRelease);
		// The new-content notice (bit 4) is expected exactly when a character was newly released,
		// as the rows have it.
		Assert.Equal(chara != 0 ? 4 : 0, SaveLoad.savedata.bDialog);
	}

	// bDialog bits: 1 mission clear (M), 2 new effect (E), 4 new special content (S).
	[Theory]
	[InlineData(7, "MES")]
	[InlineData(5, "MS")]
	[InlineData(3, "ME")]
	[InlineData(6, "ES")]
	[InlineData(4, "S")]
	public void AnnouncementsShowOneAfterAnotherAndTheEndSaves(int pending, string expected)
	{
		using var game = Menu();
		DialogManager dialog = MonoBehaviourSingleton<DialogManager>.I;
		SaveLoad.savedata.bDialog = pending;
		// With three clears pending, the clear notice reads 300TP, which is how the loop tells it
		// apart from the others.
		SaveLoad.savedata.numClearAnnounce = 3;
		SaveLoad.Save();
		dialog.ShowAnnounceDialog();
		string seen = "";
		// The length cap ends the loop if the dialogs never close, so that case fails on the
		// compare instead of hanging.
		while (dialog.bBlack && seen.Length < 4)
		{
			string text = Game.Find<UILabel>("Dialog/label").text;
			// A label that matches none of the three shows up as "?" and fails the compare.
			seen += text.Contains("300TP") ? "M" : text.Contains("効果") ? "E" : text.Contains("スペシャル") ? "S" : "?";
			game.Do("press TouchOK", "wait 0.1");
		}
		Assert.Equal(expected, seen);
		Assert.Equal(Dialog_ID.NONE, dialog.DialogSatate);
		Assert.Null(GameObject.Find("black"));
		Assert.Equal(0, SaveLoad.savedata.bDialog);
		// The save written when the last notice closes must match the current data byte for byte,
		// as Base64.
		Assert.Equal(Convert.ToBase64String(SaveLoad.savedata.ToBytes()), PlayerPrefs.GetString("SaveData"));
	}
}
