/*
 * Front end for the match screen's UI. Gameplay code calls its methods to show or hide the gauges,
 * score, announcements, combo and rally counters, pause panel and result panel, and each method
 * forwards to a component on the assigned GameObject. Button handlers record presses as bits in
 * bTouchFlag, one bit per ButtonID position, and other code polls them with isTouch. Closing the
 * pause panel and the result "Next" step are delayed: TouchContinue and TouchNext store
 * Time.realtimeSinceStartup, and Update finishes the action 0.2 s later in real time, which still
 * advances while Time.timeScale is 0. Update also starts the result BGM once the win/lose jingle
 * from ResultShow has stopped.
 */
using UnityEngine;

public class UIManager : MonoBehaviourSingleton<UIManager> {

	// ゲームオブジェクト
	/////////////////////////////////////////////////////
	public GameObject			goPowerGauge;		//! パワーゲージ
	public GameObject			goLeadGauge;		//! リードゲージ
	public GameObject			goScore;			//! スコア
	public GameObject			goAnnounce;			//! アナウンス
	public GameObject			goPlay;				//! プレイ画面内全て
	public GameObject			goPause;			//! ポーズ画面
	public GameObject			goResult;			//! リザルト画面
	public GameObject			goFlame;			//! フレーム画像
	public GameObject			goCombo;			//! 連続ヒット表示
	public GameObject			goRally;			//! ラリー回数表示
	public GameObject			goFlameEtc;			//! フレームUI
	
	public UISprite				icon1p;			   //! プレイヤーアイコン
	public UISprite				icon2p;			   //! コムアイコン
	
	public GameObject			goSpecialArea;		//! 鳩ボタン
	public GameObject			goPauseButton;		//! ポーズボタン & 鳩ボタン いずれ押せるのはどちらか1つ
	

	// 曲音
	/////////////////////////////////////////////////////
	private AudioSource			adsrcJingle;		//! ジングル音のAudioSource
	/// <summary>
	/// Set by ResultShow and cleared by Update once adsrcJingle stops playing; while it is true,
	/// Update checks adsrcJingle every frame.
	/// </summary>
	private bool				isJingle = false;	//! ジングル再生中
	
	
	// ボタン
	/////////////////////////////////////////////////////
	public UIButton				btnContinue;		//! 続ける
	public UIButton				btnQuit;			//! やめる
	public UIButton				btnHelp;			//! ヘルプ

	public UIButton				btnNext;			//! ネクストボタン
	
	
	
	/// <summary>
	/// Zero means no close is pending. Any other value makes Update call ClosePause once
	/// tmPauseClose seconds of real time have passed, and ClosePause resets it to zero.
	/// </summary>
	private float				tmStart;	//! ポーズから再開ボタン押された時の時間保存
	/// <summary>
	/// Zero means no Next press is pending. While it is positive, TouchNext ignores further
	/// presses.
	/// </summary>
	private float				tmNextStart;//! リザルト画面でのNextボタンの時間保存用

	private readonly float		tmPauseClose = 0.2f;		//! ポーズ画面開くまでの猶予時間
	private readonly float		tmNext	= 0.2f;				//! リザルト時間表示までの猶予時間

	/// <summary>
	/// Bit n matches ButtonID value n. For example, PAUSE_RETURN (2) is 4 and RESULT_NEXT (5) is
	/// 32; the handlers below write these literals directly.
	/// </summary>
	public int bTouchFlag;		// ビットで情報取る
	
	// ボタン押下処理ID(1bit単位)
	public enum ButtonID{
		PAUSE = 0,
		PAUSE_QUIT,
		PAUSE_RETURN,
		RESULT_MENU,
		RESULT_RETRY,
		RESULT_NEXT,
	}
	
	// ボタン押下フラグ確認
	public bool isTouch(ButtonID idxButton){
		// Example: RESULT_RETRY is 4, so 1 << 4 = 16, the bit that TouchRetry sets.
		int flgTarget = 1 << (int)idxButton;
		return (bTouchFlag & flgTarget) != 0;
	}
	
	// Use this for initialization
	void Start () {
		// Iconの変更
		icon1p.spriteName = "icon_chara" + PLYENV.noChara_1p.ToString("D2");
		icon2p.spriteName = "icon_chara" + PLYENV.noChara_2p.ToString("D2");

		// Rally mode has no match frame or special button, so both are hidden and the rally
		// counter is shown in their place.
		if(PLYENV.noMode == PLYENV.Mode.Rally){
			goFlameEtc.SetActive(false);
			goSpecialArea.SetActive(false);
			goRally.SetActive(true);
		}

		// The ad is hidden during play; PauseShow shows it again.
		ADGUnitySDK.hideADG();
	}

	private int tesCombo;

	// Update is called once per frame
	void Update () {

		if(isJingle){
			// Jingle再生が終わったらBGM再生
			if(!adsrcJingle.isPlaying){
				// BGMの再生
				MonoBehaviourSingleton<SoundManager>.I.PlayBGM(0, SNDID.BGM.RESULT);
				isJingle = false;
			}
		}
		
		// Real time is used because TouchPause sets timeScale to 0, and scaled time would stay
		// frozen, so the delay would never end. Example: Continue pressed at 10.00 closes the
		// panel on the first frame after 10.20.
		if(tmStart != 0){
			if(tmStart + tmPauseClose < Time.realtimeSinceStartup){
				// ポーズを画面を閉じる
				ClosePause();
			}
		}
		
		if(tmNextStart != 0){
			if(tmNextStart + tmNext < Time.realtimeSinceStartup){
				// tmNextStart is reset right after, so each accepted press advances the result
				// screen only once.
				NextResult();
				
				tmNextStart = 0.0f;
			}
		}
	}
	
	//--------------------------------------------------------------------------------
	// パワーゲージ
	//--------------------------------------------------------------------------------
	//! パワーゲージ表示
	public void PowerGaugeShow(){
		goPowerGauge.SetActive(true);
		// The lead gauge is always shown and hidden together with the power gauge.
		goLeadGauge.SetActive(true);
	}

	//! パワーゲージ非表示
	public void PowerGaugeHide(){
		goPowerGauge.SetActive(false);
		goLeadGauge.SetActive(false);
	}

	//! パワー設定
	public void SetPower1P(float value){
		// Only stores the value; UI_Gauge copies it to the slider in its own Update.
		UI_Gauge cls = goPowerGauge.GetComponent<UI_Gauge>();
		cls.valPower_1p = value;
	}
	public void SetPower2P(float value){
		UI_Gauge cls =goPowerGauge.GetComponent<UI_Gauge>();
		cls.valPower_2p = value;
	}
	

	//--------------------------------------------------------------------------------
	// リードゲージ
	//--------------------------------------------------------------------------------

	//! リード率設定
	public void SetLead(float value){
		UI_LeadGauge cls = goLeadGauge.GetComponent<UI_LeadGauge>();
		// Only sets the target; UI_LeadGauge moves the visible bar toward it a step per frame.
		cls.SetValue(value)	;
	}

	//--------------------------------------------------------------------------------
	// ポイント表示
	//--------------------------------------------------------------------------------
	//! ポイント表示
	public void PointShow(bool bPoint1P){
		goScore.SetActive(true);
		goScore.GetComponent<UI_Score>().ChangeScore(bPoint1P);	// スコアの表示を移動させる
		
		// ポイント中はコンボを出さない
		ComboHide();
	}

	//! ブレイクポイント表示
	public void TBPointShow(bool bPoint1P){
		goScore.SetActive(true);
		goScore.GetComponent<UI_Score>().ChangeTBScore(bPoint1P);	// スコアの表示を移動させる
		
		// ポイント中はコンボを出さない
		ComboHide();
	}

	//! ポイントリセット
	public void ResetPoint(){
		goScore.GetComponent<UI_Score>().ResetPoint();
	}

	//! ポイント表示中？
	public bool isPlayingPoint(){
		// The answer comes entirely from UI_Score's own playing state.
		return goScore.GetComponent<UI_Score>().isPlaying();
	}


	//--------------------------------------------------------------------------------
	// アナウンス
	//--------------------------------------------------------------------------------

	//! アナウンス表示
	public void AnnounceShow(UI_Announce.IDX idx, bool bPlayer = true){
		// In Quick mode, UI_Announce replaces server and receiver announcements with a 2-second
		// wait.
		goAnnounce.GetComponent<UI_Announce>().ShowAnnounce(idx, bPlayer);

		// ポイント中はコンボを出さない
		ComboHide();
	}

	//! アナウンス表示中？
	public bool isPlayingAnnounce(){
		// If a WAIT is pending, the result is the wait state, and isWaitting ends the wait once
		// its time is over. Otherwise the result is whether the animation or voice is still
		// running.
		UI_Announce cls = goAnnounce.GetComponent<UI_Announce>();
		bool ret = false;
		if(cls.isWait()){
			// 待機中
			ret = cls.isWaitting();
		} else {
			// 再生中
			ret = cls.isPlaying();
		}
		
		// A frozen game counts as still announcing, so callers do not start the next step while
		// paused.
		if(Time.timeScale == 0.0f){
			ret = true;
		}
		
		return ret;
	}


	//--------------------------------------------------------------------------------
	// リザルト
	//--------------------------------------------------------------------------------

	//! リザルト表示
	public void ResultShow(PLYENV.Mode mode, bool isWin, int Round = 0, int maxCombo = 0, int maxRally = 0, int maxSpeed = 0){
		// SEの再生
		adsrcJingle = MonoBehaviourSingleton<SoundManager>.I.PlaySE(isWin ? SNDID.SE.WIN : SNDID.SE.LOSE);
		// Update now polls this jingle and switches to the result BGM when it ends.
		isJingle = true;

		// ゲーム画面非表示
		goPlay.SetActive(false);
		goFlame.SetActive(false);
		
		// Result初期化
		goResult.GetComponent<UI_Result>().InitResult(mode, isWin, Round, maxCombo, maxRally);
		// InitResult runs before activation, so the panel appears with its final sprites set.
		goResult.SetActive(true);		// 表示

		// Rally results do not add to the total score; they still reach SetSaveData below.
		if(mode != PLYENV.Mode.Rally){
			// TP加算
			SaveLoad.AddTotalScore(PLYENV.numGetPoint, PLYENV.numLostPoint);
		}
		
		// セーブデータ更新
		SaveLoad.SetSaveData(mode, PLYENV.settingClass, maxCombo, maxRally, maxSpeed, isWin, (GameDefine.CharaID)PLYENV.noChara_1p, (GameDefine.CourtID)PLYENV.noCourt);
		// Save comes after SetSaveData so the updated records are the ones written.
		SaveLoad.Save();
		
		// ポイント加算を見せる
		Result_ScoreShow();

		// Admobの表示
		goAd.SetActive(true);	
	}
	
	//! リザルトのスコアボードを表示
	public void Result_ScoreShow(){
		goResult.GetComponent<UI_Result>().ScoreBoardShow();
	}
	

	//! 得点表示を隠しフラグセット
	public void ResultPointShow(){
		// XOR flips bit 32 (RESULT_NEXT): it clears the bit if set and sets it if clear.
		bTouchFlag ^= 32;
		goResult.GetComponent<UI_Result>().GetPointShow();
	}


	//--------------------------------------------------------------------------------
	// スペシャル
	//--------------------------------------------------------------------------------
	public UISprite special1p;	//! スペシャルのポイント1P
	public UISprite special2p;	//! スペシャルのポイント2P

	//! スペシャルのポイント1P表示
	public void SetSpecial1p(int value){
		// No zero padding here, so 3 becomes "skill_num3". MakePixelPerfect resizes the widget to
		// the new sprite.
		special1p.spriteName = "skill_num" + value.ToString();
		special1p.MakePixelPerfect();
	}
	
	//! スペシャルのポイント2P表示
	public void SetSpecial2p(int value){
		special2p.spriteName = "skill_num" + value.ToString();
		special2p.MakePixelPerfect();
	}

	//	ポーズ画面（表示等々）


	//--------------------------------------------------------------------------------
	// ポーズ
	//--------------------------------------------------------------------------------
	//! ポーズ表示
	public void PauseShow(){
		goPlay.SetActive(false);
		goPause.GetComponent<UI_Pause>().UpdateGameScore();
		goPause.SetActive(true);

		ADGUnitySDK.showADG();
	}
	
	//! ポーズ非表示
	public void PauseHide(){
		goPause.SetActive(false);
		goPlay.SetActive(true);

		ADGUnitySDK.hideADG();
	}

	//--------------------------------------------------------------------------------
	// ポーズボタン
	//--------------------------------------------------------------------------------
	//! ポーズボタン表示
	public void PauseButtonShow(){
		goPauseButton.SetActive(true);
	}

	//! ポーズボタン非表示
	public void PauseButtonHide(){
		goPauseButton.SetActive(false);
	}


	//--------------------------------------------------------------------------------
	// スペシャルエリア
	//--------------------------------------------------------------------------------
	//! スペシャルボタン表示
	public void SpecialAreaShow(){
		// The special button object stays active; only its sprite switches between the on and off
		// images.
		goSpecialArea.GetComponent<UISprite>().spriteName = "button_skill";
	}

	//! スペシャルボタン非表示
	public void SpecialAreaHide(){
		goSpecialArea.GetComponent<UISprite>().spriteName = "button_skill_off";
	}
	


	//--------------------------------------------------------------------------------
	// コンボ
	//--------------------------------------------------------------------------------
	//! コンボの表示
	public void ComboShow(){

		// The guard replays the animation only when the combo first appears, not on every further
		// hit.
		if(!isComboActive){
			goCombo.animation.Play();
			isComboActive = true;
		}

	}
	
	//! コンボの非表示
	public void ComboHide(){
		isComboActive = false;
		// The object stays active; only its alpha is set to 0.
		goCombo.GetComponent<UIWidget>().alpha = 0;
	}

	//! 表示するコンボ値の変更
	public void SetCombo(int value){
		goCombo.GetComponent<UI_Combo>().SetCombo(value);

		// Counts 0 and 1 keep the display hidden; the counter appears from 2.
		if(value < 2)
		{
			ComboHide();
		}
		else
		{
			ComboShow();
		}
	}


	//--------------------------------------------------------------------------------
	// ラリー回数
	//--------------------------------------------------------------------------------
	//! 表示するラリー値の変更
	public void SetRally(int value){
		goRally.GetComponent<UI_Rally>().SetRally(value);
	}

	//--------------------------------------------------------------------------------
	// ボタン(ポーズ)の処理
	//--------------------------------------------------------------------------------
	bool isComboActive;
	//! ポーズボタンを押した
	public void TouchPause(){
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.PAUSE);
		// Freezes scaled game time. This is why the timers in Update use real time.
		Time.timeScale = 0.0f;
		// Clears the PAUSE_RETURN bit; ClosePause sets it again with OR.
		bTouchFlag &= ~4; // ポーズ状態	
		// Sets the PAUSE bit; ClosePause later flips it back.
		bTouchFlag |= 1; // ポーズ処理有
		
		// Re-enables the buttons that TouchContinue disabled during the previous close.
		btnContinue.isEnabled = true;
		btnQuit.isEnabled = true;
		btnHelp.isEnabled = true;

		PauseShow();
	}
	//! 続けるボタン押された
	public void TouchContinue(){
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.CANCEL);
		// Starts the 0.2 s close delay. The buttons are disabled so nothing else can be pressed
		// while it runs.
		tmStart = Time.realtimeSinceStartup;
		btnContinue.isEnabled = false;
		btnQuit.isEnabled = false;
		btnHelp.isEnabled = false;
	}
	//! ポーズ画面を閉じる
	public void ClosePause(){
		// Cleared first so that Update stops calling this method.
		tmStart = 0.0f;
		Time.timeScale = 1.0f;
		// XOR flips the PAUSE bit that TouchPause left set, so here it clears it.
		bTouchFlag ^= 1; // ポーズ処理中
		bTouchFlag |= 4; // 通常状態へ
		
		PauseHide();

		// Stops the button animation and resets its scale, so the button looks normal the next
		// time the panel opens.
		btnContinue.animation.Stop();
		btnContinue.transform.localScale = Vector3.one;
	}
	//! やめるボタン押された
	public void TouchQuit(){
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
		bTouchFlag |= 2; // 終了処理有
	}


	//--------------------------------------------------------------------------------
	// ボタン（リザルト）の処理
	//--------------------------------------------------------------------------------
	//! メニューボタン押された
	public void TouchMenu(){
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
		bTouchFlag |= 8; // メニュー移動
	}
	
	//! リトライボタン押された
	public void TouchRetry(){
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
		bTouchFlag |= 16; // リプレイ開始
	}
	
	//! ネクストボタン押された
	public void TouchNext(){
		// A press is ignored while an earlier Next is still within its delay.
		if(tmNextStart > 0.0f){
			// ネクスト始めた時間が時間が残ってたら反応しない
			return;
		}
		
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
		tmNextStart = Time.realtimeSinceStartup;
	}

	//  広告
	public GameObject goAd;

	public void TouchAd(){
		GF.ShowAppController();
	}

	//! 得点表示から進行
	public void NextResult(){
		// The first Next moves from the scoreboard to the point screen (state 2). The next Next,
		// with IsLast now true, sets the RESULT_NEXT bit for polling code.
		if(goResult.GetComponent<UI_Result>().IsLast()){
			// 最終結果の表示処理
			bTouchFlag |= 32;
		} else { 
			goResult.GetComponent<UI_Result>().GetPointShow();
		}
	}

	//! ヘルプボタン
	public void TouchHelp(){
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);

		// ヘルプ画面の表示
		MonoBehaviourSingleton<DialogManager>.I.DialogShow(Dialog_ID.HELP_PLAY, string.Empty);
		
		// 新操作が表示されていたらなくする
		SaveLoad.flags.isNewSousa = false;
	}

	/// <summary>
	/// Unity calls this with true when the app loses focus to the background. With a visible pause
	/// button, the game is paused as if the button were pressed; with the button object itself
	/// inactive, only the ad is shown.
	/// </summary>
	private void OnApplicationPause(bool pause){

		if(pause){
			if(goPauseButton.activeInHierarchy){
				// ポーズへ移行
				TouchPause();
			} else if(!goPauseButton.activeSelf){
				// ADG(ポーズ時も広告見せる)
				ADGUnitySDK.showADG();
			}
		}
		else{
			// On resume, the ad is hidden only when the pause button object is inactive. A game
			// paused above keeps its ad until PauseHide.
			if(!goPauseButton.activeInHierarchy && !goPauseButton.activeSelf){
				// ADG
				ADGUnitySDK.hideADG();
			}
		}
	}

}
