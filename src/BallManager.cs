/*
 * Simulates and presents a tennis ball for a match: a state machine runs a catch, a toss, four
 * serve kinds and five return kinds, and Update calls the matching per-frame routine. Each Start*
 * method takes a target, a speed scale and attributes, sets a flight plan through InitServeParam
 * or InitReceiveParam, and then calls SetState, which starts the impact effect, target mark,
 * trail, aura and shot sound. ExecParam and Move advance the ball each frame with separate
 * vertical and sideways parameter sets, then test for ground, net and wall contact in that order.
 * Shot parameters are loaded from a resource in Start, while effects, trails and the aura are
 * built in Awake from the MatchManager assigned in the inspector. The bounce log, the attribute
 * flags and the rally count are reset by StartCatch and read by other game code through the public
 * accessors.
 */
using UnityEngine;

public class BallManager : MonoBehaviour
{
	/// <summary>
	/// Ball phase; Update enables the collider only for the serve and return values, and it picks
	/// the per-frame routine from this value.
	/// </summary>
	public	enum	State
	{
		NONE = 0,
		CATCH,
		TOSS,
		SPIN_SERVE,
		SLICE_SERVE,
		TOPSLICE_SERVE,
		FLAT_SERVE,
		TOPSPIN,
		SLICE,
		LOB,
		DROP,
		SMASH,
	}

	/// <summary>
	/// Result of one frame's contact test in Move; Net and Wall make Move discard the candidate
	/// position and step again from the old one.
	/// </summary>
	private enum	MoveHit
	{
		None = 0,
		Ground,
		Net,
		Wall,
	}

	/// <summary>
	/// Bit flags that can be combined; the Is* helpers and CheckAttr test single bits with a
	/// bitwise AND.
	/// </summary>
	public enum	Attr
	{
		NONE = 0,		// 通常
		PLUNGE = 0x01,	// 踏み込み
		SPECIAL = 0x04,	// スペシャル
		OK_SMASH = 0x08,// スマッシュ確定
		GOOD = 0x10,	// グッド
		VERY_GOOD = 0x20,	// ベリーグッド
	}

	/// <summary>
	/// Records the court area of up to five contacts in one flight; Add ignores any further ones,
	/// so count stops at 5 and Update treats a count of 5 as the end of play.
	/// </summary>
	private class	BoundInfo
	{
		public int		count = 0;
		public CourtManager.Area[]	area = new CourtManager.Area[5];

		public	BoundInfo()
		{
			Clear();
		}

		public void		Clear()
		{
			for (int i = 0; i < 5; i++)
				area[i] = CourtManager.Area.None;
			count = 0;
		}
		public void		Add(CourtManager.Area now)
		{
			if (count < 5) area[count++] = now;
		}
	}
	
	/// <summary>
	/// Used as the fall acceleration after each bounce and for the toss; flight arcs use
	/// accelerations computed per shot instead.
	/// </summary>
	private const float	gravity = 9.8f;
	/// <summary>
	/// Initial upward speed of the toss: at 5.5 with gravity 9.8 the ball rises for about 0.56 s to
	/// about 1.54 m above the start.
	/// </summary>
	private const float	tossUpPower = 5.5f;
	/// <summary>
	/// Ground contact happens once the ball's y falls to this value or below.
	/// </summary>
	private const float	ballRadius = 0.11f;

	private State	state = State.NONE;
	
	private Attr	_Attr = Attr.NONE;							// ボールのアトリビュート
	
	public	MatchManager	_MatchMng;
	CourtManager			_CourtMng;
	
	/// <summary>
	/// Authoritative ball position; Update copies it to transform.position only after the per-state
	/// routine has run.
	/// </summary>
	Vector3			position;
	/// <summary>
	/// Horizontal unit direction of travel, set by the init routines and flipped by net and wall
	/// contacts.
	/// </summary>
	Vector3			moveTarget;
	Vector3			moveVector;
	/// <summary>
	/// Flight time left, counted down by ExecParam each frame and used to retime the descent.
	/// </summary>
	float			moveLength;
	float			moveVelocity;
	float			moveTime;
	float			moveCurveAngle;

	/// <summary>
	/// Motion along one axis: velocity is the current rate, accelerate is subtracted from it each
	/// frame, height is the current offset and heightMax is the planned peak.
	/// </summary>
	private	struct	MoveParam
	{
		public	float	velocity;		// 上昇力
		public	float	accelerate;		// 重力
		public	float	height;
		public	float	heightMax;
	};

	/// <summary>
	/// Vertical motion; height tracks position.y after every Move.
	/// </summary>
	MoveParam		movePrmUD;
	/// <summary>
	/// Sideways curve motion, used only while moveCurveAngle is non-zero; height adds the magnitude
	/// of each frame's sideways step.
	/// </summary>
	MoveParam		movePrmLR;

	BoundInfo		boundInfo = new BoundInfo();
	/// <summary>
	/// Set by a net or wall contact; it stops the curve push and the descent retiming for the rest
	/// of that flight.
	/// </summary>
	bool			_IsHit = false;
	bool			_IsHitNet = false;
	/// <summary>
	/// Set while the ball overlaps a trigger collider, from OnTriggerEnter and OnTriggerExit;
	/// CheckNetHit acts on it.
	/// </summary>
	bool			_IsHitNetTrigger = false;
	/// <summary>
	/// True when a return was started while the ball was still in a serve state and had not yet
	/// bounced.
	/// </summary>
	bool			_IsNoReturn = false;
	int				_RallyCount = 0;
	GameObject		lastReceivePlayer;
	
	public SmashParam		_SmashPrm;
	public DropParam		_DropPrm;

	private	enum	ServePrmID
	{
		SPIN_SERVE = 0,		// スピンサーブ
		SLICE_SERVE,		// スライスサーブ
		TOPSLICE_SERVE,		// トップスライスサーブ
		FLAT_SERVE,			// フラットサーブ
		MAX,
	}

	public	enum	ReceivePrmID
	{
		TOPSPIN = 0,		// トップスピン
		SLICE,				// スライス
		LOB,				// ロブ
		DROP,				// ドロップ
		MAX,
	}

	private	enum	SmashPrmID
	{
		SMASH = 0,
		MAX,
	}

	private	enum	DropPrmID
	{
		DROP = 0,
		MAX,
	}

	/// <summary>
	/// Filled in Start in the enum order, so entry order in the parameter data must match
	/// ServePrmID and ReceivePrmID.
	/// </summary>
	public	ServeParam[]	_ServePrm = new ServeParam[(int)ServePrmID.MAX];
	public	ReceiveParam[]	_ReceivePrm = new ReceiveParam[(int)ReceivePrmID.MAX];
	BallParamLoader			_BallParamLoader = new BallParamLoader();
	
	/// <summary>
	/// A value of 1.0 gives an aura and trail rate of 0; InitReceiveParam also multiplies the
	/// return peak height by it.
	/// </summary>
	private	float			_TouchRate = 1.0f;	// タッチレート
	
	bool	_IsBestServe = false;
	
	SphereCollider		_SphereCollider;

	[HideInInspector]
	public	bool			_IsEnableEffect = true;

	EffectManager		_EffectMng;
	/// <summary>
	/// One player per EffectManager.BallID value, built in InitEffect; OnGUI reads the first four
	/// entries.
	/// </summary>
	EffectPlayManager[]	_EffPlyMng = new EffectPlayManager[(int)EffectManager.BallID.Max];
	
	float				_Speed, _SpeedMax;
	public	bool		_IsDispOnGUI = false;
	
	/// <summary>
	/// Returns true when any bit of attr is set in the current attributes.
	/// </summary>
	bool	CheckAttr( Attr attr ) { return ( ( _Attr & attr) != 0 ); }

public Vector3 Position {
		get { return position; }
		set { this.position = value; }
	}
	public Vector3 MoveTarget {
		get { return moveTarget; }
		set { moveTarget = value; }
	}
	public Vector3 MoveVector{ get{ return moveVector; } set{ moveVector = value; } }
	public float GetMoveUpPower()
	{
		return movePrmUD.velocity;
	}
	public bool IsNoReturn{ get{ return _IsNoReturn; } }
	public int RallyCount{ get{ return _RallyCount; } }
	public int GetBoundCount()
	{
		return boundInfo.count;
	}
	/// <summary>
	/// idx is not bounds-checked; valid indices are 0 to 4, and entries past count read Area.None
	/// after a Clear.
	/// </summary>
	public CourtManager.Area GetBoundArea( int idx )
	{
		return boundInfo.area[idx];
	}
	public GameObject LastReceivePlayer {
		get { return lastReceivePlayer; }
		set { lastReceivePlayer = value; }
	}
	public bool IsSpecial() {
		return ( ( _Attr & Attr.SPECIAL ) != 0 );
	}
	public bool IsOkSmash() {
		return ( ( _Attr & Attr.OK_SMASH ) != 0 );
	}
	public bool IsGood() {
		return ( ( _Attr & Attr.GOOD ) != 0 );
	}
	public bool IsVeryGood() {
		return ( ( _Attr & Attr.VERY_GOOD ) != 0 );
	}

	/// <summary>
	/// スマッシュかどうか
	/// </summary>
	public bool IsSmash { get { return state == State.SMASH; } }

	public float TouchRate {
		get { return _TouchRate; }
		set { this._TouchRate = value; }
	}
	public float SpeedMax {
		get { return _SpeedMax; }
	}

	// ----------------------------------
	//	エフェクト制御
	// ----------------------------------
	private void	InitEffect()
	{
		// Creates one inactive instance of every ball effect prefab; shadow-tagged instances get a
		// 6x1x6 scale before being wrapped in an EffectPlayManager.
		for (int i = 0; i < (int)EffectManager.BallID.Max; i++) {
			// オブジェクト生成
			GameObject	eff = Instantiate(_EffectMng.GetPrefab((EffectManager.BallID)i)) as GameObject;
			if (eff.tag == "Shadow") {
				eff.transform.localScale = new Vector3(6.0f, 1.0f, 6.0f);
			}
			_EffPlyMng[i] = new EffectPlayManager();
			_EffPlyMng[i].Create(eff);

			eff.SetActive(false);
		}
	}

	private void	PlayEffect(EffectManager.BallID eff)
	{
		PlayEffect(eff, this.transform.position);
	}
	
	private void	PlayEffect(EffectManager.BallID eff, Vector3 pos)
	{
		// Playing either target mark stops the other, so at most one landing marker shows at a
		// time.
		if (_EffPlyMng[(int)eff] != null) {
			_EffPlyMng[(int)eff].Play(pos);
			if (eff == EffectManager.BallID.TargetMark_Normal) {
				StopEffect(EffectManager.BallID.TargetMark_Smash);
			} else if (eff == EffectManager.BallID.TargetMark_Smash) {
				StopEffect(EffectManager.BallID.TargetMark_Normal);
			}
		}
	}

	private void	StopEffect(EffectManager.BallID eff)
	{
		if (_EffPlyMng[(int)eff] != null) {
			_EffPlyMng[(int)eff].Stop();
		}
	}

	public void		StopEffect()
	{
		// Stops every effect from Impact_Normal up to Max except Shadow, so the shadow stays
		// visible between points.
		for (var i = EffectManager.BallID.Impact_Normal; i < EffectManager.BallID.Max; i++) {
			switch (i) {
			case EffectManager.BallID.Shadow:
				continue;
			}
			StopEffect(i);
		}
	}

	private void	PauseEffect(EffectManager.BallID eff)
	{
		if (_EffPlyMng[(int)eff] != null) {
			_EffPlyMng[(int)eff].Pause();
		}
	}
	
	private void	ResumeEffect(EffectManager.BallID eff)
	{
		if (_EffPlyMng[(int)eff] != null) {
			_EffPlyMng[(int)eff].Resume();
		}
	}
	
	private void	PauseEffect()
	{
		for (var i = EffectManager.BallID.Impact_Normal; i < EffectManager.BallID.Max; i++) {
			PauseEffect(i);
		}
	}
	
	private void	ResumeEffect()
	{
		for (var i = EffectManager.BallID.Impact_Normal; i < EffectManager.BallID.Max; i++) {
			ResumeEffect(i);
		}
	}

	/// <summary>
	/// Hides both landing markers, the normal one and the smash one.
	/// </summary>
	private void	StopMarkEffect()
	{
		StopEffect(EffectManager.BallID.TargetMark_Normal);
		StopEffect(EffectManager.BallID.TargetMark_Smash);
	}

	// ----------------------------------
	//	軌跡制御
	// ----------------------------------
	public	GameObject[]	_PrefabTrail = new GameObject[(int)Trail.Max];
	GameObject[]			_Trail = new GameObject[(int)Trail.Max];

	public	float			_trail_StartWidthMin = 0.8f;
	public	float			_trail_StartWidthMax = 2.0f;
	public	float			_trail_EndWidthMin = 0.5f;
	public	float			_trail_EndWidthMax = 1.5f;

	// 軌跡の種類
	private enum	Trail
	{
		Start = 0,
		SpinServe = Start,	// スピンサーブ
		SliceServe,			// スライスサーブ
		TopSliceServe,		// トップスライスサーブ
		FlatServe,			// フラットサーブ
		TopSpin,			// 通常トップ
		Slice,				// 通常スライス
		Lob,				// 通常ロブ
		Drop,				// 通常ドロップ
		SpTopSpin,			// スペシャルトップ
		SpSlice,			// スペシャルスライス
		SpLob,				// スペシャルロブ
		SpDrop,				// スペシャルドロップ
		Smash,				// スマッシュ
		Max,				// TRAIL MAX
		TopSpin_B=13,// ベリーグッド状態
	}

	/// <summary>
	/// The TopSpin slot uses the extra prefab TopSpin_B (index Max) when _IsBallEffect is on, so
	/// _PrefabTrail needs Max+1 entries to cover it.
	/// </summary>
	private void	InitTrail()
	{
		for (int i = 0; i < (int)Trail.Max; i++) {
			if (i == (int)Trail.TopSpin) {
				if (_MatchMng._IsBallEffect) {
					_Trail[i] = Instantiate(_PrefabTrail[(int)Trail.TopSpin_B]) as GameObject;
				}else{
					_Trail[i] = Instantiate(_PrefabTrail[i]) as GameObject;
				}
			}
			else{
				_Trail[i] = Instantiate(_PrefabTrail[i]) as GameObject;
			}
			
			_Trail[i].transform.parent = this.transform;
		}
	
		UpdateTrail(0.0f);
	}

	/// <summary>
	/// Chooses a trail slot from the state and the special flag, then makes only that slot active
	/// and hides every other non-null slot.
	/// </summary>
	private void	PlayTrail(State state)
	{
		Trail trail = Trail.TopSpin;

		switch (state) {
		case State.SPIN_SERVE:		trail = Trail.SpinServe;		break;
		case State.SLICE_SERVE:		trail = Trail.SliceServe;	break;
		case State.TOPSLICE_SERVE:	trail = Trail.TopSliceServe;	break;
		case State.FLAT_SERVE:		trail = Trail.FlatServe;	break;
		case State.TOPSPIN:			trail = IsSpecial() ? Trail.SpTopSpin : Trail.TopSpin;		break;
		case State.SLICE:			trail = IsSpecial() ? Trail.SpSlice : Trail.Slice;		break;
		case State.LOB:				trail = IsSpecial() ? Trail.SpLob : Trail.Lob;break;
		case State.DROP:			trail = IsSpecial() ? Trail.SpDrop : Trail.Drop;break;
		case State.SMASH:			trail = Trail.Smash;		break;
		}
		
		trail = Trail.TopSpin;
		
		for (var i = Trail.Start; i < Trail.Max; i++) {
			if (_Trail[(int)i] == null) continue;
			
			if (i == trail) {
				_Trail[(int)i].SetActive(true);
			} else {
				_Trail[(int)i].SetActive(false);
			}
		}
	}

	private void	StopTrail()
	{
		for (var i = Trail.Start; i < Trail.Max; i++) {
			if (_Trail[(int)i] == null) continue;
			
			_Trail[(int)i].SetActive(false);
		}
	}

	private void	PauseTrail()
	{
		for (var i = Trail.Start; i < Trail.Max; i++) {
			if (_Trail[(int)i] == null) continue;
			
			_Trail[(int)i].SetActive(false);
		}
	}

	/// <summary>
	/// Sets the start and end widths of the TopSpin slot's TrailRenderer from rate through
	/// GetRatePrm; it does nothing when effects are disabled.
	/// </summary>
	private void	UpdateTrail(float rate)
	{
		if (_IsEnableEffect == false) return;

		TrailRenderer	trailRenderer = (TrailRenderer)_Trail[(int)Trail.TopSpin].GetComponent(typeof(TrailRenderer));
		trailRenderer.startWidth = GetRatePrm( _trail_StartWidthMin, _trail_StartWidthMax, rate );
		trailRenderer.endWidth = GetRatePrm( _trail_EndWidthMin, _trail_EndWidthMax, rate );
	}

	public	float	_fireFlash_startSizeMin = 1.0f;
	public	float	_fireFlash_startSizeMax = 3.0f;
	public	float	_demoEffectSmoke_startSizeMin = 0.5f;
	public	float	_demoEffectSmoke_startSizeMax = 1.0f;
	public	float	_demoEffectSmoke_emissionRateMin = 5f;
	public	float	_demoEffectSmoke_emissionRateMax = 8f;
	public	float	_demoEffectBurningSmoke_startSizeMin = 0.5f;
	public	float	_demoEffectBurningSmoke_startSizeMax = 1.0f;
	public	float	_demoEffectBurningSmoke_emissionRateMin = 5f;
	public	float	_demoEffectBurningSmoke_emissionRateMax = 8f;
	public	float	_fireMid_startSizeMin = 0.5f;
	public	float	_fireMid_startSizeMax = 1.0f;
	public	float	_sparks_startSizeMin = 0.06f;
	public	float	_sparks_startSizeMax = 0.12f;
	public	float	_sparks_emissionRateMin = 10f;
	public	float	_sparks_emissionRateMax = 30f;
	public	float	_innerFire_startSizeMin = 1f;
	public	float	_innerFire_startSizeMax = 1.8f;
	public	float	_innerFire_emissionRateMin = 5f;
	public	float	_innerFire_emissionRateMax = 10f;
	public	float	_smoke_startSizeMin = 1f;
	public	float	_smoke_startSizeMax = 1.8f;
	public	float	_smoke_emissionRateMin = 5f;
	public	float	_smoke_emissionRateMax = 10f;

	private	ParticleSystem[]	_AuraEdit = new ParticleSystem[(int)AuraEdit.Max];

	private enum	AuraEdit
	{
		fireFlash = 0,
		demoEffectSmoke,
		demoEffectBurningSmoke,
		fireMid,
		sparks,
		innerFire,
		smoke,
		Max
	};

	public	GameObject		_PrefabAura;
	public	GameObject		_PrefabAura_B;
	GameObject				_Aura;
	ParticleSystem[]		_AuraParticle;
	bool					_IsAura = false;

	private	GameObject[]	_AuraParts = new GameObject[(int)AuraParts.Max];

	private	enum	AuraType
	{
		Normal = 0,
		Smash,
		Special,
	}

	private enum	AuraParts
	{
		Smash01 = 0,
		Smash02,
		Special,
		Max
	};

    /// <summary>
    /// Clones the aura prefab under the ball, with the alternate prefab when ball effects are on,
    /// and indexes its particle systems by child name. Names that match no child leave their
    /// _AuraEdit entry null, and only the first match for each name is kept.
    /// </summary>
    private void	InitAura()
	{
		if (_PrefabAura == null) return;

		// コピー
		if (_MatchMng._IsBallEffect) {
			_Aura = Instantiate(_PrefabAura_B) as GameObject;
		}else{
			_Aura = Instantiate(_PrefabAura) as GameObject;
		}
		_Aura.transform.parent = this.transform;
		_Aura.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		// ソート
		_AuraParticle = _Aura.GetComponentsInChildren<ParticleSystem>();
		string[]	name = new string[] {
			"fireFlash",
			"demoEffectSmoke",
			"demoEffectBurningSmoke",
			"fireMid",
			"sparks",
			"innerFire",
			"smoke",
		};
		for (int i = 0; i < (int)AuraEdit.Max; i++) {
			foreach (var ps in _AuraParticle) {
				if (ps.gameObject.name == name[i]) {
					_AuraEdit[i] = ps;
					break;
				}
			}
		}

		UpdateAura(0.0f);

		// エフェクト
		string[]	effectName = new string[] {
			"fireFlash_SP",
			"smash",
			"sp",
		};
		// Looks up the three optional overlay children by name and starts them inactive; if a
		// child is missing, its slot stays null.
		for (int i = 0; i < (int)AuraParts.Max; i++) {
			Transform	tra = _Aura.transform.Find(effectName[i]);
			if (tra != null) {
				_AuraParts[i] = tra.gameObject;
				_AuraParts[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// _IsAura keeps consecutive shots from restarting every particle system while the aura is
	/// already running; each call still resets the overlays to Normal.
	/// </summary>
	private void	PlayAura()
	{
		if (_AuraParticle == null) return;
		
		if (_IsAura) return;
		
		foreach (var ps in _AuraParticle) {
			ps.Play();
		}
		
		SetParticle(AuraType.Normal);
		
		_IsAura = true;
	}

	/// <summary>
	/// Normal hides all three overlays, Smash shows the two smash overlays, and Special shows all
	/// three.
	/// </summary>
	void	SetParticle(AuraType type)
	{
		switch (type) {
		case AuraType.Normal:
			_AuraParts[(int)AuraParts.Smash01].SetActive(false);
			_AuraParts[(int)AuraParts.Smash02].SetActive(false);
			_AuraParts[(int)AuraParts.Special].SetActive(false);
			break;

		case AuraType.Smash:
			_AuraParts[(int)AuraParts.Smash01].SetActive(true);
			_AuraParts[(int)AuraParts.Smash02].SetActive(true);
			_AuraParts[(int)AuraParts.Special].SetActive(false);
			break;
			
		case AuraType.Special:
			_AuraParts[(int)AuraParts.Smash01].SetActive(true);
			_AuraParts[(int)AuraParts.Smash02].SetActive(true);
			_AuraParts[(int)AuraParts.Special].SetActive(true);
			break;
		}
	}

	private void	StopAura()
	{
		if (_AuraParticle == null) return;
		
		foreach (var ps in _AuraParticle) {
			ps.Stop();
		}
		
		SetParticle(AuraType.Normal);
		
		_IsAura = false;
	}

	/// <summary>
	/// Picks which particle renderers draw by tier: below 0.4 only fireFlash and fireMid, from 0.4
	/// up to 0.8 also both smokes and sparks, and from 0.8 up everything. A negative rate, which
	/// comes from a TouchRate below 1, falls into the lowest tier.
	/// </summary>
	private void	UpdateAura(float rate)
	{
		if (rate < 0.4f) {
			//有効 < 40%時
			for(int i = 0;i < (int)AuraEdit.Max;i++){
				switch((AuraEdit)i){
				case AuraEdit.fireFlash:
				case AuraEdit.fireMid:
					_AuraEdit[i].renderer.enabled = true;
					break;
				default:
					_AuraEdit[i].renderer.enabled = false;
					break;
				}
			}
		} else if (rate < 0.8f) {
			//40% <= 有効 < 80%時
			for(int i = 0;i < (int)AuraEdit.Max;i++){
				switch((AuraEdit)i){
				case AuraEdit.fireFlash:
				case AuraEdit.demoEffectSmoke:
				case AuraEdit.demoEffectBurningSmoke:
				case AuraEdit.fireMid:
				case AuraEdit.sparks:
					_AuraEdit[i].renderer.enabled = true;
					break;
				default:
					_AuraEdit[i].renderer.enabled = false;
					break;
				}
			}
		}
		//80% <= 有効時
		else { 
			for(int i = 0;i < (int)AuraEdit.Max;i++){
				_AuraEdit[i].renderer.enabled = true;
			}
		}
		

		// The renderer tiers above are applied even with effects disabled; only the size and
		// emission scaling is skipped.
		if(_IsEnableEffect == false) return;

		_AuraEdit[(int)AuraEdit.fireFlash].startSize = GetRatePrm( _fireFlash_startSizeMin, _fireFlash_startSizeMax, rate );
		_AuraEdit[(int)AuraEdit.demoEffectSmoke].startSize = GetRatePrm( _demoEffectSmoke_startSizeMin, _demoEffectSmoke_startSizeMax, rate );
		_AuraEdit[(int)AuraEdit.demoEffectSmoke].emissionRate = GetRatePrm( _demoEffectSmoke_emissionRateMin, _demoEffectSmoke_emissionRateMax, rate );
		_AuraEdit[(int)AuraEdit.demoEffectBurningSmoke].startSize = GetRatePrm( _demoEffectBurningSmoke_startSizeMin, _demoEffectBurningSmoke_startSizeMax, rate );
		_AuraEdit[(int)AuraEdit.demoEffectBurningSmoke].emissionRate = GetRatePrm( _demoEffectBurningSmoke_emissionRateMin, _demoEffectBurningSmoke_emissionRateMax, rate );
		_AuraEdit[(int)AuraEdit.fireMid].startSize = GetRatePrm( _fireMid_startSizeMin, _fireMid_startSizeMax, rate );
		_AuraEdit[(int)AuraEdit.sparks].startSize = GetRatePrm( _sparks_startSizeMin, _sparks_startSizeMax, rate );
		_AuraEdit[(int)AuraEdit.sparks].emissionRate = GetRatePrm( _sparks_emissionRateMin, _sparks_emissionRateMax, rate );
		_AuraEdit[(int)AuraEdit.innerFire].startSize = GetRatePrm( _innerFire_startSizeMin, _innerFire_startSizeMax, rate );
		_AuraEdit[(int)AuraEdit.innerFire].emissionRate = GetRatePrm( _innerFire_emissionRateMin, _innerFire_emissionRateMax, rate );
		_AuraEdit[(int)AuraEdit.smoke].startSize = GetRatePrm( _smoke_startSizeMin, _smoke_startSizeMax, rate );
		_AuraEdit[(int)AuraEdit.smoke].emissionRate = GetRatePrm( _smoke_emissionRateMin, _smoke_emissionRateMax, rate );
	}

	// 最小値～最大値をレートで補間（ボールスケール考慮）
	private float	GetRatePrm(float min, float max, float rate)
	{
		min = _MatchMng._IsBallScale ? min * _MatchMng._BallScale : min;
		max = _MatchMng._IsBallScale ? max * _MatchMng._BallScale : max;

		return (max - min) * rate + min;
	}

	// ----------------------------------
	//	初期化
	// ----------------------------------
	private void Awake()
	{
		// _MatchMng must already be assigned, because Awake reads its EffectMng and its
		// _IsBallEffect flag. Each effect group is built and then stopped, so nothing shows until
		// a shot starts.
		_SphereCollider = (SphereCollider)gameObject.GetComponent(typeof(SphereCollider));
		_SphereCollider.enabled = false;
		
		_EffectMng = _MatchMng.EffectMng;
		InitEffect();
		StopEffect();
		
		InitTrail();
		StopTrail();
		
		InitAura();
		StopAura();
	}
	
    private void Start()
	{
		_CourtMng = (CourtManager)_MatchMng.Court.GetComponent(typeof(CourtManager));
		
		// The Read calls must stay in this order (four serves, four returns, then smash, then
		// drop), because the loader reads entries one after another.
		_BallParamLoader.Load("Parameter/BallParam");
		for (int i = 0; i < (int)ServePrmID.MAX; i++) _BallParamLoader.Read(ref _ServePrm[i]);
		for (int i = 0; i < (int)ReceivePrmID.MAX; i++) _BallParamLoader.Read(ref _ReceivePrm[i]);
		_BallParamLoader.Read(ref _SmashPrm);
		_BallParamLoader.Read(ref _DropPrm);
		
		// The shadow starts here and is only stopped by Hide, since StopEffect() skips it.
		PlayEffect(EffectManager.BallID.Shadow);

		// スケール変更
		if (_MatchMng._IsBallScale) {
			Vector3 newScale = transform.localScale;
			newScale.x *= _MatchMng._BallScale;
			newScale.y *= _MatchMng._BallScale;
			newScale.z *= _MatchMng._BallScale;
			transform.localScale = newScale;
		}
	}

	// ----------------------------------
	//	更新
	// ----------------------------------
	float	delta;

	private void Update()
	{
		// The step is capped at 1/30 s so a slow frame cannot push the ball through the ground or
		// the net. At 20 fps, for example, 0.05 s becomes about 0.033 s.
		delta = Time.deltaTime;
		delta = (delta < (1f/30f)) ? delta : (1f/30f);
		
		// The shadow follows the ball's x and z just above the ground, and the impact effects
		// refresh their positions; this runs even while motion is stopped.
		for (int i = 0; i < (int)EffectManager.BallID.Max; i++) {
			switch (i) {
			case (int)EffectManager.BallID.Shadow:
				_EffPlyMng[i].UpdatePos(new Vector3(position.x, 0.05f, position.z));
				break;
				
			case (int)EffectManager.BallID.Impact_Normal:
			case (int)EffectManager.BallID.Impact_Good:
			case (int)EffectManager.BallID.Impact_VeryGood:
			case (int)EffectManager.BallID.Impact_Special:
				_EffPlyMng[i].UpdatePos();
				break;
			}
		}

		switch (state) {
		case State.CATCH:
		case State.TOSS:
			_SphereCollider.enabled = false;
			break;

		case State.SPIN_SERVE:
		case State.SLICE_SERVE:
		case State.TOPSLICE_SERVE:
		case State.FLAT_SERVE:
		case State.TOPSPIN:
		case State.SLICE:
		case State.LOB:
		case State.DROP:
		case State.SMASH:
			_SphereCollider.enabled = true;
			break;
		}
		
		// During a motion stop, movement, the transform sync and the aura and trail updates are
		// all skipped for the frame.
		if (_MatchMng.IsMotionStop)
			return;

		switch (state) {
		case State.CATCH:			UpdateCatch();			break;
		case State.TOSS:			UpdateToss();			break;
		case State.SPIN_SERVE:		UpdateSpinServe();		break;
		case State.SLICE_SERVE:		UpdateSliceServe();		break;
		case State.TOPSLICE_SERVE:	UpdateTopSliceServe();	break;
		case State.FLAT_SERVE:		UpdateFlatServe();		break;
		case State.TOPSPIN:			UpdateTopSpin();		break;
		case State.SLICE:			UpdateSlice();			break;
		case State.LOB:				UpdateLob();			break;
		case State.DROP:			UpdateDrop();			break;
		case State.SMASH:			UpdateSmash();			break;
		}
		transform.position = position;
		
		// Both effects scale with TouchRate above 1; for example, a TouchRate of 1.4 gives rate
		// 0.4, which is the middle aura tier.
		UpdateAura(_TouchRate - 1.0f);
		UpdateTrail(_TouchRate - 1.0f);

		// Effects are cleared once the match is stopped and the bounce log is full.
		if (_MatchMng.IsMatchStop() && GetBoundCount() >= 5) {
			StopEffect();
			StopTrail();
			StopAura();
		}
	}

	// ==================================
	//	動作
	// ==================================
	void	Move()
	{
		Vector3		curveVec = Vector3.zero;

		Vector3		pos = position;
		curveVec = MoveProc(ref pos);
		MoveHit		hit = CheckGroundHit(ref pos);
		if (hit == MoveHit.None) {
			hit = CheckNetHit(pos, position);
			if (hit == MoveHit.None) {
				hit = CheckWallHit(pos);
			}
		}
		
		switch (hit) {
		case MoveHit.Net:
		case MoveHit.Wall:
			curveVec = MoveProc();
			break;
			
		default:
			SetPosition(pos);
			break;
		}

		movePrmUD.height = position.y;
		// The sideways offset grows by the unsigned length of the curve step, so this height never
		// decreases.
		movePrmLR.height += curveVec.magnitude * delta;
	}
	
	Vector3		MoveProc()
	{
		Vector3		dummy = new Vector3();
		
		return MoveProc(ref dummy, false);
	}
	
	Vector3		MoveProc(ref Vector3 dst)
	{
		return MoveProc(ref dst, true);
	}
	
	/// <summary>
	/// One frame's displacement is (direction times horizontal speed, plus vertical velocity, plus
	/// the curve push) times delta. is_dst chooses between writing into dst and moving position
	/// directly. The curve push is dropped after a net or wall contact.
	/// </summary>
	Vector3		MoveProc(ref Vector3 dst, bool is_dst)
	{
		Vector3	moveVec = moveVector * CalcMoveVelocity(moveVelocity);
		Vector3	upVec = new Vector3(0.0f, movePrmUD.velocity, 0.0f);
		Vector3	curveVec = new Vector3(0.0f, 0.0f, 0.0f);

		if (_IsHit == false) {
			CalcCurveVector(ref curveVec, moveCurveAngle);
		}

		moveVec = moveVec + upVec + curveVec;
		moveVec = moveVec * delta;

		if (is_dst) {
			Vector3	pos = dst;
			MovePosition(ref pos, ref moveVec);
			dst = pos;
		} else {
			MovePosition(ref moveVec);
		}
		
		return curveVec;
	}
	
	float		CalcMoveVelocity( float velocity )
	{
		// A floor of 0.01 keeps the ball creeping forward after wall contact has cut its speed to
		// 1%, and during the toss when the speed is 0.
		return velocity < 0.01f ? 0.01f : velocity;
	}
	
	// カーブベクトル算出
	void		CalcCurveVector(ref Vector3 dst, float src_ang)
	{
		dst.Set(0.0f, 0.0f, 0.0f);
		
		if (src_ang == 0.0f || src_ang == 180.0f)
			return;

		Vector3	axis = new Vector3(0.0f, 1.0f, 0.0f);

		dst = Vector3.Cross(moveVector, axis);
		dst.Normalize();
		dst = dst * movePrmLR.velocity;
	}

	void	MovePosition(ref Vector3 vec)
	{
		MovePosition(ref position, ref vec);
	}

	void	MovePosition(ref Vector3 pos, ref Vector3 vec)
	{
		pos = pos + vec;
	}
	
	// 方向ベクトルに対してバウンドベクトルを算出
	void	CalcBoundVector(ref Vector3 dst, Vector3 src_vec, float src_ang)
	{
		if (src_ang == 0.0f || src_ang == 180.0f) {
			dst.Set(src_vec.x, src_vec.y, src_vec.z);
			return;
		}

		Vector3		vTrans = new Vector3(0.0f, 0.0f, 0.0f);
		Quaternion	rot = Quaternion.Euler(0.0f, src_ang, 0.0f);
		Vector3		vScale = new Vector3(1.0f, 1.0f, 1.0f);
		Matrix4x4	mtx = Matrix4x4.TRS(vTrans, rot, vScale);
		
		dst = mtx.MultiplyPoint(src_vec);
		dst.Normalize();
	}

	MoveHit		CheckGroundHit(ref Vector3 pos)
	{
		// The ball is lifted to 0.12, just above the 0.11 contact height, and the bounce flips the
		// vertical velocity; this avoids detecting the same contact again on the next frame.
		if (pos.y <= ballRadius) {
			pos.y = 0.12f;

			switch (state) {
			case State.SPIN_SERVE:
				moveVelocity = moveVelocity * _ServePrm[(int)ServePrmID.SPIN_SERVE].bound_sp * _CourtMng.ballBoundSp;
				movePrmUD.velocity = -movePrmUD.velocity * _ServePrm[(int)ServePrmID.SPIN_SERVE].bound_up * _CourtMng.ballBoundUp;
				movePrmUD.accelerate = gravity;
				// Spin serves turn the direction by the negative bound angle and top-slice serves
				// by the positive one, each only on the first bounce of the flight.
				if (boundInfo.count <= 0) {
					CalcBoundVector(ref moveVector, moveVector, -_ServePrm[(int)ServePrmID.SPIN_SERVE].bound_angle);
				}
				break;
				
			case State.SLICE_SERVE:
				moveVelocity = moveVelocity * _ServePrm[(int)ServePrmID.SLICE_SERVE].bound_sp * _CourtMng.ballBoundSp;
				movePrmUD.velocity = -movePrmUD.velocity * _ServePrm[(int)ServePrmID.SLICE_SERVE].bound_up * _CourtMng.ballBoundUp;
				movePrmUD.accelerate = gravity;
				// Slice shots also scale the sideways curve speed by the bounce speed factor.
				movePrmLR.velocity = movePrmLR.velocity * _ServePrm[(int)ServePrmID.SLICE_SERVE].bound_sp;
				break;
				
			case State.TOPSLICE_SERVE:
				moveVelocity = moveVelocity * _ServePrm[(int)ServePrmID.TOPSLICE_SERVE].bound_sp * _CourtMng.ballBoundSp;
				movePrmUD.velocity = -movePrmUD.velocity * _ServePrm[(int)ServePrmID.TOPSLICE_SERVE].bound_up * _CourtMng.ballBoundUp;
				movePrmUD.accelerate = gravity;
				if (boundInfo.count <= 0) {
					CalcBoundVector(ref moveVector, moveVector, _ServePrm[(int)ServePrmID.TOPSLICE_SERVE].bound_angle);
				}
				break;
				
			case State.FLAT_SERVE:
				moveVelocity = moveVelocity * _ServePrm[(int)ServePrmID.FLAT_SERVE].bound_sp * _CourtMng.ballBoundSp;
				movePrmUD.velocity = -movePrmUD.velocity * _ServePrm[(int)ServePrmID.FLAT_SERVE].bound_up * _CourtMng.ballBoundUp;
				movePrmUD.accelerate = gravity;
				break;

			case State.TOPSPIN:
				moveVelocity = moveVelocity * _ReceivePrm[(int)ReceivePrmID.TOPSPIN].bound_sp * _CourtMng.ballBoundSp;
				movePrmUD.velocity = -movePrmUD.velocity * _ReceivePrm[(int)ReceivePrmID.TOPSPIN].bound_up * _CourtMng.ballBoundUp;
				movePrmUD.accelerate = gravity;
				break;
				
			case State.SLICE:
				moveVelocity = moveVelocity * _ReceivePrm[(int)ReceivePrmID.SLICE].bound_sp * _CourtMng.ballBoundSp;
				movePrmUD.velocity = -movePrmUD.velocity * _ReceivePrm[(int)ReceivePrmID.SLICE].bound_up * _CourtMng.ballBoundUp;
				movePrmUD.accelerate = gravity;
				movePrmLR.velocity = movePrmLR.velocity * _ReceivePrm[(int)ReceivePrmID.SLICE].bound_sp;
				break;
				
			case State.LOB:
				moveVelocity = moveVelocity * _ReceivePrm[(int)ReceivePrmID.LOB].bound_sp * _CourtMng.ballBoundSp;
				movePrmUD.velocity = -movePrmUD.velocity * _ReceivePrm[(int)ReceivePrmID.LOB].bound_up * _CourtMng.ballBoundUp;
				movePrmUD.accelerate = gravity;
				break;
				
			case State.DROP:
				moveVelocity = moveVelocity * _ReceivePrm[(int)ReceivePrmID.DROP].bound_sp * _CourtMng.ballBoundSp;
				movePrmUD.velocity = -movePrmUD.velocity * _ReceivePrm[(int)ReceivePrmID.DROP].bound_up * _CourtMng.ballBoundUp;
				movePrmUD.accelerate = gravity;
				break;

			// States without shot parameters, such as the toss, bounce at half their vertical
			// speed with no court factors.
			default:
				movePrmUD.velocity = -movePrmUD.velocity * 0.5f;
				movePrmUD.accelerate = gravity;
				break;
			}
			// Caps the rebound at 5 upward; the bounce sound plays only for a rebound faster than
			// 0.5, so small settling bounces make no sound.
			movePrmUD.velocity = (movePrmUD.velocity > 5.0f) ? 5.0f : movePrmUD.velocity;

			if (movePrmUD.velocity > 0.5f) {
				SoundManager.Instance.PlaySE(SNDID.SE.BOUND, 1f, false);
			}
			if (state == State.SMASH) {
				if(GetBoundCount() <= 0)PlayEffect(EffectManager.BallID.Bound);
			}
			
				boundInfo.Add((CourtManager.Area)GetNowCourt());
			return MoveHit.Ground;
		}
		
		return MoveHit.None;
	}
	/// <summary>
	/// Trigger contacts are ignored when the ball is scaled above 2x, so an enlarged ball does not
	/// react to the net.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if( _MatchMng._IsBallScale && _MatchMng._BallScale > 2.0f ){ 
			return;
		}
		if(other.isTrigger)
			_IsHitNetTrigger = true;
	}
	void OnTriggerExit(Collider other) {
		if( _MatchMng._IsBallScale && _MatchMng._BallScale > 2.0f ){ 
			return;
		}
		if(other.isTrigger)
			_IsHitNetTrigger = false;
	}
	/// <summary>
	/// A trigger flag is cleared once the ball is more than a quarter of courtDepth from z = 0. On
	/// the first frame of contact the direction is reversed, horizontal speed drops to 5%, vertical
	/// speed is forced downward at half its size, and _IsHit is set. _IsHitNet keeps that from
	/// repeating while the overlap lasts, but Net is still returned every frame of the overlap.
	/// </summary>
	MoveHit		CheckNetHit(Vector3 pos, Vector3 old)
	{

		if(_IsHitNetTrigger && Mathf.Abs(pos.z) > (CourtManager.courtDepth / 4f))
		{
			_IsHitNetTrigger = false;
		}
		if (_IsHitNetTrigger) {
				if (_IsHitNet == false) {
					moveVector = -moveVector;
					moveVelocity *= 0.05f;
					movePrmUD.velocity = -Mathf.Abs(movePrmUD.velocity) * 0.5f;
					_IsHit = true;
					PlayEffect(EffectManager.BallID.HitNet);
					SoundManager.Instance.PlaySE(SNDID.SE.NET, 1f, false);
					_IsHitNet = true;
				}
				return MoveHit.Net;
		}else{
			_IsHitNet = false;
		}
		
		return MoveHit.None;
	}

	MoveHit		CheckWallHit(Vector3 pos)
	{
		bool	bHit = false;

		// Each axis is reflected on its own, so a corner contact flips both x and z.
		if (pos.x <= _CourtMng.ballAreaX_Min || _CourtMng.ballAreaX_Max <= pos.x) {
			moveVector.x = -moveVector.x;
			bHit = true;
		}

		if (pos.z <= _CourtMng.ballAreaZ_Min || _CourtMng.ballAreaZ_Max <= pos.z) {
			moveVector.z = -moveVector.z;
			bHit = true;
		}

		if (bHit) {
			// A wall contact cuts the speed to 1% and is logged like a bounce, using the current
			// court area.
			moveVelocity *= 0.01f;
				boundInfo.Add((CourtManager.Area)GetNowCourt());
			_IsHit = true;
		}

		return bHit ? MoveHit.Wall : MoveHit.None;
	}

	/// <summary>
	/// Resets everything for a new point: the bounce log, attributes, contact flags, last receiver
	/// and the rally count shown in the UI, and clears every visual except the shadow.
	/// </summary>
	public void		StartCatch()
	{
		boundInfo.Clear();
		_Attr = Attr.NONE;
		_IsHit = false;
		_IsNoReturn = false;
		lastReceivePlayer = null;
		_IsHitNet = false;
		_IsHitNetTrigger = false;
		
		_RallyCount = 0;
		UIManager.I.SetRally(_RallyCount);
		
		StopEffect();
		StopTrail();
		StopAura();
		StopMarkEffect();
		
		SetState(State.CATCH);
	}
	void	UpdateCatch()
	{
	}

	/// <summary>
	/// The toss is purely vertical; with moveVector at zero, the speed floor in MoveProc adds no
	/// horizontal travel.
	/// </summary>
	public void		StartToss()
	{
		moveVector = Vector3.zero;
		moveVelocity = 0.0f;
		moveCurveAngle = 0.0f;

		movePrmUD.velocity = tossUpPower;
		movePrmUD.accelerate = gravity;
		
		SetState(State.TOSS);
	}

	void		UpdateToss()
	{
		Move();
		// The gravity step comes after Move, so each frame moves with the velocity from the
		// previous step.
		movePrmUD.velocity -= movePrmUD.accelerate * delta;
	}

	// ======================================
	//	サーブ処理
	// ======================================
	// スピンサーブ開始
	public void		StartSpinServe(Vector3 target, float rate, bool is_best)
	{
		// The serve speed is the parameter speed times rate; for example, 30 at rate 0.8 gives 24.
		// The flight is measured from the current position, so the ball must already be at the hit
		// point.
		ServeParam	prm = _ServePrm[(int)ServePrmID.SPIN_SERVE];
		
		InitServeParam(target, prm.speed * rate, prm.ofs_height, 0.0f);
		
		_IsBestServe = is_best;
		// A best serve sets VERY_GOOD; otherwise the attributes are left as they were, which is
		// NONE after StartCatch.
		if (_IsBestServe) _Attr = Attr.VERY_GOOD;

		SetState(State.SPIN_SERVE);
	}

	// スピンサーブ
	void		UpdateSpinServe()
	{
		ExecParam();
	}

	// スライスサーブ開始
	public void		StartSliceServe(Vector3 target, float rate, bool is_best)
	{
		ServeParam	prm = _ServePrm[(int)ServePrmID.SLICE_SERVE];

		// Of the four serves, only the slice serve passes a curve angle.
		InitServeParam(target, prm.speed * rate, prm.ofs_height, prm.curve_angle);
		
		_IsBestServe = is_best;
		if (_IsBestServe) _Attr = Attr.VERY_GOOD;
		
		SetState(State.SLICE_SERVE);
	}

	// スライスサーブ
	void		UpdateSliceServe()
	{
		ExecParam();
	}

	// トップスライスサーブ開始
	public void		StartTopSliceServe(Vector3 target, float rate, bool is_best)
	{
		ServeParam	prm = _ServePrm[(int)ServePrmID.TOPSLICE_SERVE];
		
		InitServeParam(target, prm.speed * rate, prm.ofs_height, 0.0f);
		
		_IsBestServe = is_best;
		if (_IsBestServe) _Attr = Attr.VERY_GOOD;
		
		SetState(State.TOPSLICE_SERVE);
	}
	
	// トップスライスサーブ
	void		UpdateTopSliceServe()
	{
		ExecParam();
	}

	// フラットサーブ開始
	public void		StartFlatServe(Vector3 target, float rate, bool is_best)
	{
		ServeParam	prm = _ServePrm[(int)ServePrmID.FLAT_SERVE];
		
		InitServeParam(target, prm.speed * rate, prm.ofs_height, 0.0f);
		

		_IsBestServe = is_best;
		if (_IsBestServe) _Attr = Attr.VERY_GOOD;
		
		SetState(State.FLAT_SERVE);
	}

	// フラットサーブ
	void		UpdateFlatServe()
	{
		ExecParam();
	}
	// ======================================
	//	返球処理
	// ======================================
	// トップスピン開始
	public void		StartTopSpin(Vector3 _target, float _rate, Attr _attr)
	{
		// Runs before SetState, so state still holds the incoming shot; a return struck against a
		// serve that has not bounced sets _IsNoReturn.
		if (IsServe() && boundInfo.count <= 0) {	// まだ１度も返球されていないとき
			_IsNoReturn = true;
		}
		
		float	velocity = _ReceivePrm[(int)ReceivePrmID.TOPSPIN].speed;
		float	height = _ReceivePrm[(int)ReceivePrmID.TOPSPIN].height;

		_Attr = _attr;
		
		// A plunge return multiplies speed and peak height by its plunge factors before rate is
		// applied.
		if ((_Attr & Attr.PLUNGE) != 0) {
			velocity *= _ReceivePrm[(int)ReceivePrmID.TOPSPIN].plunge_receive_pow;
			height *= _ReceivePrm[(int)ReceivePrmID.TOPSPIN].plunge_receive_height;
		}

		velocity *= _rate;
		
		InitReceiveParam(_target, velocity, height, 0.0f);
		
		SetState(State.TOPSPIN);
	}
	
	void		UpdateTopSpin()
	{
		ExecParam();
	}

	// スライス開始
	public void		StartSlice(Vector3 _target, float _rate, float _curve, Attr _attr)
	{
		if (IsServe() && boundInfo.count <= 0) {	// まだ１度も返球されていないとき
			_IsNoReturn = true;
		}
		
		float	velocity = _ReceivePrm[(int)ReceivePrmID.SLICE].speed;
		float	height = _ReceivePrm[(int)ReceivePrmID.SLICE].height;
		
		_Attr = _attr;
		
		if ((_Attr & Attr.PLUNGE) != 0) {
			velocity *= _ReceivePrm[(int)ReceivePrmID.SLICE].plunge_receive_pow;
			// For slices the plunge factor also scales the curve input before it is multiplied by
			// the parameter angle.
			_curve *= _ReceivePrm[(int)ReceivePrmID.SLICE].plunge_receive_spin;
			height *= _ReceivePrm[(int)ReceivePrmID.SLICE].plunge_receive_height;
		}

		velocity *= _rate;
		
		// The input curve is multiplied by the parameter angle and clamped to ±45 degrees, so the
		// tangent in InitReceiveParam keeps the sideways peak within half the flight length.
		_curve *= _ReceivePrm[(int)ReceivePrmID.SLICE].curve_angle;
		
		if (_curve < 0.0f) {
			_curve = (_curve < -45.0f) ? -45.0f : _curve;
		} else {
			_curve = (_curve > 45.0f) ? 45.0f : _curve;
		}
		
		InitReceiveParam(_target, velocity, height, _curve);

		SetState(State.SLICE);
	}

	void		UpdateSlice()
	{
		ExecParam();
	}

	// ロブ開始
	public void		StartLob(Vector3 _target, float _rate, Attr _attr)
	{
		if (IsServe() && boundInfo.count <= 0) {	// まだ１度も返球されていないとき
			_IsNoReturn = true;
		}
		
		float	velocity = _ReceivePrm[(int)ReceivePrmID.LOB].speed;
		float	height = _ReceivePrm[(int)ReceivePrmID.LOB].height;

		_Attr = _attr;

		if ((_Attr & Attr.PLUNGE) != 0) {
			velocity *= _ReceivePrm[(int)ReceivePrmID.LOB].plunge_receive_pow;
			height *= _ReceivePrm[(int)ReceivePrmID.LOB].plunge_receive_height;
		}

		velocity *= _rate;

		InitReceiveParam(_target, velocity, height, 0.0f);
		SetState(State.LOB);
	}
	
	void	UpdateLob()
	{
		ExecParam();
		// バウンドしたらスマッシュフラグ落とす
		if( boundInfo.count > 0 ) _Attr = _Attr &~ Attr.OK_SMASH;
	}

	public void		StartDrop(Vector3 _target, float _rate, Attr _attr)
	{
		if (IsServe() && boundInfo.count <= 0) {
			_IsNoReturn = true;
		}
		
		float	velocity = _ReceivePrm[(int)ReceivePrmID.DROP].speed;
		float	height = _ReceivePrm[(int)ReceivePrmID.DROP].height;
		
		_Attr = _attr;

		if ((_Attr & Attr.PLUNGE) != 0) {
			velocity *= _ReceivePrm[(int)ReceivePrmID.DROP].plunge_receive_pow;
			height *= _ReceivePrm[(int)ReceivePrmID.DROP].plunge_receive_height;
		}

		velocity *= _rate;

		InitReceiveParam(_target, velocity, height, 0.0f);
		
		SetState(State.DROP);
	}

	void		UpdateDrop()
	{
		ExecParam();
	}

	// スマッシュ開始
	public void		StartSmash(Vector3 target, float rate)
	{
		if (IsServe() && boundInfo.count <= 0) {	// まだ１度も返球されていないとき
			_IsNoReturn = true;
		}
		
		// Smash attributes are cleared, so the smash impact and aura come from the SMASH state
		// rather than from flags.
		_Attr = Attr.NONE;
		
		float	velocity = _SmashPrm.speed * rate;
		
		// Uses the serve arc, whose peak sits ofs_height above the hit point.
		InitServeParam(target, velocity, _SmashPrm.ofs_height, 0.0f);
		SetState(State.SMASH);
	}

	void		UpdateSmash()
	{
		ExecParam();
	}

	// ステートセット
	void		SetState(State _state)
	{
		state = _state;
		
		switch (state) {
		case State.CATCH:
			StopTrail();
			break;
			
		case State.TOSS:
			break;
			
		case State.SPIN_SERVE:
		case State.SLICE_SERVE:
		case State.TOPSLICE_SERVE:
		case State.FLAT_SERVE:
			// Serve impacts test GOOD before VERY_GOOD; returns test SPECIAL first, so a special
			// shot shows the special impact whatever other flags it has.
			if (CheckAttr(Attr.GOOD)) {
				PlayEffect(EffectManager.BallID.Impact_Good, position);
			} else if (CheckAttr(Attr.VERY_GOOD)) {
				PlayEffect(EffectManager.BallID.Impact_VeryGood, position);
			} else {
				PlayEffect(EffectManager.BallID.Impact_Normal, position);
			}
			PlayEffect(EffectManager.BallID.TargetMark_Normal, GetMarkTarget());
			PlayTrail(state);
			PlayAura();
			SetParticle(AuraType.Normal);
			SoundManager.Instance.PlaySE(SNDID.SE.SHOT, 1f, false);
			break;

		case State.TOPSPIN:
		case State.SLICE:
		case State.LOB:
		case State.DROP:
		case State.SMASH:
			if (IsSpecial()) {
				PlayEffect(EffectManager.BallID.Impact_Special, position);
			} else if (CheckAttr(Attr.GOOD)) {
				PlayEffect(EffectManager.BallID.Impact_Good, position);
			} else if (CheckAttr(Attr.VERY_GOOD)) {
				PlayEffect(EffectManager.BallID.Impact_VeryGood, position);
			} else {
				PlayEffect(EffectManager.BallID.Impact_Normal, position);
			}
			
			if (IsOkSmash()) {
				PlayEffect(EffectManager.BallID.TargetMark_Smash, GetMarkTarget());
			} else {
				PlayEffect(EffectManager.BallID.TargetMark_Normal, GetMarkTarget());
			}
			
			PlayTrail(state);
			PlayAura();
			
			if (IsSpecial()) {
				SetParticle(AuraType.Special);
			} else if (state == State.SMASH) {
				SetParticle(AuraType.Smash);
			} else {
				SetParticle(AuraType.Normal);
			}
			
			SoundManager.Instance.PlaySE(SNDID.SE.SHOT, 1f, false);
			break;
		}
	}

	public State	GetState()
	{
		return state;
	}

	/// <summary>
	/// With flag set, returns a point past the landing target along the travel direction, at a
	/// state-specific distance. For example, a TOPSPIN target of (0,0,10) heading (0,0,1) gives
	/// (0,0,13.5). A smashable lob instead gives a point 1.5 short of the target.
	/// </summary>
	public Vector3		GetMoveTarget( bool flag )
	{
		if( flag == false ) return moveTarget;
		switch( state )
		{
		case State.FLAT_SERVE:
		case State.TOPSPIN:
			return moveTarget + moveVector * 3.5f;
		case State.SPIN_SERVE:
		case State.SLICE_SERVE:
		case State.TOPSLICE_SERVE:
			return moveTarget + moveVector * 2.5f;
		case State.SLICE:
			return moveTarget + moveVector * 2.0f;
		case State.LOB:
			if( ( _Attr & Attr.OK_SMASH ) != 0 ){
				return moveTarget - moveVector * 1.5f;
			}
			else{
				return moveTarget + moveVector * 1.0f;
			}
		case State.DROP:
			return moveTarget + moveVector * 1.5f;
		}
		return moveTarget;
	}
	
	Vector3		GetMarkTarget()
	{
		Vector3		target = moveTarget;
		return target;
	}

	public void		Ready()
	{
		StartCatch();
	}

	public	void	SetPosition(Vector3 pos)
	{
		position = pos;
	}
	
	public bool		IsServe()
	{
		switch (state) {
		case State.SPIN_SERVE:
		case State.SLICE_SERVE:
		case State.TOPSLICE_SERVE:
		case State.FLAT_SERVE:
			return true;
		}
		
		return false;
	}
	
	bool			IsCurve()
	{
		return (moveCurveAngle != 0.0f);
	}
	
	/// <summary>
	/// Returns 0 or 1 for the half of the court by the sign of z, or -1 outside the court. The
	/// depth is courtDepth and the width comes from courtOutWidthS. The value is cast to
	/// CourtManager.Area.
	/// </summary>
	private int		GetNowCourt()
	{
		float		cw = CourtManager.courtOutWidthS;
		float		cd = CourtManager.courtDepth;
		
		if (Mathf.Abs(position.x) > cw/2) return -1;
		if (Mathf.Abs(position.z) > cd/2) return -1;

		return (position.z <= 0.0f) ? 1 : 0;
	}

	/// <summary>
	/// The time is halved, and the start speed is chosen so the planned offset fits that half under
	/// the signed gravity. For example, time 2 and height 1 with is_reverse false give (1 + 4.9) /
	/// 1 = 5.9.
	/// </summary>
	float			CalcUpPower(float time, float height, bool is_reverse)
	{
		float		grav = is_reverse ? gravity : -gravity;

		time = time * 0.5f;
		
		return ((height - 0.5f * grav * time * time) / time);
	}

	/// <summary>
	/// The deceleration that brings up_power to zero at half of time; for example, time 2 and power
	/// 5.9 give 5.9.
	/// </summary>
	float			CalcUpGravity(float time, float up_power)
	{
		time = time * 0.5f;
		
		return (up_power / time);
	}
	
	/// <summary>
	/// Descent acceleration worked out from the time left, the current height and the velocity, as
	/// 2*(height - velocity*time)/time²; for example, time 1, height 2 and velocity -1 give 6.
	/// </summary>
	float			CalcDownGravity( float time, float height, float velocity )
	{
		return ( 2.0f * ( height - velocity * time ) / ( time * time ) );
	}
	
	/// <summary>
	/// While rising, it returns the time to the apex plus the fall time over the rise from the
	/// current point; for example, velocity 4.9 and acceleration 9.8 give 0.5 + 0.5 = 1.0 s. While
	/// falling, it solves for the ground-contact speed and returns the elapsed time without its
	/// sign.
	/// </summary>
	public float	CalcGroundHitTime()
	{
		float			time = 0.0f;

		if (movePrmUD.velocity > 0.0f) {
			// 上昇時
			time = movePrmUD.velocity / movePrmUD.accelerate;
			
			float	height = movePrmUD.velocity * time + 0.5f * (-movePrmUD.accelerate) * time * time;
			
			time += Mathf.Sqrt(2.0f * height / movePrmUD.accelerate);
		} else {
			// 下降時
			float	upPower = -Mathf.Sqrt(2.0f * movePrmUD.accelerate * movePrmUD.height + movePrmUD.velocity * movePrmUD.velocity);
			
			time = (upPower - movePrmUD.velocity) / movePrmUD.accelerate;
		}
		
		
			time = (time < 0.0f) ? -time : time;
		
		return time;
	}

	///	今の状態から指定時間後の予想位置を求める
	public	void	CalcPosition(ref Vector3 dst, float time)
	{
		dst = position + moveVector * CalcMoveVelocity(moveVelocity) * time;
	}

	/// <summary>
	/// Both init routines pass moveTime*0.5 into helpers that halve it again, so a serve or smash
	/// arc stops rising after a quarter of the flight. For example, with moveTime 1 and ofs_height
	/// 0.5, the velocity is about 3.225 and the acceleration about 12.9. The peak is set relative
	/// to the current height.
	/// </summary>
	void	InitServeParam(Vector3 target, float velocity, float ofs_height, float angle)
	{
		moveTarget = target;
		moveVector = moveTarget - position;
		moveVector.y = 0.0f;
		moveLength = moveVector.magnitude;
		moveVelocity = velocity;
		moveTime = moveLength / moveVelocity;
		moveCurveAngle = angle;

		moveVector.Normalize();

		movePrmUD.height = position.y;
		movePrmUD.heightMax = position.y + ofs_height;
		movePrmUD.velocity = CalcUpPower(moveTime * 0.5f, movePrmUD.heightMax - movePrmUD.height, false);
		movePrmUD.accelerate = CalcUpGravity(moveTime * 0.5f, movePrmUD.velocity);
		
		if (IsCurve()) {
			movePrmLR.height = 0.0f;
			// The sideways peak is tan(angle) times half the flight length; for example, 45
			// degrees over 20 m gives 10 m. A negative angle flips the sign of gravity used to
			// solve the start speed.
			movePrmLR.heightMax = Mathf.Tan(moveCurveAngle * Mathf.Deg2Rad) * (moveLength * 0.5f);
			movePrmLR.velocity = CalcUpPower(moveTime, movePrmLR.heightMax, (moveCurveAngle < 0.0f));
			movePrmLR.accelerate = CalcUpGravity(moveTime, movePrmLR.velocity);
		} else {
			movePrmLR.height = 0.0f;
			movePrmLR.heightMax = 0.0f;
			movePrmLR.velocity = 0.0f;
			movePrmLR.accelerate = 0.0f;
		}
		
		// Each new flight clears the bounce log and the contact flag and counts as one more rally
		// stroke.
		boundInfo.Clear();
		_IsHit = false;
		_RallyCount++;
		UIManager.I.SetRally(_RallyCount);
		
		// Treats moveVelocity as metres per second and converts it to km/h (x3600/1000). Example:
		// 30 m/s gives 108 km/h. _SpeedMax is never reset.
		_Speed = moveVelocity * 60.0f * 60.0f;
		_Speed /= 1000;
		if (_Speed > _SpeedMax) {
			_SpeedMax = _Speed;
		}
	}
	/// <summary>
	/// Same plan as InitServeParam, except that the peak is an absolute height (parameter height
	/// times _TouchRate) and the rise stops at half of moveTime. For example, moveTime 2, height 2,
	/// TouchRate 1 and a start at y 1 give velocity 5.9 and acceleration 5.9.
	/// </summary>
	void	InitReceiveParam(Vector3 target, float velocity, float height, float angle)
	{
		moveTarget = target;
		moveVector = moveTarget - position;
		moveVector.y = 0.0f;
		moveLength = moveVector.magnitude;
		moveVelocity = velocity;
		moveTime = moveLength / moveVelocity;
		moveCurveAngle = angle;
		
		moveVector.Normalize();
		
		movePrmUD.height = position.y;
		movePrmUD.heightMax = height * _TouchRate;
		movePrmUD.velocity = CalcUpPower(moveTime, movePrmUD.heightMax - movePrmUD.height, false);
		movePrmUD.accelerate = CalcUpGravity(moveTime, movePrmUD.velocity);
		
		if (IsCurve()) {
			movePrmLR.height = 0.0f;
			movePrmLR.heightMax = Mathf.Tan(moveCurveAngle * Mathf.Deg2Rad) * (moveLength * 0.5f);
			movePrmLR.velocity = CalcUpPower(moveTime, movePrmLR.heightMax, (moveCurveAngle < 0.0f));
			movePrmLR.accelerate = CalcUpGravity(moveTime, movePrmLR.velocity);
		} else {
			movePrmLR.height = 0.0f;
			movePrmLR.heightMax = 0.0f;
			movePrmLR.velocity = 0.0f;
			movePrmLR.accelerate = 0.0f;
		}
		
		boundInfo.Clear();
		_IsHit = false;
		_RallyCount++;
		UIManager.I.SetRally(_RallyCount);

		_Speed = moveVelocity * 60.0f * 60.0f;
		_Speed /= 1000;
		if (_Speed > _SpeedMax) {
			_SpeedMax = _Speed;
		}
	}

	/// <summary>
	/// Debug readout of the current and top speeds and of the first four effect positions, drawn
	/// only when _IsDispOnGUI is set.
	/// </summary>
	void	OnGUI()
	{
		if(_IsDispOnGUI == false) return;
		
		GUI.Label(new Rect(  100, 70, 150, 80 ), _Speed + " km/h" );
		GUI.Label(new Rect(  100, 80, 150, 90 ), _SpeedMax + " km/h" );
		GUI.Label(new Rect(  100, 90, 150, 100 ), "Pos : " + _EffPlyMng[0]._Position );
		GUI.Label(new Rect(  100, 100, 150, 110 ), "Pos : " + _EffPlyMng[1]._Position );
		GUI.Label(new Rect(  100, 110, 150, 120 ), "Pos : " + _EffPlyMng[2]._Position );
		GUI.Label(new Rect(  100, 120, 150, 130 ), "Pos : " + _EffPlyMng[3]._Position );
	}

	/// <summary>
	/// Moves, counts down the flight time, then applies the vertical acceleration. At the apex of
	/// the first arc, before any bounce or contact, the descent is retimed from the remaining
	/// moveTime; the sideways axis is retimed the same way when its velocity crosses zero.
	/// </summary>
	void ExecParam()
	{
		Move();
		moveTime -= delta;

		float	oldVelocity = movePrmUD.velocity;

		movePrmUD.velocity -= movePrmUD.accelerate * delta;

		if (_IsHit == false && GetBoundCount() <= 0 && oldVelocity > 0.0f && movePrmUD.velocity <= 0.0f) {
			movePrmUD.accelerate = CalcDownGravity(moveTime, movePrmUD.height, movePrmUD.velocity);
		}
		
		if (IsCurve()) {
			float	oldVelocityLR = movePrmLR.velocity;
			movePrmLR.velocity -= movePrmLR.accelerate * delta;

			if (_IsHit == false && oldVelocityLR > 0.0f && movePrmLR.velocity <= 0.0f) {
				movePrmLR.accelerate = CalcDownGravity(moveTime, movePrmLR.height, movePrmLR.velocity);
			}
		}
	}
	
	/// <summary>
	/// Showing the ball restarts its shadow; Hide stops it, which StopEffect() alone does not do.
	/// </summary>
	public void	Show()
	{
		gameObject.SetActive(true);
		
		PlayEffect(EffectManager.BallID.Shadow);
	}
	
	public void	Hide()
	{
		gameObject.SetActive(false);
		
		StopEffect(EffectManager.BallID.Shadow);
	}
}
