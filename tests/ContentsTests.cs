using System;
using UnityEngine;
using Xunit;

public class ContentsTests
{
	static DialogManager Dialog => MonoBehaviourSingleton<DialogManager>.I;

	// The contents screen after the boot, on a save changed by setup.
	static Game Open(Action setup = null, params string[] bought)
	{
		Unibiller.TestSetBought(bought);
		var game = new Game();
		game.Do("wait 1");
		setup?.Invoke();
		game.Open("Contents_Google_ios");
		return game;
	}

	static string State(int cn) => Game.Find<UILabel>("UI Root/Contents/Content" + cn.ToString("D2") + "/label").text;

	[Fact]
	public void UnpaidPurchaseReturnsToSelectionWithNothingReleased()
	{
		Unibiller.TestSetBought();
		using var game = new Game();
		game.ToMenu("press TouchContents", "wait 1");
		Assert.Contains("UI Root/TP label: " + SaveLoad.savedata.numPoint, game.Show());
		int monthCourt = DT_Contents.CourtToContens[DT_Court.monthRelease[DateTime.Now.Month - 1]];
		game.Do("press Content" + monthCourt.ToString("D2"), "wait 0.1");
		Assert.Contains("disabled: TouchBuy", game.Do("press TouchBuy"));
		game.Do("press Content00", "wait 0.1", "press TouchBuy", "wait 0.1");
		Assert.Contains("blocked: TouchBack", game.Do("press TouchBack"));
		Assert.Contains("billing: content_00 unpaid, purchase failed", game.Do("wait 0.5"));
		Assert.DoesNotContain("goBlocker", game.Show());
		Assert.Equal(0, SaveLoad.savedata.byContentsBuy);
		Assert.False(PLYENV.isReleased(0));
		Assert.Equal("未解放", State(0));
		Assert.Contains("scene: MainMenu", game.Do("press TouchBack", "wait 1"));
	}

	// A content the store account holds: Buy finds it bought, shows two dialogs, then releases it (BuyContents).
	[Theory]
	[InlineData(3, "content_03")]
	[InlineData(11, "content_11")]
	[InlineData(16, "content_16")]
	public void TestMarkedPurchaseReleasesItsContent(int cn, string id)
	{
		using var game = Open(null, id);
		game.Do("press Content" + cn.ToString("D2"), "wait 0.1", "press TouchBuy", "wait 0.6");
		Assert.Equal(Dialog_ID.ALLREADY_PURCHASE, Dialog.DialogSatate);
		game.Do("press TouchOK", "wait 0.1");
		Assert.Equal(Dialog_ID.SUCCESS_RESTORE, Dialog.DialogSatate);
		game.Do("press TouchOK", "wait 0.1");
		int other = DT_Contents.ContentsToOther[cn];
		int released = cn < 6 ? SaveLoad.savedata.byCharaRelease : cn < 14 ? SaveLoad.savedata.byCourtRelease : SaveLoad.savedata.byCostumeRelease;
		Assert.NotEqual(0, released & 1 << other);
		Assert.Equal(1 << cn, SaveLoad.savedata.byContentsBuy);
		Assert.Equal("購入済み", State(cn));
		Assert.DoesNotContain("goBlocker", game.Show());
		Assert.Contains("disabled: TouchBuy", game.Do("press TouchBuy"));
	}

	// Restore keeps what the account holds and what the points reached, and re-locks the rest.
	[Fact]
	public void RestoreReleasesBoughtAndRelocksUnpaidContents()
	{
		using var game = Open(() =>
		{
			SaveLoad.savedata.numPoint = 1000;
			SaveLoad.savedata.byCharaRelease |= 1 << 1 | 1 << 7;
			SaveLoad.savedata.byCostumeRelease = 1 << 3;
			SaveLoad.savedata.byContentsRelease |= 1 << 0 | 1 << 5 | 1 << 17;
		}, "content_12");
		game.Do("press TouchRestore", "wait 0.1");
		Assert.Equal(Dialog_ID.CHECK_RESTORE, Dialog.DialogSatate);
		Assert.Contains("billing: restored, 1 bought", game.Do("press TouchYes", "wait 0.1"));
		Assert.Equal(Dialog_ID.SUCCESS_RESTORE, Dialog.DialogSatate);
		Assert.Equal(1 | 1 << 1 | 1 << 4, SaveLoad.savedata.byCharaRelease);
		Assert.Equal(0, SaveLoad.savedata.byCostumeRelease);
		Assert.NotEqual(0, SaveLoad.savedata.byCourtRelease & 1 << 8);
		Assert.Equal(1 << 0, SaveLoad.savedata.byContentsRelease & (1 << 0 | 1 << 5 | 1 << 17));
		Assert.Equal(1 << 12, SaveLoad.savedata.byContentsBuy);
		Assert.Equal("購入済み", State(12));
		Assert.Equal("解放済み", State(0));
		Assert.Equal("未解放", State(5));
		Assert.Contains("scene: MainMenu", game.Do("press TouchOK", "wait 0.1", "press TouchBack", "wait 1"));
	}

	// Without the network Buy and Restore fail at once, or the restore fails in the stand-in (network lost after
	// the yes/no dialog); after the failure dialog the screen answers again.
	[Theory]
	[InlineData("TouchBuy")]
	[InlineData("TouchRestore")]
	[InlineData("TouchRestore", "network off", "press TouchYes")]
	public void FailureShowsTheDialogAndTheScreenAnswersAfter(string button, params string[] then)
	{
		using var game = Open();
		if (then.Length == 0) game.Do("network off");
		game.Do("press Content00", "wait 0.1", "press " + button, "wait 0.1");
		game.Do(then);
		game.Do("wait 0.1");
		Assert.Equal(Dialog_ID.FALED_BUY, Dialog.DialogSatate);
		game.Do("press TouchOK", "wait 0.1", "network on");
		Assert.Equal(0, SaveLoad.savedata.byContentsBuy);
		Assert.Contains("scene: MainMenu", game.Do("press TouchBack", "wait 1"));
	}
}
