/*
 * Title scene. Start loads saved data and releases the court for the current month. It then copies
 * the saved mission state into MissionManager and starts menu music, in that order so missions are
 * built from the loaded data. The start button goes to the main menu and clears the unique NEWFACE
 * mission. The quick button sets up a random quick match the same way the main menu does. Both
 * buttons hide the icon ad.
 */
using UnityEngine;

/// <summary>
/// タイトルシーン
/// </summary>
public class S_Title : MonoBehaviour
{

    //-------------------------------------------------
    //! @brief 起動時に呼ばれる処理
    //-------------------------------------------------
    void Start()
    {
        // セーブデータのロード
        SaveLoad.Load();


        //コートの解放確認
        SaveLoad.UpdateCourt();

        // ミッションデータのロード
        MonoBehaviourSingleton<MissionManager>.Instance.FromSaveData();

        // BGMのプリロード再生
        MonoBehaviourSingleton<SoundManager>.I.PlayBGM(0, SNDID.BGM.MENU);
    }

    //-------------------------------------------------
    //! @brief 毎フレーム呼ばれる処理
    //-------------------------------------------------
    void Update()
    {

    }

    //-------------------------------------------------
    //! @brief Startボタンを押した後の処理
    //-------------------------------------------------
    public void TouchStart()
    {
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);

        MonoBehaviourSingleton<SceneManager>.I.ChangeScene("MainMenu", true);

        MonoBehaviourSingleton<MissionManager>.I.ClearUnique(IDX_M_Unique.NEWFACE);

        ADGUnitySDK_Icon.hideADG();
    }

    public void TouchQuick()
    {
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);

        PLYENV.noMode = PLYENV.Mode.Quick;

        PLYENV.settingClass = SaveLoad.settings.noCPUStrength;

        //キャラ・コート・3つ決めます
        PLYENV.noChara_1p = GameDefine.GetRandomUnlockCharaID();
        PLYENV.noCostume_1p = GameDefine.GetRandomUnlockCostumeID();
        PLYENV.noChara_2p = GameDefine.GetRandomCharaID();
        PLYENV.noCostume_2p = GameDefine.GetRandomUnlockCostumeID();
        PLYENV.noCourt = GameDefine.GetRandomUnlockCourtID();

        MonoBehaviourSingleton<SceneManager>.I.ChangeScene("Match", true);

        ADGUnitySDK_Icon.hideADG();

    }

    public void TouchSousa()
    {
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
        MonoBehaviourSingleton<DialogManager>.I.DialogShow(Dialog_ID.HELP_PLAY, string.Empty);
        // Unlike the main menu version, no badge sprite is hidden here.
        SaveLoad.flags.isNewSousa = false;
    }
}
