/*
 * Builds modal dialogs on the UI. Each DialogShow call makes sure a DialogRoot exists under the UI
 * root and a single shared black backdrop exists. It then adds a fresh panel holding one prefab
 * chosen by the Dialog_ID, with its text set through Dialog01 where the case needs it. Three
 * announcement kinds (mission clear, effect release, special release) are queued as bits in
 * SaveLoad.savedata.bDialog by SetFlag. ShowAnnounceDialog opens the first pending one. NextDialog
 * reads the DialogSatate that DialogShow recorded and opens the next pending one, or saves once
 * none is left.
 */
using UnityEngine;

public class DialogManager : MonoBehaviourSingleton<DialogManager>
{
	public GameObject prfDialogRoot;
	public GameObject prfDialog01;
	public GameObject prfDialog02;

	/// <summary>
	/// Indexed per case in DialogShow: 0 plain message, 1 HELP, 2 MYDATA, 3 HELP_PLAY, 4 result
	/// message, 5 restore confirmation, 6 and 7 the SP purchase dialogs that take caller text. The
	/// array therefore needs at least eight entries.
	/// </summary>
	public GameObject[] prfDialog;
	public GameObject prfBlack;

	public GameObject goUIRoot;

	/// <summary>
	/// Holds the panel created by the latest DialogShow call; each call replaces this reference
	/// with a new panel.
	/// </summary>
	GameObject goPanel;
	Transform rootDialog;

	/// <summary>
	/// Set once the backdrop has been created, so later calls reuse it instead of stacking more;
	/// nothing in this class clears it.
	/// </summary>
	public bool bBlack = false;

	/// <summary>
	/// Kind of the dialog opened last; NextDialog picks the follow-up from it.
	/// </summary>
	public Dialog_ID DialogSatate = Dialog_ID.NONE;

	/// <summary>
	/// Distinct bits in bDialog, one per announcement kind, so all three can be pending at once;
	/// for example 1|4 = 5 means mission clear and special release are waiting.
	/// </summary>
	int maskMission = 1;
	int maskEffect = 2;
	int maskSpecial = 4;

	public Dialog_Button PrevButton = Dialog_Button.NONE;

	void Update()
	{
	}

	/// <summary>
	/// custom is read only by SP_CHECK_BUY and SP_SUCCESS_BUY; every other case ignores it.
	/// </summary>
	public void DialogShow( Dialog_ID idx, string custom="" )
	{
		// Looks for "UI Root" first and only then for "PlayUI"; FindDialogRoot needs one of them
		// to exist.
		if( goUIRoot == null )
		{
			goUIRoot = GameObject.Find("UI Root");
		}

		if( goUIRoot == null )
		{
			goUIRoot = GameObject.Find("PlayUI");
		}

        // Runs the lookup only while rootDialog is null, so the result is reused across calls.
        if (rootDialog == null)
        {
			rootDialog = FindDialogRoot();
		}

        if (bBlack == false)
        {
			GameObject goBlack = (GameObject)GameObject.Instantiate( prfBlack );
            goBlack.name = "black";
            goBlack.transform.parent = rootDialog;
			goBlack.transform.localScale = Vector3.one;
            goBlack.transform.localPosition = ( Vector3.forward * -1.0f );

			bBlack = true;
		}

		// A new panel is made on every call and earlier panels are left in place; this method
		// never removes them.
		goPanel =  new GameObject();
        goPanel.name = "panel_Dialog";
        goPanel.transform.parent = rootDialog;
        goPanel.transform.localScale = Vector3.one;
        goPanel.transform.localPosition = ( Vector3.forward * -2.0f );
		goPanel.layer = LayerMask.NameToLayer("NGUI_Collider");
		UIPanel panel = goPanel.AddComponent<UIPanel>();
		// Depth 11 sets this panel's draw order among NGUI panels, where higher depths draw on
		// top.
		panel.depth = 11;


		// Recorded before the switch, so NextDialog sees the kind even for IDs that have no case.
		DialogSatate = idx;

		switch( idx )
		{
		case Dialog_ID.CHARA_RELEASE:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[0] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				goDialog.GetComponent<Dialog01>().SetString("新しいキャラ解放");
			}
			break;
		case Dialog_ID.HELP:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[1] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
			}
			break;
		case Dialog_ID.HELP_PLAY:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[3] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
			}
			break;
		case Dialog_ID.MYDATA:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[2] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
			}
			break;
		case Dialog_ID.MISSION_CLEAR:
			{
				// XOR flips the mission bit. When reached from ShowAnnounceDialog or NextDialog
				// the bit is set, so this clears it; for example bDialog 7 becomes 6.
				SaveLoad.savedata.bDialog ^= maskMission;

				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[0] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
                // The reward shown is numClearAnnounce times 100; for example 3 pending clears
                // gives 300TP.
                string str = "課題をクリアしたため、\r\n" + ( SaveLoad.savedata.numClearAnnounce * 100 ).ToString() + "TP 獲得しました。";
                goDialog.GetComponent<Dialog01>().SetString(str);
				// Reset after the text is built, so the next announcement counts only new clears.
				SaveLoad.savedata.numClearAnnounce = 0;

				// The effect-release case raises the same isNewMainMis flag, while the special
				// case raises isNewMainSp instead.
				SaveLoad.savedata.isNewMainMis = true;
			}
			break;
		case Dialog_ID.EFFECT_RELEASE:
			{
				// Same toggle as the mission case, applied to bit 2.
				SaveLoad.savedata.bDialog ^= maskEffect;

				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[0] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				string str = "新しい効果が\r\n解放されました。";
				goDialog.GetComponent<Dialog01>().SetString(str);

				SaveLoad.savedata.isNewMainMis = true;
			}
			break;
		case Dialog_ID.SPECIAL_RELEASE:
			{
				SaveLoad.savedata.bDialog ^= maskSpecial;

				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[0] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				string str = "新しいスペシャルコンテンツが\r\n解放されました。";
				goDialog.GetComponent<Dialog01>().SetString(str);

				SaveLoad.savedata.isNewMainSp = true;
			}
			break;
		case Dialog_ID.CHECK_RESTORE:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[5] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				goDialog.GetComponent<Dialog01>().SetString("購入済コンテンツの情報を\r\n復元しますか？");
			}
			break;
		case Dialog_ID.SUCCESS_BUY:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[4] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				goDialog.GetComponent<Dialog01>().SetString("購入に成功しました。");
			}
			break;
		case Dialog_ID.FALED_BUY:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[4] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				goDialog.GetComponent<Dialog01>().SetString("通信に失敗しました。\r\n通信環境を確認の上、\r\n再度通信してください。");
			}
			break;
		case Dialog_ID.SUCCESS_RESTORE:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[4] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				goDialog.GetComponent<Dialog01>().SetString("購入情報の復元に\r\n成功しました。");
			}
			break;
		case Dialog_ID.ALLREADY_PURCHASE:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[4] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				goDialog.GetComponent<Dialog01>().SetString("このコンテンツは既に購入済みのため、\r\n無料で使用できます。");
			}
			break;

		case Dialog_ID.SP_FAILED_INIT:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[4] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				goDialog.GetComponent<Dialog01>().SetString("通信に失敗しました。\r\n\r\n申し訳ありませんが\r\n時間を置いて通信を行うか\r\n再度お試しください");
			}
			break;
		case Dialog_ID.SP_CHECK_BUY:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[6] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				goDialog.GetComponent<Dialog01>().SetString(custom);
			}
			break;
		case Dialog_ID.SP_NOTENOUGH:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[4] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				goDialog.GetComponent<Dialog01>().SetString("所持SPが足りません\r\nサイトでSPの購入を\r\n行ってください");
			}
			break;
		case Dialog_ID.SP_FAILED_BUY:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[4] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				goDialog.GetComponent<Dialog01>().SetString("購入に失敗しました\r\n\r\n申し訳ありませんが\r\n時間を置いて通信を行うか\r\n再度お試しください");
			}
			break;
		case Dialog_ID.SP_SUCCESS_BUY:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[7] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				goDialog.GetComponent<Dialog01>().SetString( custom );
			}
			break;
		case Dialog_ID.SP_FAILED_RESTORE:
			{
				GameObject goDialog = (GameObject)GameObject.Instantiate( prfDialog[4] );
				goDialog.name = "Dialog";
				goDialog.transform.parent = goPanel.transform;
				goDialog.transform.localScale = Vector3.one;
				goDialog.transform.localPosition = Vector3.zero;
				goDialog.GetComponent<Dialog01>().SetString("復元に失敗しました\r\n\r\n申し訳ありませんが\r\n時間を置いて通信を行うか\r\n再度お試しください");
			}
			break;

		// An unhandled ID still leaves the backdrop and an empty panel behind.
		default:
			break;
		}
	}

	/// <summary>
	/// Returns the DialogRoot child of goUIRoot, instantiating prfDialogRoot there when it is
	/// absent. goUIRoot must already be set.
	/// </summary>
	Transform FindDialogRoot()
	{
		// FindChild with a plain name matches direct children only, so a DialogRoot nested deeper
		// is not found and a new one is created.
		Transform t = goUIRoot.transform.FindChild("DialogRoot");

		if( t == null )
		{
			GameObject go = (GameObject)GameObject.Instantiate( prfDialogRoot );
			go.name = "DialogRoot";
			go.transform.parent = goUIRoot.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			t = go.transform;
		}

		return t;
	}

	/// <summary>
	/// Opens at most one announcement, in priority order mission clear, effect release, special
	/// release. It does nothing when bDialog has none of the three bits.
	/// </summary>
	public void ShowAnnounceDialog()
	{
		if( ( SaveLoad.savedata.bDialog & maskMission ) != 0 )
		{
			DialogShow( Dialog_ID.MISSION_CLEAR );
		}
		else if( ( SaveLoad.savedata.bDialog & maskEffect ) != 0 )
		{
			DialogShow( Dialog_ID.EFFECT_RELEASE );
		}
		else if( ( SaveLoad.savedata.bDialog & maskSpecial ) != 0 )
		{
			DialogShow( Dialog_ID.SPECIAL_RELEASE );
		}
	}

	/// <summary>
	/// Uses DialogSatate to find the next pending announcement in the same priority order. It
	/// returns false after opening one, and true after saving when none remains. Trace: bDialog 6
	/// after a mission clear opens EFFECT_RELEASE (6 to 4) and returns false. The next call opens
	/// SPECIAL_RELEASE (4 to 0). The third call falls to default, saves and returns true.
	/// </summary>
	public bool NextDialog()
	{
		bool next = true;

        switch( DialogSatate )
		{
		// The mission bit is not checked here because showing MISSION_CLEAR already flipped it.
		case Dialog_ID.MISSION_CLEAR:
			{
				if( ( SaveLoad.savedata.bDialog & maskEffect ) != 0 )
				{
					DialogShow( Dialog_ID.EFFECT_RELEASE );
					next = false;
				}
				else if( ( SaveLoad.savedata.bDialog & maskSpecial ) != 0 )
				{
					DialogShow( Dialog_ID.SPECIAL_RELEASE );
					next = false;
				}
				break;
			}
		case Dialog_ID.EFFECT_RELEASE:
			{
				if( ( SaveLoad.savedata.bDialog & maskSpecial ) != 0 )
				{
					DialogShow( Dialog_ID.SPECIAL_RELEASE );
					next = false;
				}
				break;
			}
		// Any other kind, SPECIAL_RELEASE included, has no follow-up.
		default:
			{
				break;
			}
		}

		// Saves only at the end of a chain, writing the bits cleared by the toggles and the reset
		// clear counter.
		if( next )
		{
			SaveLoad.Save();
		}

		return next;
	}

	/// <summary>
	/// Queues an announcement by OR-ing its bit, so repeated calls for one kind leave a single
	/// pending entry. Other IDs are ignored, and nothing is shown or saved here.
	/// </summary>
	public void SetFlag( Dialog_ID idxDialog )
	{
		switch( idxDialog )
		{
		case Dialog_ID.MISSION_CLEAR:
			{
				SaveLoad.savedata.bDialog |= maskMission;
				break;
			}
		case Dialog_ID.EFFECT_RELEASE:
			{
				SaveLoad.savedata.bDialog |= maskEffect;
				break;
			}
		case Dialog_ID.SPECIAL_RELEASE:
			{
				SaveLoad.savedata.bDialog |= maskSpecial;
				break;
			}
		default:
			{
				break;
			}
		}
	}
}
