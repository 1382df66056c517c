/*
 * Runs one tennis-style match scene as a state machine. Start plays an intro camera, MatchStart
 * shows the teams and any queued announcement, Match judges each rally from the ball's bounce
 * data, ChangeCourt swaps ends, and Result and End show the outcome and wait for a button.
 * SetState runs each state's Init method once, and Update calls that state's Update method every
 * frame before panning the main camera after team 1's player. Points flow through AddPoint and
 * AddPointOpponent into the two TeamManager components. Stop and StopRoutine hold play while
 * announcements run, and the Check methods read team counts to decide game, set, match, tie-break
 * and court changes.
 */
using UnityEngine;

public class MatchManager : MonoBehaviour
{
	public	bool				_FoldOut_GameObjet = false;
	public	GameObject			_Camera;
	private	CameraManager		_CameraMng;
	public	GameObject			_Team01;
	private	TeamManager			_Team01Mng;
	public	GameObject			_Team02;
	private	TeamManager			_Team02Mng;
	public	GameObject			_Ball;
	private	BallManager			_BallMng;
	private	GameObject			_StartCam;
	private	DemoCameraManager	_StartCamMng;
	private	GameObject			_EndCam;
	private	DemoCameraManager	_EndCamMng;
	public	GameObject			_ChangeCourtCam;
	private	DemoCamera2Manager	_ChangeCourtCamMng;
	public	GameObject			_SpShotCam;
	private	DemoCamera2Manager	_SpShotCamMng;
	public	GameObject			_Effect;
	private	EffectManager		_EffectMng;
	private	TeamManager			_MyTeamMng;
	private	TeamManager			_OppTeamMng;
	private	GameObject			_MyPlayer;
	private PlayerManager		_MyPlayerMng;
	/// <summary>
	/// Indexed by character id in GetPreFabPlayer when the costume number is not 1 to 4; the four
	/// costume arrays below are used for costumes 1 to 4.
	/// </summary>
	public	GameObject[]		_PrefabPlayer;
	public	GameObject[]		_PrefabPlayerCostume01;
	public	GameObject[]		_PrefabPlayerCostume02;
	public	GameObject[]		_PrefabPlayerCostume03;
	public	GameObject[]		_PrefabPlayerCostume04;
	/// <summary>
	/// Indexed by PLYENV.noCourt in Awake, where exactly one court is instantiated for the scene.
	/// </summary>
	public	GameObject[]		_PrefabCourt;
	public	bool				_FoldOut_Parameter = false;
	/// <summary>
	/// These _Is flags start with their inspector values, and Awake turns one of them on for each
	/// equipped mission reward; nothing in this class sets them back to false.
	/// </summary>
	public	bool				_IsGameSpeedUp = false;
	public	bool				_IsBallEffect = false;
	public	bool				_IsSpecialSkip = false;
	public	bool				_IsAutoSlice = false;
	public	bool				_IsChangeCamera = false;
	public	bool				_IsVeryGoodRange = false;
	public	bool				_FoldOut_Parameter_CharaScale = false;
	public	bool				_IsCharaScale = false;
	public	bool				_FoldOut_Parameter_BallScale = false;
	public	bool				_IsBallScale = false;
	public	bool				_FoldOut_Parameter_VSGaugeBonus = false;
	public	bool				_IsVSGaugeBonus = false;
	public	bool				_FoldOut_Parameter_SPGaugeBonus = false;
	public	bool				_IsSPGaugeBonus = false;
	public	bool				_FoldOut_Parameter_Difficult = false;
	/// <summary>
	/// Highest rally count seen, folded in from the ball before each point by SetupMatch and once
	/// more in InitEnd; InitEnd sets it to 0 after the result is shown.
	/// </summary>
	private	int					_RallyCountMax;
	/// <summary>
	/// SetupMatch clears this before every point and entering FAULT2 sets it, so only a double
	/// fault on the final point is still set when InitEnd reads it in Rally mode.
	/// </summary>
	private	bool				_IsDoubleFault;
	public bool					_FoldOut_Parameter_Touch = false;
	public bool					_FoldOut_Parameter_TouchGood = false;
	public bool					_FoldOut_Parameter_TouchVeryGood = false;
	public	bool				_FoldOut_Debug = false;
	public	bool				_IsMousePlay = false;
	/// <summary>
	/// Starts at None so that the first SetState(State.Start) in Start is not skipped by SetState's
	/// equality check.
	/// </summary>
	private	State				_State = State.None;
	/// <summary>
	/// Current phase of the pause after a point; NONE means nothing is left to show and StopRoutine
	/// reports the pause as finished.
	/// </summary>
	private	StopStep			stopStep = StopStep.NONE;
	private	GameObject			_Court;
	private	CourtManager		_CourtMng;
	/// <summary>
	/// A team takes a game when Point reaches 4 (CheckGame), and both teams at 3 is treated as
	/// deuce (IsDeuce uses PointMax - 1).
	/// </summary>
	private	int					_PointMax = 4;
	/// <summary>
	/// Game, set and winning-set limits are read from PLYENV once, when the component is created.
	/// </summary>
	private	int					_GameMax = PLYENV.noGame;
	private	int					_SetMax = PLYENV.noSet;
	private	int					_WinSetMax = PLYENV.noWinSet;
	/// <summary>
	/// A tie-break is won when either team's TBPoint reaches 7 (CheckTieBreak).
	/// </summary>
	private	int					_TBPointMax = 7;
	public	float				_GameSpeedNormal = 1.0f;
	public	float				_GameSpeedQuick = 1.0f;
	public PLYENV.Mode			_MatchMode = PLYENV.Mode.Free;
	public	float				_MatchSpeedNormal = 1.0f;
	public	float				_MatchSpeedQuick = 1.0f;
	public	float				_CharaScale = 1.0f;
	public	float				_BallScale = 1.0f;
	public	float				_VSGaugeBonus = 1.0f;
	public	float				_SPGaugeBonus = 1.0f;
	public	Vector3				_DifficultMoveRate = new Vector3(1.0f, 1.0f, 1.0f);
	public	Vector3				_DifficultMoveProb = new Vector3(1.0f, 1.0f, 1.0f);
	public	float				_TouchTimeGood = 0.3f;
	public	float				_TouchTimeVeryGood = 0.05f;
	public	float				_TouchAddRateGood = 0.02f;
	public	float				_TouchAddRateVeryGood = 0.1f;
	public	float				_TouchAddVSGaugeGood = 2.0f;
	public	float				_TouchAddVSGaugeVeryGood = 10.0f;
	/// <summary>
	/// When 0 or more, InitEnd overwrites PLYENV.noTournamentWin with this after a tournament win;
	/// the default -1 keeps the incremented count.
	/// </summary>
	public	int					_TournamentWin = -1;
	/// <summary>
	/// Seconds UpdateMatch waits before judging anything; UpdateChangeCourt sets it to 1.5, and
	/// IsMatchStop reports a stop while it is positive.
	/// </summary>
	private	float				_MatchWaitTime = 0.0f;
	/// <summary>
	/// Seconds counted only after StopRoutine has finished; the next step is chosen once this
	/// exceeds 1.5. Stop resets it to 0.
	/// </summary>
	private	float				_MatchStopTime = 0.0f;
	/// <summary>
	/// True while play is paused between points. Stop ignores further calls while it is set, so
	/// only the first result of a rally is scored.
	/// </summary>
	private	bool				_IsMatchStop = false;
	/// <summary>
	/// Set by StartSpHitCamera; while true, UpdateMatch only waits for the special-shot camera to
	/// finish.
	/// </summary>
	private	bool				_IsMotionStop = false;
	private	bool				_IsTieBreak = false;
	/// <summary>
	/// True from the moment a game is awarded until the next SetupMatchSingle. CheckChangeCourt
	/// requires it, so ends change only straight after a game.
	/// </summary>
	private	bool				_IsIncGame = false;
	private	int					_ResultStep;
	private	float				_ResultTime = 2.0f;
	/// <summary>
	/// Announcement queued for the next InitMatchStart, which shows it once with _AnnounceFlg and
	/// then resets both fields.
	/// </summary>
	private	UI_Announce.IDX		_Announce = UI_Announce.IDX.NONE;
	private	bool				_AnnounceFlg = true;
	/// <summary>
	/// Team 1's share of the lead bar, from 0 to 100. Team 2's share is 100 minus this, and
	/// UIManager receives it divided by 100, as 0 to 1.
	/// </summary>
	private	float				_VSGauge = 50.0f;

	private	PlayerParamLoader	_PlayerParamLoader = new PlayerParamLoader();
	/// <summary>
	/// One entry per character id, filled in order in Awake and read by GetPlayerParam.
	/// </summary>
	private	PlayerParam[]		_PlayerPrmTbl = new PlayerParam[(int)GameDefine.CharaID.CharaMax];
	private	OtherParamLoader	_OtherParamLoader = new OtherParamLoader();
	private	ResultParam			_ResultPrm;

	public	enum State {
		None = -1,
		Start,
		MatchStart,
		Match,
		ChangeCourt,
		Result,
		End,
		MAX
	}

	private enum	StopStep {
		NONE = -1,
		SERVICE_ACE,
		RETURN_ACE,
		FAULT,
		FAULT2,
		OUT,
		SCORE,
		MAX
	}

	private	enum CameraType {
		Start = 0,
		Main,
		End,
		ChangeCourt,
		SpShot
	}

	/// <summary>
	/// Changing to a new state runs its Init method exactly once. Asking for the current state
	/// returns at once, so its Init is never repeated.
	/// </summary>
	private	void	SetState(State state) {
		if (_State == state) { return; }
		_State = state;
		switch (_State) {
		case State.Start:
			InitStart ();
			break;
		case State.MatchStart:
			InitMatchStart ();
			break;
		case State.Match:
			InitMatch ();
			break;
		case State.ChangeCourt:
			InitChangeCourt ();
			break;
		case State.Result:
			InitResult ();
			break;
		case State.End:
			InitEnd ();
			break;
		}
	}

	public	State	GetState() {
		return _State;
	}

	public	int		PointMax {
		get { return _PointMax; }
	}

	public	int		GameMax
	{
		get { return _GameMax; }
	}

	public	int		SetMax
	{
		get { return _SetMax; }
	}

	public	int		WinSetMax
	{
		get { return _WinSetMax; }
	}

	public	int		TBPointMax
	{
		get { return _TBPointMax; }
	}

	public	EffectManager	EffectMng {
		get { return _EffectMng; }
	}

	public	GameObject		MyPlayer {
		get { return _MyPlayer; }
	}

	public	PlayerManager	MyPlayerMng {
		get { return _MyPlayerMng; }
	}

	/// <summary>
	/// Quick mode always uses the quick speed and Rally mode always 1. In other modes the SPEED_UP
	/// reward flag chooses the quick speed over the normal one.
	/// </summary>
	public float	GetGameSpeed() {
		return GetMatchMode () == PLYENV.Mode.Quick ? _GameSpeedQuick : GetMatchMode () == PLYENV.Mode.Rally ? 1.0f : _IsGameSpeedUp ? _GameSpeedQuick : _GameSpeedNormal;
	}

	public	PLYENV.Mode		GetMatchMode() {
		return _MatchMode;
	}

	/// <summary>
	/// Like GetGameSpeed, but without the reward flag: Quick uses the quick speed, Rally 1, and
	/// every other mode the normal speed.
	/// </summary>
	public float	GetMatchSpeed() {
		return GetMatchMode () == PLYENV.Mode.Quick ? _MatchSpeedQuick : GetMatchMode () == PLYENV.Mode.Rally ? 1.0f : _MatchSpeedNormal;
	}

	/// <summary>
	/// With the FULL_POWER reward flag set, both kinds of touch get the good window (0.3 s by
	/// default). Without it a very good touch gets 0.05 s.
	/// </summary>
	public float	GetTouchTime(bool is_verygood) {
		return _IsVeryGoodRange ? _TouchTimeGood : (is_verygood) ? _TouchTimeVeryGood : _TouchTimeGood;
	}
	
	/// <summary>
	/// Scaled by the match speed. For example, a very good touch in Quick mode with
	/// _MatchSpeedQuick at 2 gives 0.1 × 2 = 0.2.
	/// </summary>
	public float	GetTouchAddRate(bool is_verygood) {
		return ((is_verygood) ? _TouchAddRateVeryGood : _TouchAddRateGood) * GetMatchSpeed();
	}

	public float	GetTouchAddVSGauge(bool is_verygood) {
		return (is_verygood) ? _TouchAddVSGaugeVeryGood : _TouchAddVSGaugeGood;
	}

	/// <summary>
	/// Costume 1 to 4 picks a costume array and any other value the base array. An id outside the
	/// chosen array throws IndexOutOfRangeException.
	/// </summary>
	public GameObject	GetPreFabPlayer(int id, int cos){
		GameObject[] prefarb;
		switch (cos)
		{
		case	1:		prefarb = _PrefabPlayerCostume01;		break;
		case	2:		prefarb = _PrefabPlayerCostume02;		break;
		case	3:		prefarb = _PrefabPlayerCostume03;		break;
		case	4:		prefarb = _PrefabPlayerCostume04;		break;
		default:		prefarb = _PrefabPlayer;				break;
		}
		return prefarb [id];
	}

	public	GameObject	Court {
		get { return _Court; }
	}

	public	CourtManager CourtMng {
		get { return _CourtMng; }
	}

	public	bool IsMotionStop {
		get { return _IsMotionStop; }
	}

	/// <summary>
	/// Puts the bar back to an even 50/50, which the UI receives as 0.5.
	/// </summary>
	public	void	ResetVSGauge() {
		_VSGauge = 50.0f;
		MonoBehaviourSingleton<UIManager>.Instance.SetLead( _VSGauge / 100.0f );
	}

	/// <summary>
	/// Team 1's gain is multiplied by _VSGaugeBonus only with the HANDSOM reward flag, and capped
	/// at 100. For example, 95 + 10 × 1.0 gives 100, not 105.
	/// </summary>
	private	void	AddVSGauge1P(float add) {
		_VSGauge += (add * ((_IsVSGaugeBonus) ? _VSGaugeBonus : 1.0f));
		_VSGauge = (_VSGauge > 100.0f) ? 100.0f : _VSGauge;
		MonoBehaviourSingleton<UIManager>.Instance.SetLead( _VSGauge / 100.0f );
	}

	/// <summary>
	/// Team 2's gain lowers the shared value; no bonus factor is applied here, and the value is
	/// floored at 0.
	/// </summary>
	private	void	AddVSGauge2P(float add) {
		_VSGauge -= add;
		_VSGauge = (_VSGauge < 0.0f) ? 0.0f : _VSGauge;
		MonoBehaviourSingleton<UIManager>.Instance.SetLead( _VSGauge / 100.0f );
	}

	/// <summary>
	/// Rally mode leaves the bar unchanged. Any team value other than TEAM01 is treated as team 2.
	/// </summary>
	public	void		AddVSGauge(int team, float add) {
		if (GetMatchMode () == PLYENV.Mode.Rally) { return; }
		if (team == (int)TeamManager.ID.TEAM01) {
			AddVSGauge1P (add);
		} else {
			AddVSGauge2P (add);
		}
	}

	private	float		GetVSGauge1P() {
		return _VSGauge;
	}

	/// <summary>
	/// Team 2's share is the remainder; for example, a stored 70 gives team 2 a value of 30.
	/// </summary>
	private	float		GetVSGauge2P() {
		return 100.0f - _VSGauge;
	}

	public float	GetVSGauge(int team) {
		if (team == (int)TeamManager.ID.TEAM01) {
			return GetVSGauge1P ();
		}
		return GetVSGauge2P ();
	}

	public	PlayerParam		GetPlayerParam(int chara_id) {
		return _PlayerPrmTbl [chara_id];
	}

	/// <summary>
	/// The mode is settled in two steps: an inspector value of NONE becomes Free, then any mode
	/// stored in PLYENV.noMode overrides it.
	/// </summary>
	void	Awake () {
		_MatchMode 		= (_MatchMode == PLYENV.Mode.NONE) ? PLYENV.Mode.Free : _MatchMode;
		_MatchMode		= (PLYENV.noMode != PLYENV.Mode.NONE) ? PLYENV.noMode : _MatchMode;
		_PlayerParamLoader.Load( "Parameter/PlayerParam" );
		// Exactly CharaMax player entries are read one after another. GetPlayerParam indexes into
		// this table.
		for (int i = 0; i < (int)GameDefine.CharaID.CharaMax; i++) {
			_PlayerParamLoader.Read( ref _PlayerPrmTbl[i] );
		}
		_OtherParamLoader.Load( "Parameter/OtherParam" );
		// A single ResultParam record supplies the player position that InitResult uses.
		_OtherParamLoader.Read( ref _ResultPrm );

		_Team01Mng = (TeamManager)_Team01.GetComponent (typeof(TeamManager));
		_Team02Mng = (TeamManager)_Team02.GetComponent (typeof(TeamManager));
		_BallMng = (BallManager)_Ball.GetComponent (typeof(BallManager));
		_CameraMng = (CameraManager)_Camera.GetComponent (typeof(CameraManager));
		// The court prefab is instantiated here. The start and end cameras are taken from this
		// court instance, so they exist only from this point on.
		_Court = Instantiate(_PrefabCourt [PLYENV.noCourt]) as GameObject;
		_CourtMng = (CourtManager)_Court.GetComponent (typeof(CourtManager));
		_EffectMng = (EffectManager)_Effect.GetComponent (typeof(EffectManager));
		_StartCam = _CourtMng._StartCam;
		_StartCamMng = (DemoCameraManager)_StartCam.GetComponent(typeof(DemoCameraManager));
		_EndCam = _CourtMng._EndCam;
		_EndCamMng = (DemoCameraManager)_EndCam.GetComponent(typeof(DemoCameraManager));
		_ChangeCourtCamMng = (DemoCamera2Manager)_ChangeCourtCam.GetComponent (typeof(DemoCamera2Manager));
		_SpShotCamMng = (DemoCamera2Manager)_SpShotCam.GetComponent (typeof(DemoCamera2Manager));

		// The local player is always team 1's first player. GetTeam() and the camera follow code
		// in Update both rely on this.
		_MyPlayer = _Team01Mng.Player01;
		_MyPlayerMng = _Team01Mng.Player01Mng;

		// Each equipped reward turns on one flag, and reward ids without a case are ignored.
		// Without a MissionManager, every flag keeps its inspector value.
		MissionManager		missionMgr = MonoBehaviourSingleton<MissionManager>.I;
		if(missionMgr != null){
			for( int i = 0; i < (int)IDX_M_Unique.MAX; i++ ){
				if( missionMgr.IsEquip( i )){
					switch( (IDX_M_Unique)i ){
						case IDX_M_Unique.FULL_POWER:			// 緑の範囲を広くする
							_IsVeryGoodRange = true;
						break;
							
						case IDX_M_Unique.STRATEGIST:			// スペシャルの演出を飛ばす
							_IsSpecialSkip = true;
						break;
							
						case IDX_M_Unique.POTENTIAL:			// SPゲージの増加を早くする
							_IsSPGaugeBonus = true;
						break;
							
						case IDX_M_Unique.FIRST_STEP:			// オートスライスにする
							_IsAutoSlice = true;
						break;
							
						case IDX_M_Unique.HANDSOM:				// ゲージ増加をはやくする
							_IsVSGaugeBonus = true;
						break;
							
						case IDX_M_Unique.COLORFUL_TRAIL:		// ボールエフェクトを変更する
							_IsBallEffect = true;
						break;
							
						case IDX_M_Unique.SPEED_UP:				// 試合速度を早くする
							_IsGameSpeedUp = true;
						break;
							
						case IDX_M_Unique.WAITING:				// カメラの位置を変更する
							_IsChangeCamera = true;
						break;
							
						case IDX_M_Unique.FLUTTERING:			// ボールを大きくする
							_IsBallScale = true;
						break;
							
						case IDX_M_Unique.GATTSU:				// 選手の大きさ変更
							_IsCharaScale = true;
						break;
					}
				}
			}
		}
	}

	void	Start () {
		// Team 1 starts on Area01 and team 2 on Area02; SetupMatchSingle swaps these values at
		// each change of ends.
		_Team01Mng.CourtArea = CourtManager.Area.Area01;
		_Team02Mng.CourtArea = CourtManager.Area.Area02;
		_Team01Mng.Hide ();
		_Team02Mng.Hide ();

		// ゲーム中のBG音楽を指定しているコートに合わせて再生
		switch (_CourtMng._CourtID)
		{
		case	0:		// Yakei
		case	4:
		case	5:
			MonoBehaviourSingleton<SoundManager>.Instance.PlayBGM (SNDID.GRP.BGM, SNDID.BGM.COURT01, 1.0f);
			break;
		case	1:		// Maintenance
		case	2:		// Lesson
		case	3:
			MonoBehaviourSingleton<SoundManager>.Instance.PlayBGM (SNDID.GRP.BGM, SNDID.BGM.COURT00, 1.0f);
			break;
		case	6:		// Shitenouji
			MonoBehaviourSingleton<SoundManager>.Instance.PlayBGM (SNDID.GRP.BGM, SNDID.BGM.COURT02, 1.0f);
			break;
		case	7:		// Genkan
			MonoBehaviourSingleton<SoundManager>.Instance.PlayBGM (SNDID.GRP.BGM, SNDID.BGM.COURT03, 1.0f);
			break;
		case	8:		// Cyandy
			MonoBehaviourSingleton<SoundManager>.Instance.PlayBGM (SNDID.GRP.BGM, SNDID.BGM.COURT04, 1.0f);
			break;
		case	9:		// Kyoto
			MonoBehaviourSingleton<SoundManager>.Instance.PlayBGM (SNDID.GRP.BGM, SNDID.BGM.COURT05, 1.0f);
			break;
		}
		// Per-match point counters in PLYENV are cleared here. IncTotalPoint and SetAdvantage
		// increase them.
		PLYENV.numGetPoint = 0;
		PLYENV.numLostPoint = 0;

		SetState(State.Start);
	}

	/// <summary>
	/// The state's own update runs first. The camera follow and the pause-quit check then run every
	/// frame, whatever the state.
	/// </summary>
	void	Update () {
		switch (_State) {
		case State.Start:
			UpdateStart ();
			break;
		case State.MatchStart:
			UpdateMatchStart ();
			break;
		case State.Match:
			UpdateMatch ();
			break;
		case State.ChangeCourt:
			UpdateChangeCourt ();
			break;
		case State.Result:
			UpdateResult ();
			break;
		case State.End:
			UpdateEnd ();
			break;
		}

		// カメラ移動
		Camera	camera = (Camera)_Camera.GetComponent(typeof(Camera));
		Vector3 point = camera.WorldToViewportPoint(_Team01Mng.Player01Mng.Position);
		Vector3 pos = _Camera.transform.position;

		// The WAITING reward flag selects the second set of camera settings.
		float 	movMin = (_IsChangeCamera) ? _CameraMng._Setting2MovMin : _CameraMng._SettingMovMin;
		float 	movMax = (_IsChangeCamera) ? _CameraMng._Setting2MovMax : _CameraMng._SettingMovMax;
		float 	retMin = (_IsChangeCamera) ? _CameraMng._Setting2RetMin : _CameraMng._SettingRetMin;
		float 	retMax = (_IsChangeCamera) ? _CameraMng._Setting2RetMax : _CameraMng._SettingRetMax;
		float 	movSpd = (_IsChangeCamera) ? _CameraMng._Setting2MovSpd : _CameraMng._SettingMovSpd;

		if (point.x < movMin) {
			if (_Camera.transform.eulerAngles.y != 0.0f) {
				pos.x += movSpd;
			} else {
				pos.x -= movSpd;
			}
		} else if (movMax < point.x) {
			if (_Camera.transform.eulerAngles.y != 0.0f) {
				pos.x -= movSpd;
			} else {
				pos.x += movSpd;
			}
		} else {
			// Both tests can hold in the same frame, but for a given sign of pos.x only one of the
			// two adjustments changes it. Utility.Sub and Utility.Add are called with 0 as their
			// third argument.
			if( retMin < point.x ){
				if( _Camera.transform.eulerAngles.y != 0.0f ){
					if( pos.x > 0.0f ){
						Utility.Sub( ref pos.x, movSpd, 0.0f );
					}
				}else{
					if( pos.x < 0.0f ){
						Utility.Add( ref pos.x, movSpd, 0.0f);
					}
				}
			}
			
			if( point.x < retMax ){
				if( _Camera.transform.eulerAngles.y != 0.0f ){
					if( pos.x < 0.0f ){
						Utility.Add( ref pos.x, movSpd, 0.0f);
					}
				}else{
					if( pos.x > 0.0f ){
						Utility.Sub( ref pos.x, movSpd, 0.0f );
					}
				}
			}
		}
		_Camera.transform.position = pos;

		// The pause menu's quit button leaves for the main menu from any state.
		if (MonoBehaviourSingleton<UIManager>.I.isTouch(UIManager.ButtonID.PAUSE_QUIT)) {
			MonoBehaviourSingleton<SceneManager>.I.ChangeScene("MainMenu");
		}
	}

	/// <summary>
	/// Prepares the next point. It folds the ball's current rally count into the maximum, clears
	/// the double-fault flag, places the teams and ball, hides the icons and resets the lead bar to
	/// 50.
	/// </summary>
	private	void	SetupMatch() {
		_RallyCountMax = (_BallMng.RallyCount > _RallyCountMax) ? _BallMng.RallyCount : _RallyCountMax;
		_IsDoubleFault = false;
		SetupMatchSingle();
		_Team01Mng.HideIcon();
		_Team02Mng.HideIcon();
		ResetVSGauge();
	}
	private	void	SetupMatchSingle() {
		if( IsTieBreak() ){
			// 6P毎にコートチェンジ
			int totalTBPoint = _Team01Mng.TBPoint + _Team02Mng.TBPoint;
			// In a tie-break the teams swap areas whenever the points total is a non-zero multiple
			// of 6 (for example 6-0, 4-2 or 3-3), but only when either team has IsGetPoint set.
			if( totalTBPoint > 0 && totalTBPoint % 6 == 0 && (_Team01Mng.IsGetPoint || _Team02Mng.IsGetPoint) ){
				CourtManager.Area tmp = _Team01Mng.CourtArea;
				_Team01Mng.CourtArea = _Team02Mng.CourtArea;
				_Team02Mng.CourtArea = tmp;
			}
			
			// The tie-break points total modulo 4 picks the side and the flag team 1 receives: 0
			// gives Fore/true, 1 Back/false, 2 Fore/false, 3 Back/true. For example, 3-2 gives a
			// total of 5, which is pattern 1.
			int courtPattern = totalTBPoint % 4;
			CourtManager.Side courtSide = CourtManager.Side.Fore;
			bool courtMian = true;
			switch( courtPattern ){
			case 0:
				// ブルー後衛
				courtSide = CourtManager.Side.Fore;
				courtMian = true;
				break;
			case 1:
				// レッド前衛
				courtSide = CourtManager.Side.Back;
				courtMian = false;
				break;
			
			case 2:
				// レッド後衛
				courtSide = CourtManager.Side.Fore;
				courtMian = false;
				break;
			case 3:
				courtSide = CourtManager.Side.Back;
				courtMian = true;
				break;
				
			}
			
			_Team01Mng.Ready( courtSide, courtMian );
			_Team02Mng.Ready( courtSide, !courtMian );
		}
		else{
			if( CheckChangeCourt() ){
				CourtManager.Area tmp = _Team01Mng.CourtArea;
				_Team01Mng.CourtArea = _Team02Mng.CourtArea;
				_Team02Mng.CourtArea = tmp;
			}
			
			// Outside a tie-break the side alternates with the points total: even totals give Fore
			// and odd totals give Back. For example, 2-1 gives 3, which is Back.
			CourtManager.Side courtSide = (CourtManager.Side)((_Team01Mng.Point + _Team02Mng.Point) % 2);
			// Point stays at 3-3 while an advantage changes hands, so the total alone would always
			// give Fore at deuce. A held advantage flips it, so 3-3 with an advantage gives Back.
			if( IsDeuce() ){
				switch( courtSide ){
					
				case CourtManager.Side.Fore: // 前
					if( _Team01Mng.Advantage || _Team02Mng.Advantage ){
						courtSide = CourtManager.Side.Back;
					}
					break;
				case CourtManager.Side.Back: // 後
					if( _Team01Mng.Advantage || _Team02Mng.Advantage ){
						courtSide = CourtManager.Side.Fore;
					}
					break;
				}
			}
			
			// The flag alternates with the games total: team 1 gets true when the total is even,
			// and team 2 always gets the opposite.
			bool courtMian = ((_Team01Mng.GetGame() + _Team02Mng.GetGame()) % 2 == 0);
			_Team01Mng.Ready( courtSide, courtMian );
			_Team02Mng.Ready( courtSide, !courtMian );
		}
		
		// SetupCamera receives the local player's z position as read after the two Ready calls.
		_CameraMng.SetupCamera(_MyPlayerMng.Position.z);
		
		_BallMng.Ready ();
		
		// Clears the pause and the game-awarded flag. InitMatchStart sets _IsMatchStop back to
		// true right after calling this.
		_IsMatchStop = false;
		_IsIncGame = false;
	}

	private	void	InitStart() {
		_Team01Mng.Hide ();
		_Team02Mng.Hide ();
		_BallMng.Hide ();
		SetCameraType (CameraType.Start);
		_StartCamMng.Start (false, true);
	}

	/// <summary>
	/// When the intro camera ends, a PLAY announcement is queued for InitMatchStart and the main
	/// camera replaces the intro one.
	/// </summary>
	private	void	UpdateStart() {
		if (_StartCamMng.IsEnd ()) {
			// カメラムーブ終了した？
			_Announce = UI_Announce.IDX.PLAY;
			SetCameraType (CameraType.Main);
			SetState(State.MatchStart);
		}
	}

	/// <summary>
	/// Shows everything, prepares the point, plays the queued announcement once, then holds play
	/// until UpdateMatchStart sees the announcement end.
	/// </summary>
	private	void	InitMatchStart() {
		_Team01Mng.Show ();
		_Team02Mng.Show ();
		_BallMng.Show ();
		SetupMatch ();
		if (_Announce != UI_Announce.IDX.NONE) {
			MonoBehaviourSingleton<UIManager>.Instance.AnnounceShow (_Announce, _AnnounceFlg); 
			_Announce = UI_Announce.IDX.NONE;
			_AnnounceFlg = true;
		}
		_IsMatchStop = true;
	}
	private	void	UpdateMatchStart() {
		if( MonoBehaviourSingleton<UIManager>.Instance.isPlayingAnnounce() ){ return; }	// アナウンス終了したか？
		_IsMatchStop = false;
		SetState(State.Match);
	}

	/// <summary>
	/// Runs SetupMatch again on entering Match, after InitMatchStart has already run it for the
	/// same point.
	/// </summary>
	private	void	InitMatch () {
		SetupMatch ();
	}

	/// <summary>
	/// Checks run in priority order: the special-shot camera, then the wait timer, then the pause
	/// sequence, and only otherwise the judging of the live rally.
	/// </summary>
	private	void	UpdateMatch () {
		if (_IsMotionStop) {
			// The main camera comes back only once the special-shot camera reports both started
			// and ended.
			if( _SpShotCamMng.IsStart() && _SpShotCamMng.IsEnd()) {
				_SpShotCamMng.Reset ();
				SetCameraType (CameraType.Main);
				_IsMotionStop = false;
			}
			return;
		}
		
		// A pending wait counts down, clamped at 0, and nothing else happens in that frame.
		if (_MatchWaitTime > 0.0f) {
			_MatchWaitTime -= Time.deltaTime;
			_MatchWaitTime = (_MatchWaitTime < 0.0f) ? 0.0f : _MatchWaitTime;
			return;
		}
		
		if (_IsMatchStop) {
			// マッチ中断中
			if (StopRoutine ()) {
				// 中断の処理が終了した
				if (GetMatchMode () == PLYENV.Mode.Rally) {
					if (_Team01Mng.Point > 0 || _Team02Mng.Point > 0) {
						SetState(State.Result);
						return;
					}
				}

				// A finished game goes to the team ahead. Points are cleared below, so on later
				// paused frames CheckGame is false and the game is awarded only once.
				if (CheckGame () || CheckTieBreak ()) {
					// ゲームを取った場合の処理
					GetGameWinTeam ().IncGame ();
					_IsIncGame = true;

					// Quick mode ends after one game. The game winner also takes the set, since
					// GetSetWinTeam compares games, which are now 1-0.
					if (GetMatchMode () == PLYENV.Mode.Quick) {
						GetSetWinTeam().IncSet();
						SetState(State.Result);
						return;
					}

					if (CheckSet ()) {
						// セットを取った
						GetSetWinTeam ().IncSet ();
						// ゲーム数はリセットする
						_Team01Mng.IncNowSet ();
						_Team02Mng.IncNowSet ();
						if (CheckMatch ()) {
							// マッチを取った
							SetState(State.Result);
							return;
						}
					}
					// マッチ継続の場合の最初のゲーム
					_Team01Mng.Point = 0;
					_Team02Mng.Point = 0;
					_Team01Mng.Advantage = false;
					_Team02Mng.Advantage = false;
					_Team01Mng.TBPoint = 0;
					_Team02Mng.TBPoint = 0;
					_Team01Mng.ServeFault = false;
					_Team02Mng.ServeFault = false;
					MonoBehaviourSingleton<UIManager>.Instance.ResetPoint ();
				}

				// After 1.5 s of pause the first matching case wins: change of ends, tie-break
				// start, deuce, match point, set point, then game point. Otherwise SetupMatch
				// starts the next point directly in Match, with no announcement.
				_MatchStopTime += Time.deltaTime;
				if (_MatchStopTime > 1.5f) {
					if (CheckChangeCourt ()) {
						SetState(State.ChangeCourt);
					} else if (CheckTieBreakStart ()) {
						_Announce = UI_Announce.IDX.TIE_BREAK;
						SetState(State.MatchStart);
					} else  if (CheckDeuce ()) {
						SetState(State.MatchStart);
					} else {
						// In all three point checks, 1 means the local team holds the point and 2
						// the opponent; _AnnounceFlg carries this to the announcement as true or
						// false.
						int pointPattern = CheckMatchPoint ();
						if (pointPattern != 0) {
							switch (pointPattern) {
							case 1:
								_Announce = UI_Announce.IDX.MATCH_POINT;
								_AnnounceFlg = true;
								SetState(State.MatchStart);
								break;
							case 2:
								_Announce = UI_Announce.IDX.MATCH_POINT;
								_AnnounceFlg = false;
								SetState(State.MatchStart);
								break;
							}
						} else {
							pointPattern = CheckSetPoint ();
							if (pointPattern != 0) {
								switch (pointPattern) {
								case 1:
									_Announce = UI_Announce.IDX.SET_POINT;
									_AnnounceFlg = true;
									SetState(State.MatchStart);
									break;
								case 2:
									_Announce = UI_Announce.IDX.SET_POINT;
									_AnnounceFlg = false;
									SetState(State.MatchStart);
									break;
								}
							} else {
								pointPattern = CheckGamePoint ();
								if (pointPattern != 0) {
									switch (pointPattern) {
									case 1:
										_Announce = UI_Announce.IDX.GAME_POINT;
										_AnnounceFlg = true;
										SetState(State.MatchStart);
										break;
									case 2:
										_Announce = UI_Announce.IDX.GAME_POINT;
										_AnnounceFlg = false;
										SetState(State.MatchStart);
										break;
									}
								} else {
									SetupMatch ();
								}
							}
						}
					}
				}
			}
		} else {
			// ゲーム中の処理
			if( _BallMng.IsNoReturn ){
				GameObject player = _BallMng.LastReceivePlayer;
				AddPointOpponent(player);
				Stop (StopStep.SCORE);
			} else {
				// The first bounce decides whether the shot landed in, out or on the hitter's own
				// side. A second bounce means the other side did not return it.
				int boundCount = _BallMng.GetBoundCount ();
				switch (boundCount) {
				case 1: {
					GameObject player = _BallMng.LastReceivePlayer;
					CourtManager.Area area = _BallMng.GetBoundArea (0);
					// A negative area means the ball landed outside both court areas. A bounce in
					// the hitter's own area is a fault on a serve and a lost point otherwise. A
					// bounce on the opponent's side does nothing until the second bounce.
					if ((int)area < 0) {
						// ボールがバウンドした陣地がない
						AddPointOpponent( player );
						Stop (StopStep.OUT);
					} else if (CheckLastReceiver (player, area)) {
						// ボールを返球した選手に点を入れる
						if( _BallMng.IsServe() ){
							ServeFaultOpponent( player );
						}else{
							AddPointOpponent( player );
						}
						Stop (StopStep.SCORE);
					}
				}
					break;
				case 2: {
					GameObject player = _BallMng.LastReceivePlayer;
					CourtManager.Area area = _BallMng.GetBoundArea (1);
					// On the second bounce, out or away from the hitter's side, the hitter scores.
					// A rally count of 1 or 2 is announced as a service ace or a return ace.
					if (((int)area < 0) || !CheckLastReceiver (player, area)) {
						// バウンドしたコートがない or ボールを返球した選手がバウンド場所に居ない
						AddPoint (player);
						if( _BallMng.RallyCount == 1 ){
							Stop (StopStep.SERVICE_ACE);
						}else if( _BallMng.RallyCount == 2 ){
							Stop (StopStep.RETURN_ACE);
						}else{
							Stop (StopStep.SCORE);
						}
					}
				}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Hides both teams, their icons and the ball, and plays the change-of-ends camera with its
	/// announcement.
	/// </summary>
	private	void	InitChangeCourt() {
		SetCameraType (CameraType.ChangeCourt);
		_ChangeCourtCamMng.Start (Vector3.zero, Vector3.zero, true);
		_Team01Mng.Hide ();
		_Team02Mng.Hide ();
		_Team01Mng.HideIcon();
		_Team02Mng.HideIcon();
		_BallMng.Hide ();
		_BallMng.StopEffect ();
		MonoBehaviourSingleton<UIManager>.Instance.AnnounceShow (UI_Announce.IDX.CHANGE_COURT, true);
	}

	private	void	UpdateChangeCourt() {
		// After the camera ends the ball reappears, and UpdateMatch will wait 1.5 s; the teams are
		// shown again by InitMatchStart.
		if (_ChangeCourtCamMng.IsEnd ()) {
			_ChangeCourtCamMng.Reset ();
			_BallMng.Show ();
			_MatchWaitTime = 1.5f;
			SetCameraType (CameraType.Main);
			SetState(State.MatchStart);
		}
	}

	/// <summary>
	/// Moves the local player to the ResultParam position. When the player was on the negative-z
	/// half, z is mirrored and the end camera is started with is_inv set.
	/// </summary>
	private	void	InitResult () {

		bool is_inv = false;
		_MyPlayerMng.PlayIdleMotion ();
		Vector3	pl_pos = _MyPlayer.transform.position;

		if (pl_pos.z < 0.0f) {
			// 無印示型
			pl_pos.x = _ResultPrm.s_pl_pos_x;
			pl_pos.y = 0.0f;
			pl_pos.z = -_ResultPrm.s_pl_pos_z;
			is_inv = true;
		} else {
			pl_pos.x = _ResultPrm.s_pl_pos_x;
			pl_pos.y = 0.0f;
			pl_pos.z = _ResultPrm.s_pl_pos_z;
		}

		_MyPlayerMng.SetPositionALL( pl_pos );
		_MyPlayerMng.SetRotationALL ( _MyPlayerMng.DefaultRotation );
		_MyPlayerMng.SetWait (0.0f, 0);

		// Only the opposing team is hidden, so the local player stays visible for the end camera.
		GetOppTeam ().Hide ();
		_Team01Mng.HideIcon();
		_Team02Mng.HideIcon();
		_BallMng.Hide ();
		_BallMng.StopEffect ();

		if (IsMyTeamWin ()) {
			_MyPlayerMng.StopEffect ();
			_MyPlayerMng.PlayWinEffect ();
		}

		// カメラ切り替え
		SetCameraType (CameraType.End);
		_EndCamMng.Start (is_inv, false);

		// ポーズボタン非表示
		MonoBehaviourSingleton<UIManager>.I.PauseButtonHide ();
		_ResultStep = 0;
		_ResultTime = 2.0f;
	}
	/// <summary>
	/// Step 0 waits for the end camera, then plays the win or lose motion. Step 1 only lets one
	/// frame pass, and step 2 waits 2 s before entering End.
	/// </summary>
	private	void	UpdateResult () {
		switch (_ResultStep) {
		case 0:
			if (_EndCamMng.IsEnd ()) {
				if (IsMyTeamWin ()) {
					_MyPlayerMng.PlayWinMotion ();
				} else {
					_MyPlayerMng.PlayLoseMotion ();
				}
				_ResultStep = 1;
			}
			break;
		case 1:
			_ResultStep = 2;
			break;
		case 2:
			_ResultTime -= Time.deltaTime;
			if (_ResultTime < 0.0f) {
				SetState(State.End);
			}
			break;
		}
	}

	private	void	InitEnd() {
		_MyPlayerMng.UpdateTouchComboMax ();
		// The rally count of the final point is folded in before the result is shown.
		_RallyCountMax = (_BallMng.RallyCount > _RallyCountMax) ? _BallMng.RallyCount : _RallyCountMax;
		switch (GetMatchMode()) {
		case PLYENV.Mode.Free:
			// ミッション向け記録
			if(IsMyTeamWin()){ MissionUtility.FreePlayClear( PLYENV.settingClass, (GameDefine.CharaID)PLYENV.noChara_2p ); }
			MonoBehaviourSingleton<UIManager>.Instance.ResultShow (PLYENV.Mode.Free, IsMyTeamWin (), 0, _MyPlayerMng.TouchComboMax, _RallyCountMax, (int)_BallMng.SpeedMax);
			break;
		case PLYENV.Mode.Tournament: {
			// ミッション向け記録
			if(IsMyTeamWin()){
				// Up to three beaten opponents are stored by win index 0 to 2 before the count
				// increases; reaching 3 wins counts as clearing the tournament.
				if( PLYENV.noTournamentWin < 3 ){
					PLYENV.noTournamentVSChara[PLYENV.noTournamentWin] = PLYENV.noChara_2p;
				}
				++PLYENV.noTournamentWin; PLYENV.noTournamentWin = ( _TournamentWin >= 0 ) ? _TournamentWin : PLYENV.noTournamentWin;
				if( PLYENV.noTournamentWin >= 3 ){ MissionUtility.TournamentClear( PLYENV.settingClass, (GameDefine.CharaID)PLYENV.noChara_1p ); }
			}
			MonoBehaviourSingleton<UIManager>.Instance.ResultShow(PLYENV.Mode.Tournament, IsMyTeamWin(), PLYENV.noTournamentWin, _MyPlayerMng.TouchComboMax, _RallyCountMax, (int)_BallMng.SpeedMax);
		}
			break;
		case PLYENV.Mode.Rally:
			// A double fault on the final point shows a rally count of 0.
			_RallyCountMax = (_IsDoubleFault) ? 0 : _RallyCountMax;
			MonoBehaviourSingleton<UIManager>.Instance.ResultShow(PLYENV.Mode.Rally, true, 0, _MyPlayerMng.TouchComboMax, _RallyCountMax, (int)_BallMng.SpeedMax);
			break;
		case PLYENV.Mode.Quick:
			MonoBehaviourSingleton<UIManager>.Instance.ResultShow(PLYENV.Mode.Quick, IsMyTeamWin(), 0, _MyPlayerMng.TouchComboMax, _RallyCountMax, (int)_BallMng.SpeedMax);
			break;
		}
		// Reset after the result screen has received the value, so nothing carries into a later
		// match from this field.
		_RallyCountMax = 0;
		
		// 勝った負けたに関係なくプレイした分
		MissionUtility.AddCount( CountType.PLAY, 1 );
		if( IsMyTeamWin() ){ MissionUtility.AddCount( CountType.WIN, 1 ); }
		
		// どこのコートでプレイしたか
		MissionUtility.CountCaurt( (GameDefine.CourtID)PLYENV.noCourt );
		
		// アンロックミッション
		if( !_MyPlayerMng.IsUseSpShot ){	    				MissionUtility.ClearUnique( IDX_M_Unique.NONE_SPECIAL );	}
		// The special-shot and smash flags are read from the local player's manager after the
		// match has ended.
		if( _MyPlayerMng.IsReturnSmash ){	    				MissionUtility.ClearUnique( IDX_M_Unique.SMASH_SPECIAL );	}
		if( _MyPlayerMng.IsReturnSpShot ){	    				MissionUtility.ClearUnique( IDX_M_Unique.SPECIAL_SPECIAL );	}
		
		// 終わったのでBGM停止
		MonoBehaviourSingleton<SoundManager>.Instance.StopAllBGM(0.0f);
	}

	/// <summary>
	/// Each touched result button triggers its own ChangeScene call; in Tournament mode several
	/// buttons are tested in the same frame.
	/// </summary>
	private	void	UpdateEnd() {
		
		UIManager 	uiMng = MonoBehaviourSingleton<UIManager>.I;
		switch (GetMatchMode()) {
		case PLYENV.Mode.Free:
			if (uiMng.isTouch (UIManager.ButtonID.RESULT_MENU)) {
				MonoBehaviourSingleton<SceneManager>.I.ChangeScene ("MainMenu");
			}
			if (uiMng.isTouch (UIManager.ButtonID.RESULT_RETRY)) {
				MonoBehaviourSingleton<SceneManager>.I.ChangeScene ("Match");
			}
			break;
		case PLYENV.Mode.Tournament:
			if (uiMng.isTouch (UIManager.ButtonID.RESULT_NEXT)) {
				// After the third tournament win, the win count and the list of opponents met are
				// cleared before the congratulation scene.
				if (PLYENV.noTournamentWin >= 3) {
					PLYENV.noTournamentWin = 0;
					PLYENV.ClearTournamentVSChara();
					MonoBehaviourSingleton<SceneManager>.I.ChangeScene ("Congratulation");
				} else {
					// Redraws until CheckTournamentVSChara reports the id as not met in this
					// tournament, then rolls a costume and a court for the next match.
					int rand = GameDefine.GetRandomCharaID( PLYENV.noChara_1p );
					while(PLYENV.CheckTournamentVSChara( rand )){
						rand = GameDefine.GetRandomCharaID( PLYENV.noChara_1p );
					}
					PLYENV.noChara_2p	= rand;
					PLYENV.noCostume_2p	= GameDefine.GetRandomUnlockCostumeID();
					PLYENV.noCourt		= GameDefine.GetRandomUnlockCourtID();
					MonoBehaviourSingleton<SceneManager>.I.ChangeScene ("Match");
				}
			}
			if (uiMng.isTouch (UIManager.ButtonID.RESULT_MENU)) {
				MonoBehaviourSingleton<SceneManager>.I.ChangeScene ("MainMenu");
			}
			if (uiMng.isTouch (UIManager.ButtonID.RESULT_RETRY)) {
				MonoBehaviourSingleton<SceneManager>.I.ChangeScene ("Match");
			}
			break;
		case PLYENV.Mode.Rally:
			if (uiMng.isTouch (UIManager.ButtonID.RESULT_MENU)) {
				MonoBehaviourSingleton<SceneManager>.I.ChangeScene ("MainMenu");
			}
			if (uiMng.isTouch (UIManager.ButtonID.RESULT_RETRY)) {
				MonoBehaviourSingleton<SceneManager>.I.ChangeScene ("Match");
			}
			break;
		case PLYENV.Mode.Quick:
			if (uiMng.isTouch (UIManager.ButtonID.RESULT_MENU)) {
				MonoBehaviourSingleton<SceneManager>.I.ChangeScene ("MainMenu");
			}
			if (uiMng.isTouch (UIManager.ButtonID.RESULT_RETRY)) {
				// A Quick retry rerolls both characters, both costumes and the court before
				// reloading the match.
				PLYENV.noChara_1p	= GameDefine.GetRandomUnlockCharaID();
				PLYENV.noCostume_1p	= GameDefine.GetRandomUnlockCostumeID();
				PLYENV.noChara_2p	= GameDefine.GetRandomCharaID();
				PLYENV.noCostume_2p	= GameDefine.GetRandomUnlockCostumeID();
				PLYENV.noCourt		= GameDefine.GetRandomUnlockCourtID();
				MonoBehaviourSingleton<SceneManager>.I.ChangeScene ("Match");
			}
			break;
		}
	}

	/// <summary>
	/// Only the first call per point has any effect, because a paused match ignores later calls.
	/// Rally mode keeps only the fault announcements and sends every other result straight to NONE.
	/// </summary>
	private	void	Stop(StopStep step) {
		if (_IsMatchStop) {
			return;
		}
		if (GetMatchMode () == PLYENV.Mode.Rally) {
			if ((step == StopStep.FAULT) || (step == StopStep.FAULT2)) {
				SetStopStep (step);
			} else {
				SetStopStep (StopStep.NONE);
			}
		} else {
			SetStopStep (step);
		}
		_MatchStopTime = 0.0f;
		_IsMatchStop = true;
	}

	// 中断処理の進行
	//    段階的に処理を進行して結果判定の中断を行う。
	//    画面の更新がアナウンスでアワアワしないように配慮
	//    中断処理が終了したらtrue
	private	bool	StopRoutine() {
		UIManager uiMng = MonoBehaviourSingleton<UIManager>.Instance;
		// The chain is: ace, double fault or out leads to SCORE (NONE in Rally); a single fault
		// leads to NONE; SCORE waits for the game announcement or the point display. True is
		// returned only from NONE or a finished SCORE.
		switch (stopStep) {
		case StopStep.NONE:
			// 何もない
			return true;

		case StopStep.SERVICE_ACE:
		case StopStep.RETURN_ACE:
		case StopStep.FAULT2:
		case StopStep.OUT:
			if (!uiMng.isPlayingAnnounce ()) {
				if (GetMatchMode () == PLYENV.Mode.Rally) {
					SetStopStep (StopStep.NONE);
				} else {
					SetStopStep (StopStep.SCORE);
				}
			}
			break;
		
		case StopStep.FAULT:
			if (!uiMng.isPlayingAnnounce ()) {
				SetStopStep (StopStep.NONE);
			}
			break;
		
		case StopStep.SCORE:
			if( CheckGame() || CheckTieBreak() ){
				if (uiMng.isPlayingAnnounce ()){ break; }
			}else {
				// 得点表示の終了まで待つ
				if ( uiMng.isPlayingPoint ()) { break; }
			}
			SetStopStep (StopStep.NONE);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Enables exactly the camera for the given type and disables the other four.
	/// </summary>
	private	void	SetCameraType(CameraType type) {
		Camera camera = (Camera)_Camera.GetComponent (typeof(Camera));
		camera.enabled = (type == CameraType.Main);
		camera = (Camera)_StartCam.GetComponent( typeof( Camera ));
		camera.enabled = (type == CameraType.Start);
		camera = (Camera)_EndCam.GetComponent (typeof(Camera));
		camera.enabled = (type == CameraType.End);
		camera = (Camera)_ChangeCourtCam.GetComponent (typeof(Camera));
		camera.enabled = (type == CameraType.ChangeCourt);
		camera = (Camera)_SpShotCam.GetComponent (typeof(Camera));
		camera.enabled = (type == CameraType.SpShot);
	}

	// 中断後の処理段階を設定する
	private	void	SetStopStep(StopStep step) {
		stopStep = step;
		UIManager uiMng = MonoBehaviourSingleton<UIManager>.Instance;
		switch (stopStep) {
		case StopStep.SERVICE_ACE:
			uiMng.AnnounceShow (UI_Announce.IDX.SERVICE_ACE, true);
			break;
		case StopStep.RETURN_ACE:
			uiMng.AnnounceShow (UI_Announce.IDX.RETURN_ACE, true);
			break;
		case StopStep.FAULT:
			uiMng.AnnounceShow (UI_Announce.IDX.FAULT, true);
			break;
		case StopStep.FAULT2:
			uiMng.AnnounceShow (UI_Announce.IDX.DOUBLE_FAULT, true);
			// The Rally result in InitEnd reads this flag.
			_IsDoubleFault = true;
			break;
		case StopStep.OUT:
			uiMng.AnnounceShow (UI_Announce.IDX.OUT, true);
			break;
		case StopStep.SCORE:
			if (CheckGame ()) {
				int	result = CheckReachSet ();
				if (result != 0) {
					// セットを取ってマッチ終了ゲーム？
					uiMng.AnnounceShow (UI_Announce.IDX.WAIT, true);
				} else if (GetGameWinTeam().IsServer) {
					// サーバーがゲームを取った
					uiMng.AnnounceShow (UI_Announce.IDX.GAME_SERVER, true);
				} else {
					// レシーバーがゲームを取った
					uiMng.AnnounceShow (UI_Announce.IDX.GAME_RECEIVER, true);
				}
			} else if (CheckTieBreak ()) {
				uiMng.AnnounceShow (UI_Announce.IDX.WAIT, true);
			} else if (IsTieBreak ()) {
				if (_Team01Mng.IsGetPoint) {
					uiMng.TBPointShow (true);
				} else if (_Team02Mng.IsGetPoint) {
					uiMng.TBPointShow (false);
				}
			} else {
				if (_Team01Mng.IsGetPoint) {
					uiMng.PointShow (true);
				} else if (_Team02Mng.IsGetPoint) {
					uiMng.PointShow (false);
				}
			}
			break;
		}
	}

	// 自チーム
	private	TeamManager	GetTeam() {
		// Cached on first use as the team whose Player01 is _MyPlayer, which Awake sets to team
		// 1's player.
		if (_MyTeamMng == null) {
			_MyTeamMng = GetTeam (_MyPlayer);
		}
		return _MyTeamMng;
	}

	/// <summary>
	/// Matches only each team's Player01, and returns null for any other object.
	/// </summary>
	private	TeamManager	GetTeam(GameObject pl) {
		if (_Team01Mng.Player01 == pl) {
			return _Team01Mng;
		} else if (_Team02Mng.Player01 == pl) {
			return _Team02Mng;
		}
		return null;
	}
	/// <summary>
	/// Returns the team standing on the given area, or null when neither team does, for example for
	/// a negative area.
	/// </summary>
	private	TeamManager	GetTeam(CourtManager.Area area) {
		if (_Team01Mng.CourtArea == area) {
			return _Team01Mng;
		} else if (_Team02Mng.CourtArea == area) {
			return _Team02Mng;
		}
		return null;
	}

	// 相手チーム
	private	TeamManager	GetOppTeam() {
		// Cached on first use as whichever team is not the local team.
		if (_OppTeamMng == null) {
			TeamManager team = GetTeam ();
			_OppTeamMng = (team == _Team01Mng) ? _Team02Mng : _Team01Mng;
		}
		return _OppTeamMng;
	}

	/// <summary>
	/// An object that belongs to neither team also yields team 1, since null is not team 1.
	/// </summary>
	public TeamManager	GetOppTeam(GameObject go) {
		TeamManager team = GetTeam (go);
		return (team == _Team01Mng) ? _Team02Mng : _Team01Mng;
	}
	
	// ゲームを取ったチーム
	private	TeamManager		GetGameWinTeam() {
		// The team ahead on TB points in a tie-break, otherwise on points; a tie returns team 2.
		if (IsTieBreak ()) {
			return (_Team01Mng.TBPoint > _Team02Mng.TBPoint) ? _Team01Mng : _Team02Mng;
		}
		return (_Team01Mng.Point > _Team02Mng.Point) ? _Team01Mng : _Team02Mng;
	}
	// ゲームを落としたチーム
	private	TeamManager		GetGameLoseTeam() {
		TeamManager team = GetGameWinTeam ();
		return (team == _Team01Mng) ? _Team02Mng : _Team01Mng;
	}

	// セットを取ったチーム
	private	TeamManager		GetSetWinTeam() {
		// Compares games in the current set; a tie returns team 2.
		return (_Team01Mng.GetGame() > _Team02Mng.GetGame()) ? _Team01Mng : _Team02Mng;
	}

	// マッチを取ったチームのID
	private	int		GetMatchWinTeamID() {
		// Team 1 if it has reached WinSetMax sets, otherwise team 2, so the answer means something
		// only once CheckMatch is true.
		return (_Team01Mng.Set >= WinSetMax) ? (int)TeamManager.ID.TEAM01 : (int)TeamManager.ID.TEAM02;
	}

	/// <summary>
	/// The fault flag sits on the hitter's opponent. The first fault sets it, and the second gives
	/// that opponent's side the point and clears it.
	/// </summary>
	private	void	ServeFaultOpponent(GameObject player) {
		if (player == null) {
			return;
		}
		TeamManager team = GetTeam (player);
		if (team == _Team01Mng) {
			team = _Team02Mng;
		} else if (team == _Team02Mng) {
			team = _Team01Mng;
		}
		if (team.ServeFault) {
			AddPointOpponent (player);
			team.ServeFault = false;
			Stop (StopStep.FAULT2);
		} else {
			team.ServeFault = true;
			Stop (StopStep.FAULT);
		}
	}
	/// <summary>
	/// Credits the player's own team. At deuce, a team already holding the advantage gets IncPoint,
	/// reaching 4 and the game; otherwise SetAdvantage runs. In a tie-break TBPoint rises,
	/// otherwise Point. Both pending first-serve faults are cleared.
	/// </summary>
	private	void	AddPoint(GameObject player) {
		_Team01Mng.ServeFault = false;
		_Team02Mng.ServeFault = false;
		TeamManager team = GetTeam (player);
		ShowPlayerGoodIcon (team);
		if (IsDeuce ()) {
			// デュースの場合、アドバンテージが相手についていたら、同点に戻す
			if (team.Advantage) {
				team.IncPoint ();
				IncTotalPoint(team);
			} else {
				SetAdvantage (team);
			}
		} else if (IsTieBreak ()) {
			team.IncTBPoint ();
			IncTotalPoint(team);
		} else {
			team.IncPoint ();
			IncTotalPoint(team);
		}
	}

	/// <summary>
	/// Same scoring as AddPoint, but for the other team from the given player; a null player scores
	/// nothing.
	/// </summary>
	private	void	AddPointOpponent(GameObject player) {
		if (player == null) {
			return;
		}
		_Team01Mng.ServeFault = false;
		_Team02Mng.ServeFault = false;
		TeamManager team = GetTeam (player);
		if (team == _Team01Mng) {
			team = _Team02Mng;
		} else if (team == _Team02Mng) {
			team = _Team01Mng;
		}
		ShowPlayerGoodIcon (team);
		if (IsDeuce ()) {
			// デュースの場合、アドバンテージが相手についていたら、同点に戻す
			if (team.Advantage) {
				team.IncPoint ();
				IncTotalPoint(team);
			} else {
				SetAdvantage (team);
			}
		} else if (IsTieBreak ()) {
			team.IncTBPoint ();
			IncTotalPoint(team);
		} else {
			team.IncPoint ();
			IncTotalPoint(team);
		}
	}

	/// <summary>
	/// Points for team 2 only count as lost. Points for team 1 also feed mission counters by the
	/// ball's state and its special flag at the moment of scoring.
	/// </summary>
	private	void	IncTotalPoint(TeamManager team) {
		if (team != _Team01Mng) {
			PLYENV.numLostPoint++;
			return;
		}
		PLYENV.numGetPoint++;
		
		// ミッション向け記録
		MissionUtility.AddCount( CountType.POINT, 1 );
		switch( _BallMng.GetState() ){
		case	BallManager.State.TOPSPIN:					MissionUtility.AddCount( CountType.POINT_TOPSPIN, 1 );	break;
		case	BallManager.State.SLICE:					MissionUtility.AddCount( CountType.POINT_SLICE, 1 );		break;
		case	BallManager.State.LOB:						MissionUtility.AddCount( CountType.POINT_LOB, 1 );		break;
		case	BallManager.State.DROP:						MissionUtility.AddCount( CountType.POINT_DROP, 1 );		break;
		case	BallManager.State.SMASH:					MissionUtility.AddCount( CountType.POINT_SMASH, 1 );		break;
		default:																								break;
		}
		if( _BallMng.IsSpecial() )	{	MissionUtility.AddCount( CountType.POINT_SPECIAL, 1 );	}
	}

	// ボールを返球したプレイヤーが返球時に存在したコートにいるかどうか
	private	bool	CheckLastReceiver(GameObject receiver, CourtManager.Area area) {
		TeamManager		teamMng = GetTeam (area);
		GameObject		player = teamMng.Player01;
		if (teamMng && player && (player == receiver)) {
			return true;
		}
		return false;
	}
	
	private	bool	CheckGame() {
		return (_Team01Mng.Point >= PointMax || _Team02Mng.Point >= PointMax);
	}

	/// <summary>
	/// A set ends at GameMax + 1 games, or at GameMax with a lead of 2. With GameMax = 6: 6-4 and
	/// 7-6 end it, 6-5 does not, and 6-6 is a tie-break.
	/// </summary>
	private	bool	CheckSet() {
		int team01_game = _Team01Mng.GetGame();
		int team02_game = _Team02Mng.GetGame();

		if ((team01_game == GameMax + 1) || (team02_game == GameMax + 1)) {
			return true;
		} else if ((team01_game == GameMax) || (team02_game == GameMax)) {
			if (Mathf.Abs (team01_game - team02_game) >= 2) {
				return true;
			}
		}
		return false;
	}

	private	bool	CheckMatch() {
		return ((_Team01Mng.Set >= WinSetMax) || (_Team02Mng.Set >= WinSetMax));
	}

	/// <summary>
	/// True when either team's TB points reach TBPointMax.
	/// </summary>
	private	bool	CheckTieBreak() {
		return (_Team01Mng.TBPoint >= TBPointMax || _Team02Mng.TBPoint >= TBPointMax);
	}

	private	bool	CheckChangeCourt() {
		// Ends change only right after a game was awarded (_IsIncGame) and when the game total of
		// its set is odd, for example at 1, 3 and 5 games (0-0: the set just ended, so the last one).
		int set = _Team01Mng.NowSet - ((_Team01Mng.GetGame () + _Team02Mng.GetGame () == 0) ? 1 : 0);
		return (_IsIncGame && ((_Team01Mng.GetGame (set) + _Team02Mng.GetGame (set)) % 2 == 1));
	}
	
	/// <summary>
	/// True only at the very start of a tie-break, with games level at GameMax and TB points at
	/// 0-0.
	/// </summary>
	private	bool	CheckTieBreakStart() {
		if (!IsTieBreak ()) {
			return false;
		}
		int tb1 = _Team01Mng.TBPoint;
		int tb2 = _Team02Mng.TBPoint;
		if (tb1 == 0 && tb2 == 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// True at 3-3 with no advantage held, so losing an advantage also brings a deuce announcement.
	/// </summary>
	private	bool	CheckDeuce() {
		if (!IsDeuce ()) {
			return false;
		}
		if (!GetTeam ().Advantage && !GetOppTeam ().Advantage) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 1 when the local team is one point from the game and 2 for the opponent. For example, 3-1
	/// gives 1, 3-3 with the opponent's advantage gives 2, and 3-3 with no advantage gives 0. It
	/// reads Point, not TB points.
	/// </summary>
	private	int		CheckGamePoint() {
		int pl_point = GetTeam ().Point;
		int op_point = GetOppTeam ().Point;
		if ((pl_point == PointMax - 1) && (op_point == PointMax - 1)) {
			// デュース
			if (GetTeam ().Advantage) {
				return 1;
			} else if (GetOppTeam ().Advantage) {
				return 2;
			} 
		} else {
			if ((pl_point == PointMax - 1) && (op_point < PointMax - 1)) {
				return 1;
			} else if ((pl_point < PointMax - 1) && (op_point == PointMax - 1)) {
				return 2;
			} 
		}
		return 0;
	}

	/// <summary>
	/// In a tie-break, whoever has TBPointMax - 1 points holds set point, the local team first.
	/// Otherwise a game point is a set point when taking the game ends the set; with GameMax = 6
	/// that means 5 games against at most 4, or 6-5. In Quick mode every game point is a set point.
	/// </summary>
	private	int		CheckSetPoint() {
		switch (CheckGamePoint()) {
		case 0:
			if (IsTieBreak ()) {
				int pl_tb = GetTeam ().TBPoint;
				int op_tb = GetOppTeam ().TBPoint;
				if (pl_tb == TBPointMax - 1) {
					return 1;
				} else if (op_tb == TBPointMax - 1) {
					return 2;
				} else {
					return 0;
				}
			} else {
				return 0;
			}
		case 1:
			{
				if( _MatchMode == PLYENV.Mode.Quick ){
					return 1;
				}
				int pl_game = GetTeam ().Game;
				int op_game = GetOppTeam ().Game;
				if ((pl_game == GameMax - 1 && op_game < GameMax - 1) || 
				    (pl_game == GameMax && op_game == GameMax - 1)) {
					return 1;
				}
			}
			break;
		case 2:
			{
				if( _MatchMode == PLYENV.Mode.Quick ){
					return 2;
				}
				int pl_game = GetTeam ().Game;
				int op_game = GetOppTeam ().Game;
				if ((pl_game < GameMax - 1 && op_game == GameMax - 1) ||
				    (pl_game == GameMax - 1 && op_game == GameMax)) {
					return 2;
				}
			}
			break;
		}
		return 0;
	}

	/// <summary>
	/// A set point is a match point when that team already has WinSetMax - 1 sets; in Quick mode
	/// every set point is one.
	/// </summary>
	private	int		CheckMatchPoint() {
		switch (CheckSetPoint()) {
		case 0:
			return 0;
		case 1:
			{
				if( _MatchMode == PLYENV.Mode.Quick ){
					return 1;
				}
				int pl_set = GetTeam ().Set;
				if (pl_set == WinSetMax - 1) {
					return 1;
				}
			}
			break;
		case 2:
			{
				if( _MatchMode == PLYENV.Mode.Quick ){
					return 2;
				}
				int op_set = GetOppTeam ().Set;
				if (op_set == WinSetMax - 1) {
					return 2;
				}
			}
			break;
		}
		return 0;
	}

	/// <summary>
	/// Called while scoring, before IncGame, so games still show the score before this game. It
	/// returns 1 or 2 when the team that reached PointMax thereby takes the set and already had
	/// WinSetMax - 1 sets.
	/// </summary>
	private	int		CheckReachSet() {
		int pl_game = GetTeam ().Game;
		int op_game = GetOppTeam ().Game;
		if (GetTeam ().Point >= PointMax) {
			if ((pl_game == GameMax - 1 && op_game < GameMax - 1) ||
			    (pl_game == GameMax && op_game == GameMax - 1)) {
				if (GetTeam ().Set == WinSetMax - 1) {
					return 1;
				}
			}
		}
		if (GetOppTeam ().Point >= PointMax) {
			if ((pl_game < GameMax - 1 && op_game == GameMax - 1) ||
			    (pl_game == GameMax - 1 && op_game == GameMax)) {
				if (GetOppTeam ().Set == WinSetMax - 1) {
					return 2;
				}
			}
		}
		return 0;
	}

	// デュースかどうか
	private	bool	IsDeuce() {
		return (_Team01Mng.Point == PointMax - 1 && _Team02Mng.Point == PointMax - 1);
	}

	/// <summary>
	/// Tie-break when both teams have GameMax games in the current set. _IsTieBreak stays true once
	/// seen, but the return value always reflects the current counts.
	/// </summary>
	public bool		IsTieBreak() {
		bool current = (_Team01Mng.GetGame () == GameMax && _Team02Mng.GetGame () == GameMax);
		_IsTieBreak = (!_IsTieBreak) ? current : _IsTieBreak;
		return current;
	}

	/// <summary>
	/// Other code sees play as stopped outside Match, during the pause between points and during
	/// the post-change wait.
	/// </summary>
	public bool		IsMatchStop() {
		return (_State != State.Match || _IsMatchStop || (_MatchWaitTime > 0.0f));
	}

	/// <summary>
	/// Rally mode always counts as a win. Quick mode compares against the game winner, and every
	/// other mode against the match winner.
	/// </summary>
	private	bool	IsMyTeamWin() {
		if (GetMatchMode () == PLYENV.Mode.Rally) {
			return true;
		}
		if (GetMatchMode () == PLYENV.Mode.Quick) {
			return (GetTeam () == GetGameWinTeam ());
		}
		return (GetTeam ().TeamID == GetMatchWinTeamID ());
	}

	/// <summary>
	/// At deuce, the opponent's advantage is cancelled back to deuce, or this team gains the
	/// advantage. Either way a PLYENV point counter and IsGetPoint are updated. A team already
	/// holding the advantage returns at once, because AddPoint handles that case with IncPoint.
	/// </summary>
	private	void	SetAdvantage(TeamManager team) {
		if (team.Advantage) {
			return;
		}
		TeamManager opp_team = null;
		if (team == _Team01Mng) {
			opp_team = _Team02Mng;
			PLYENV.numGetPoint++;
		} else if (team == _Team02Mng) {
			opp_team = _Team01Mng;
			PLYENV.numLostPoint++;
		}
		if (opp_team.Advantage) {
			opp_team.Advantage = false;
		} else {
			team.Advantage = true;
		}
		team.IsGetPoint = true;
	}

	/// <summary>
	/// Switches to the special-shot camera at the given pose and freezes UpdateMatch until it ends.
	/// </summary>
	public	void	StartSpHitCamera(Vector3 pos, Vector3 rot){
		SetCameraType (CameraType.SpShot);
		_SpShotCamMng.Start (pos, rot, false);
		_IsMotionStop = true;
	}

	// チームのプレイヤーのアイコンを表示する
	private	void	ShowPlayerGoodIcon(TeamManager team) {
		// The scoring team gets the Good icon and the other team the Bad icon; a team that is
		// neither changes nothing.
		if (team == _Team01Mng) {
			_Team01Mng.ShowIcon (TeamManager.Icon.Good);
			_Team02Mng.ShowIcon (TeamManager.Icon.Bad);
		} else if (team == _Team02Mng) {
			_Team01Mng.ShowIcon (TeamManager.Icon.Bad);
			_Team02Mng.ShowIcon (TeamManager.Icon.Good);
		}
	}
}
