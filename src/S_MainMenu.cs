/*
 * Main menu scene. Start resets the time scale and starts menu music. It then unlocks the
 * characters, costumes and courts that the saved point total has reached, and runs the timer and
 * mission checks. Finally it shows any announcement, writes mission state to savedata, saves, and
 * starts the ad calls. Update sets the "new" badges once, on the first frame with no dialog
 * overlay. The touch handlers play a sound, set the play mode in PLYENV where needed, and change
 * scene or open a dialog, clearing the matching new flag where one exists.
 */
using UnityEngine;

/// <summary>
/// メインメニューシーンスクリプト
/// </summary>
public class S_MainMenu : MonoBehaviour 
{

    // スプライト 
    public UISprite spSpecialNew;
    public UISprite spRecordNew;
    public UISprite spMissionNew;
    public UISprite spSousaNew;

    /// <summary>
    /// Cleared the first time Update sees no overlay, so the badges are set only once per scene
    /// load. Handlers that clear a flag hide their badge themselves.
    /// </summary>
    bool b1st = true;

    //-------------------------------------------------
    //! @brief  Awake
    //-------------------------------------------------
    void Awake()
    {
    }

    //-------------------------------------------------
    //! @brief Start
    //-------------------------------------------------
    public void Start()
    {

        // ゲーム進行状態を設定
        Time.timeScale = 1.0f;

        // BGM再生
        MonoBehaviourSingleton<SoundManager>.I.PlayBGM(0, SNDID.BGM.MENU);

        // キャラクター解放の確認
        CheckRelease();

        // タイマー処理を呼ぶ
        MonoBehaviourSingleton<SceneManager>.I.UpdateTime();
        
        // ミッションの完了をチェック
        // プレイ時間取得完了チェック
        MonoBehaviourSingleton<MissionManager>.I.CheckPlayTime();

        // 全体クリアのチェック
        MonoBehaviourSingleton<MissionManager>.I.AllClearCheck();

        // ミッションのクリア数をチェック
        MonoBehaviourSingleton<MissionManager>.I.UpdateClearNum();

        // アナウンスがあるか確認
        MonoBehaviourSingleton<DialogManager>.I.ShowAnnounceDialog();

        // ミッションの状態をセーブデータへ反映
        MonoBehaviourSingleton<MissionManager>.I.ToSaveData();

        // ミッション保存
        SaveLoad.Save();

        //ADG広告を表示
        ADGUnitySDK.showADG();

        // GFアクティベート
        GF.ActivateGF();

        // GFポップアップ広告読み込み
        GF.LoadPopupAd();

    }

    //-------------------------------------------------
    //! @brief Update
    //-------------------------------------------------
    public void Update()
    {
        //dialogが表示されていない場合
        if ((!MonoBehaviourSingleton<DialogManager>.I.bBlack)
        && (b1st == true))
        {
            b1st = false;

            spSpecialNew.gameObject.SetActive(SaveLoad.savedata.isNewMainSp);
            spRecordNew.gameObject.SetActive(SaveLoad.savedata.isNewMainRec);
            // The mission badge also shows when FindNew returns true, even if the saved menu flag
            // for missions is false.
            spMissionNew.gameObject.SetActive(SaveLoad.savedata.isNewMainMis || MonoBehaviourSingleton<MissionManager>.I.FindNew());
            spSousaNew.gameObject.SetActive(SaveLoad.flags.isNewSousa);
        }
   }

    //-------------------------------------------------
    //! @brief ボタンを押した時のイベント
    //-------------------------------------------------
    public void TouchFreePlay()
    {
        // Free play and rally open the same character select scene; the mode set here is what
        // tells them apart.
        PLYENV.noMode = PLYENV.Mode.Free;
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
        MonoBehaviourSingleton<SceneManager>.I.ChangeScene("CharacterSelectFreePlay", true);
    }

    public void TouchTournament()
    {
        PLYENV.noMode = PLYENV.Mode.Tournament;
        // A new tournament starts from zero wins, with the opponent list cleared before character
        // select.
        PLYENV.noTournamentWin = 0;
        PLYENV.ClearTournamentVSChara();
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
        MonoBehaviourSingleton<SceneManager>.I.ChangeScene("CharacterSelectTournament", true);
    }

    public void TouchKadai()
    {
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
        MonoBehaviourSingleton<SceneManager>.I.ChangeScene("Kadai", true);
        // The flag is cleared only in memory; it reaches storage on the next Save call.
        SaveLoad.savedata.isNewMainMis = false;
    }

    public void TouchContents()
    {
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
        MonoBehaviourSingleton<SceneManager>.I.ChangeScene("Contents_Google_ios", true);
        SaveLoad.savedata.isNewMainSp = false;
    }

    public void TouchSetting()
    {
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
		MonoBehaviourSingleton<SceneManager>.I.ChangeScene("GameSetting", true);
    }

    public void TouchRally()
    {
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
        PLYENV.noMode = PLYENV.Mode.Rally;
        MonoBehaviourSingleton<SceneManager>.I.ChangeScene("CharacterSelectFreePlay", true);
    }

    public void TouchQuick()
    {
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);

        // A quick match skips selection. Player one gets a random unlocked character and costume.
        // Player two's character comes from GetRandomCharaID rather than the unlocked-only
        // variant. The court is a random unlocked one.
        PLYENV.noMode = PLYENV.Mode.Quick;
        //CPUの強さを設定
        PLYENV.settingClass = SaveLoad.settings.noCPUStrength;

        //キャラ・コート・3つ決めます
        PLYENV.noChara_1p = GameDefine.GetRandomUnlockCharaID();
        PLYENV.noCostume_1p = GameDefine.GetRandomUnlockCostumeID();
        PLYENV.noChara_2p = GameDefine.GetRandomCharaID();
        PLYENV.noCostume_2p = GameDefine.GetRandomUnlockCostumeID();
        PLYENV.noCourt = GameDefine.GetRandomUnlockCourtID();

        MonoBehaviourSingleton<SceneManager>.I.ChangeScene("Match", true);
    }

    public void TouchHelp()
    {
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
        MonoBehaviourSingleton<DialogManager>.I.DialogShow(Dialog_ID.HELP, string.Empty);
    }

    public void TouchSousa()
    {
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
        MonoBehaviourSingleton<DialogManager>.I.DialogShow(Dialog_ID.HELP_PLAY, string.Empty);
        SaveLoad.flags.isNewSousa = false;
        // The badge is hidden directly because Update only sets badges on its first pass.
        spSousaNew.gameObject.SetActive(false);
    }

   public void TouchMyData()
   {
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);

        // タイマー処理を呼ぶ
        MonoBehaviourSingleton<SceneManager>.I.UpdateTime();

        // マイデータ表示
        SaveLoad.Save();
        // The timer update and save both run before this dialog opens. The record badge is cleared
        // and hidden only afterwards.
        MonoBehaviourSingleton<DialogManager>.I.DialogShow(Dialog_ID.MYDATA, string.Empty);
        SaveLoad.savedata.isNewMainRec = false;
        spRecordNew.gameObject.SetActive(false);
   }

    /// <summary>
    /// For each unlockable item, it checks whether the saved point total has reached the item's
    /// threshold and the release bit is still unset. If so, it sets the release and new bits,
    /// releases the linked contents bit and flags the release dialog. Items already released are
    /// skipped, so repeat calls change nothing. Example: with 500 points and a threshold of 300 for
    /// character 3, bit 0x08 is set in both byCharaRelease and byCharaNew.
    /// </summary>
    public void CheckRelease()
    {
        // Eight characters, one bit each in byCharaRelease.
        for(int i = 0; i < (int)GameDefine.CharaID.CharaMax; ++i) 
        {
            if (SaveLoad.savedata.numPoint >= Chara_Release.Point[i]
                && (SaveLoad.savedata.byCharaRelease & (0x01 << i)) == 0)
            {
                MonoBehaviourSingleton<DialogManager>.I.SetFlag(Dialog_ID.SPECIAL_RELEASE);

                //リリース
                SaveLoad.savedata.byCharaRelease |= (0x01 << i);

                //NEW
                SaveLoad.savedata.byCharaNew |= (0x01 << i);

                //CONTENTS
                SaveLoad.SetContentsRelease(DT_Contents.CharaToContens[i], 1);
            }
        }

        // Four costumes are checked, each against its DT_Costume.Point entry.
        for (int i = 0; i < 4; ++i)
        {
            if (SaveLoad.savedata.numPoint >= DT_Costume.Point[i]
                && (SaveLoad.savedata.byCostumeRelease & (0x01 << i)) == 0)
            {
                MonoBehaviourSingleton<DialogManager>.I.SetFlag(Dialog_ID.SPECIAL_RELEASE);

                //リリース
                SaveLoad.savedata.byCostumeRelease |= (0x01 << i);

                //NEW
                SaveLoad.savedata.byCostumeNew |= (0x01 << i);

                //CONTENTS
                SaveLoad.SetContentsRelease(DT_Contents.CostumeToContents[i], 1);
            }
        }

        for (int i = 0; i < (int)GameDefine.CourtID.CourtMax; ++i)
        {
            // A threshold of -1 is skipped. Without this, any point total of zero or more would
            // pass the comparison and release that court.
            if (DT_Court.Point[i] == -1)
                continue;

            if (SaveLoad.savedata.numPoint >= DT_Court.Point[i]
                && (SaveLoad.savedata.byCourtRelease & (0x01 << i)) == 0)
            {
                MonoBehaviourSingleton<DialogManager>.I.SetFlag(Dialog_ID.SPECIAL_RELEASE);

                //リリース
                SaveLoad.savedata.byCourtRelease |= (0x01 << i);

                //NEW
                SaveLoad.savedata.byCourtNew |= (0x01 << i);

                //CONTENTS
                SaveLoad.SetContentsRelease(DT_Contents.CourtToContens[i], 1);
            }
        }
    }
}
