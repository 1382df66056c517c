/*
 * Runs one player in a serve-and-return ball match: it moves the character, plays its animation
 * clips and starts the shots that send the ball through BallManager. Each frame Update clamps the
 * frame time and builds a bit mask of intents (_ControlFlag), from InputCtrl touches for a human
 * or from AiManager for the CPU. It then runs UpdateMove, UpdatePlay, UpdatePlunge and
 * UpdateObject in that order. UpdatePlay turns those flags and the ball state into serve, receive,
 * smash or special calls, which get targets and power from PlayerParam. Positions and rotations
 * are staged in fields and written to the transform only in UpdateObject; the previous frame's
 * flags are carried into the next. Awake must run before Start, and Ready places the player before
 * each point.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour {
    /// <summary>
    /// Recorded in runType by PlayAnim; the only place it matters is SERVE_MOVE, which restarts its
    /// clip only when the animation type or this value differs from the current one.
    /// </summary>
    private enum RunType {
        NONE = 0,
        F,
        B,
        L,
        R,
    };

    /// <summary>
    /// Logical motion state that gates behaviour beyond picking a clip: IsSwing, IsPlunge and
    /// IsMoveOk read it, and PlayAnim refuses most changes while it is SWING, WIN or LOSE.
    /// </summary>
    private enum AnimType {
        NONE, // ばつじるしくん
        SERVE_IDLE, // サーブ構え
        SERVE_MOVE, // サーブ移動
        SERVE_TOSS, // トスを上げる
        SERVE_SHOT, // サーブを打つ
        STAND_IDLE, // 通常構え
        STAND_MOVE, // 通常移動
        SWING, // 振る
        SMASH_CHARGE, // スマッシュ溜め
        SMASH_SHOT, // スマッシュ
        PLUNGE_F, // 特殊移動

        WIN, // 勝ち
        LOSE, // 負け
    };

    /// <summary>
    /// One frame's intent as bits: movement in the low nibble, shot kinds, slice side and aim, then
    /// plunge direction, charge, special, smash and auto slice. Several named masks and aliases
    /// below reuse these same bits.
    /// </summary>
    public enum CtrlFlg {
        NONE        = 0,
        MOVE_F      = 0x00000001,
        MOVE_B      = 0x00000002,
        MOVE_L      = 0x00000004,
        MOVE_R      = 0x00000008,
        TOPSPIN     = 0x00000010,
        SLICE       = 0x00000020,
        LOB         = 0x00000040,
        DROP        = 0x00000080,
        SLICE_L     = 0x00000100,
        SLICE_R     = 0x00000200,
        TARGET_L    = 0x00000400,
        TARGET_R    = 0x00000800,
        PLUNGE_F    = 0x00100000,
        PLUNGE_L    = 0x00200000,
        PLUNGE_R    = 0x00400000,
        /// <summary>
        /// Equals PLUNGE_F | PLUNGE_L | PLUNGE_R, so IsControlFlag(PLUNGE) is true for a plunge in
        /// any direction.
        /// </summary>
        PLUNGE      = 0x00700000,
        CHARGE      = 0x00800000,
        SPECIAL     = 0x01000000,
        SMASH       = 0x02000000,
        AUTO_SLICE  = 0x04000000,

        MOVE    = MOVE_F | MOVE_B | MOVE_L | MOVE_R,
        /// <summary>
        /// Any shot bit; IsControlFlag(SWING) is true if at least one stroke was chosen, and
        /// UpdateControl adds CHARGE whenever it is.
        /// </summary>
        SWING   = TOPSPIN | LOB | DROP | SLICE | SLICE_L | SLICE_R,
        // サーブ方向用
        FLAT_S  = TOPSPIN,
        /// <summary>
        /// SLICE_S covers all three slice bits, so IsControlFlag(SLICE_S) accepts any slice input
        /// as a slice serve. SPIN_S and TOPSLICE_S equal LOB and DROP, which is why StartServe's
        /// LOB case starts the spin serve and its DROP case the top-slice serve.
        /// </summary>
        SLICE_S = SLICE | SLICE_L | SLICE_R,
        SPIN_S  = LOB,
        TOPSLICE_S  = DROP,
        /// <summary>
        /// These aliases have the same values as TARGET_L, TARGET_R and CHARGE, so flags built with
        /// these names set exactly the bits UpdatePlay and GetTargetPos read.
        /// </summary>
        COURSE_LEFT = TARGET_L, COURSE_RIGHT = TARGET_R, BALL = CHARGE,    // AI用: 狙いと返球（CHARGE）
    };

    // Touch結果
    private enum TouchResult {
        /// <summary>
        /// Grade of a return's timing: None, Good or VeryGood, from GetTouchResult for a human or a
        /// random roll for the CPU.
        /// </summary>
        None = 0,
        Good,
        VeryGood,
    };

    /// <summary>
    /// Seconds the CPU server waits in CATCH before tossing. startWait starts at 0, so the first
    /// toss fires on the first CATCH frame; after each toss it is reset to this value, so later
    /// serves wait 2 s.
    /// </summary>
    public const float startWaitMax = 2f;

    private Plunge _Plunge = null;
    /// <summary>
    /// Builds the Plunge on first use and reuses it. The constructor reads plunge_dist and
    /// plunge_time from _Param, so this must not run before Start has set _Param, and later
    /// parameter changes are not picked up.
    /// </summary>
    private Plunge GetPlunge()
    {
        if( _Plunge == null )
        {
            _Plunge = new Plunge( _Param.plunge_dist, _Param.plunge_time );
        }
        return _Plunge;
    }

    /// <summary>
    /// True when any bit of flg is set in src, the same test IsControlFlag applies to _ControlFlag.
    /// </summary>
    private bool CheckCtrlFlg( CtrlFlg src, CtrlFlg flg ) {
        return ( src & flg ) == 0 ? false : true; }

    /// <summary>
    /// Chooses between UpdateControlAI and touch-driven UpdateControl, and also turns off combo and
    /// special-area UI updates for this player.
    /// </summary>
    public bool _IsCPU;
    /// <summary>
    /// Holds the Animation component fetched in Awake; every clip name used below must exist on it.
    /// </summary>
    public GameObject _Model;
    /// <summary>
    /// While this player serves in CATCH, the ball is moved to this node's position every frame.
    /// </summary>
    public GameObject _BallNode;
    public AiManager _AiMng;

    private MatchManager _MatchMng;
    private EffectManager _EffectMng;
    private SoundManager _SoundMng;
    private Animation _Animation;
    private GameObject _Ball;
    private BallManager _BallMng;

    /// <summary>
    /// Last nonzero move direction, kept while the speed decays so the player slides on after input
    /// stops; zeroed once speed reaches 0.
    /// </summary>
    private Vector3 moveDirection = Vector3.zero;
    /// <summary>
    /// Set by Ready. Its x sign picks which half of the court bounds movement before the serve, and
    /// it is passed to GetDivisionPosition to find the wait spot.
    /// </summary>
    private Vector3 defaultPosition = Vector3.zero;
    private Vector3 targetPosition = Vector3.zero;
    /// <summary>
    /// Staged world position; collision tests, targets and local-frame math all use this, and it
    /// reaches the transform only in UpdateObject.
    /// </summary>
    private Vector3 _Position = Vector3.zero;
    /// <summary>
    /// Facing given by Ready. It defines the player's local frame for InverseTransformPoint,
    /// InverseTransformDirection, plunges and specials, regardless of the current turn.
    /// </summary>
    private Vector3 _DefaultRotation = Vector3.zero;
    /// <summary>
    /// UpdateObject turns _Rotation toward _TargetRotation at a capped rate; both are reset
    /// together when a snap is wanted.
    /// </summary>
    private Vector3 _TargetRotation = Vector3.zero;
    private Vector3 _Rotation = Vector3.zero;
    /// <summary>
    /// Serve aim points from Ready: index 0 for TARGET_L, 2 for TARGET_R, 1 when neither is set.
    /// </summary>
    private Vector3[] serveTarget = new Vector3[3];
    /// <summary>
    /// Rebuilt every frame by the control update, which first copies the old value as last_flag so
    /// choices can be carried across frames.
    /// </summary>
    private CtrlFlg _ControlFlag;

    /// <summary>
    /// Name of the clip last started by playAnim; empty until the first one, and Update skips speed
    /// changes while it is empty.
    /// </summary>
    private string _NowAnimation = string.Empty;
	/// <summary>
	/// Speed to restore on the current clip when a motion stop ends.
	/// </summary>
	private float _NowAnimSpeed = 1f;

    /// <summary>
    /// CPU-only slowdown factor chosen in ActionReceive and applied to move speed; Ready puts it
    /// back to 1.
    /// </summary>
    private float _DefMoveRate = 1f;

    private float moveSpeed;

    /// <summary>
    /// Selects the PlayerParam entry in Start and the voice set for every PlayCharaVoice call.
    /// </summary>
    public int _CharaID = -1;
    /// <summary>
    /// Compared with the last hitter's teamID to decide who must return; values 0 and 1 also select
    /// the 1P or 2P gauge UI.
    /// </summary>
    public int teamID = -1;
    private bool isServer;
    /// <summary>
    /// False only while this player still has to serve; Ready sets it to !isServer and StartServe
    /// sets it true, which unlocks free movement and normal idle animations.
    /// </summary>
    private bool isEndServe;
    /// <summary>
    /// Set by ActionSmash and consumed by UpdatePlay, which calls StartSmash once on a later
    /// swinging frame and clears it.
    /// </summary>
    private bool isSmash;

    /// <summary>
    /// Seconds since the current shot input began, or -1 when no timing is running.
    /// </summary>
    private float _TouchTime = -1f;
    /// <summary>
    /// Grows with each well-timed hit and multiplies move speed, animation speed and ball power;
    /// ResetTouchInfo and PlayIdleMotion put it back to 1.
    /// </summary>
    private float _TouchRate = 1f;

    private int courtSide;

    /// <summary>
    /// True from ActionSpecial until the special return is struck; while set, the control update
    /// keeps the previous flags unchanged.
    /// </summary>
    private bool _IsSpShot;
    /// <summary>
    /// Set by ActionSpecial and exposed read-only through IsUseSpShot.
    /// </summary>
    private bool _IsUseSpShot;
    /// <summary>
    /// Set by StartReceive when a special shot answers a smash or a special; read through the
    /// public properties.
    /// </summary>
    private bool _IsReturnSmash;
    private bool _IsReturnSpShot;

    // スペシャルショットゲージ
    private float _SpecialShotGauge;
    /// <summary>
    /// Whole special shots available; AddSpecialShotGauge adds one per 100 gauge points, up to
    /// PLYENV.GetStock(), and each special spends one.
    /// </summary>
    private int _SpecialShotStock;
    /// <summary>
    /// When true, SubSpecialShotStock returns without spending a stock.
    /// </summary>
    public bool _IsNoLessSpShotStock;

    /// <summary>
    /// Set through SetWait. While _WaitTime is positive and the player is not swinging, the control
    /// update only counts it down; type 0 also shows the wait icon.
    /// </summary>
    private int _WaitType;
    private float _WaitTime;

    // EffectIcon
    private EffectPlayManager[] _EffPlyMng = new EffectPlayManager[(int)EffectManager.PlayerID.Max];
    /// <summary>
    /// World position each effect had right after it was spawned; UpdateIcon reuses it as an offset
    /// from the player.
    /// </summary>
    private Vector3[] _EffDefPos = new Vector3[(int)EffectManager.PlayerID.Max];

    private TouchResult _TouchResult;
    private int _TouchCombo;
    private int _TouchComboMax;

    /// <summary>
    /// Per-character tuning fetched in Start; movement, collision radii, gauge gains and shot power
    /// all read it.
    /// </summary>
    private PlayerParam _Param;

    private float startWait;

    private AnimType animType;
    private RunType runType;

    /// <summary>
    /// Frame time for this Update, capped at 1/30 s, shared by every update step and by InputCtrl.
    /// </summary>
    private float delta;

    // 入力制御クラス
    private class InputCtrl {
        private enum CtrlFlg {
            NONE = 0,
            UP = 0x00000001,
            DOWN = 0x00000002,
            LEFT = 0x00000004,
            RIGHT = 0x00000008,
            TOPSPIN = 0x00000010,
            SLICE = 0x00000020,
            LOB = 0x00000040,
            DROP = 0x00000080,
            SWING_L = 0x00000100,
            SWING_R = 0x00000200,
            SLICE_L = 0x00000400,
            SLICE_R = 0x00000800,
            CHARGE = 0x00001000,
            SPECIAL = 0x00002000,
            AUTO_SLICE = 0x00004000,

            MOVE = (UP | DOWN | LEFT | RIGHT),
        };

        private CtrlFlg _CtrlFlg;

        /// <summary>
        /// Copy of the first touch this frame; its fields mean something only while _IsTouch is
        /// true.
        /// </summary>
        private Touch _Touch;
        private bool _IsTouch;

        public Vector3 s;
        public Vector3 n;
        public Vector3 vec;
        /// <summary>
        /// First touch position as fractions of screen width and height, measured from the
        /// bottom-left; (0,0) when there is no touch.
        /// </summary>
        public Vector2 pos = new Vector2(0, 0);

        private bool _IsPause;

        public InputCtrl() {
        }

        /// <summary>
        /// Builds this frame's flags from the touch or mouse state. After a pause ends, the first
        /// frame with a positive timeScale still returns early, so input is read again one frame
        /// later.
        /// </summary>
        private void UpdateCtrl( bool is_auto_slice, bool is_mouse_play, float delta ) {
            if( _IsPause )
            {
                _IsPause = Time.timeScale <= 0 ? true : false;
                return;
            }
            _IsPause = Time.timeScale <= 0 ? true : false;
            if( _IsPause ) {
                return;
            }
            // Only touches in the lower 75% of the screen steer shots; a touch higher up falls
            // through to the mouse check.
            if( _IsTouch && pos.y < 0.75f )
            {
                // Lifting the finger counts as a tap and asks for topspin.
                if( _Touch.phase == TouchPhase.Ended ) {
                    _CtrlFlg |= CtrlFlg.TOPSPIN;
                } else if( _Touch.phase == TouchPhase.Moved ) {
                    // Swipe speed in pixels per second: for example a 2 px move in a 1/60 s frame
                    // is 120 px/s, well over the threshold of 5, so almost any movement counts as
                    // a swipe.
                    if( _Touch.deltaPosition.magnitude / delta > 5f ) {
                        // A mostly horizontal swipe swings left or right. With auto slice on, the
                        // slice follows the swipe side; otherwise device tilt beyond ±0.3 on x
                        // picks the slice side, and a level device gives topspin.
                        if (Mathf.Abs (_Touch.deltaPosition.x) > Mathf.Abs (_Touch.deltaPosition.y)) {
                            if( _Touch.deltaPosition.x < 0 ) {
                                if( is_auto_slice ) {
                                    _CtrlFlg |= CtrlFlg.SLICE_L | CtrlFlg.AUTO_SLICE | CtrlFlg.SWING_L;
                                } else  if( Input.acceleration.x < -0.3f ) {
                                    _CtrlFlg |= CtrlFlg.SLICE_L | CtrlFlg.SWING_L;
                                } else if( Input.acceleration.x > 0.3f ) {
                                    _CtrlFlg |= CtrlFlg.SLICE_R | CtrlFlg.SWING_L;
                                } else {
                                    _CtrlFlg |= CtrlFlg.TOPSPIN | CtrlFlg.SWING_L;
                                }
                            } else if (_Touch.deltaPosition.x > 0) {
                                if( is_auto_slice ) {
                                    _CtrlFlg |= CtrlFlg.SLICE_R | CtrlFlg.AUTO_SLICE | CtrlFlg.SWING_R;
                                } else  if( Input.acceleration.x < -0.3f ) {
                                    _CtrlFlg |= CtrlFlg.SLICE_L | CtrlFlg.SWING_R;
                                } else if( Input.acceleration.x > 0.3f ) {
                                    _CtrlFlg |= CtrlFlg.SLICE_R | CtrlFlg.SWING_R;
                                } else {
                                    _CtrlFlg |= CtrlFlg.TOPSPIN | CtrlFlg.SWING_R;
                                }
                            } else {
                                // Nothing
                            }
                        } else  if (Mathf.Abs (_Touch.deltaPosition.x) < Mathf.Abs (_Touch.deltaPosition.y)) {
                            if (_Touch.deltaPosition.y < 0) {
                                _CtrlFlg |= CtrlFlg.DROP;
                            } else if (_Touch.deltaPosition.y > 0) {
                                _CtrlFlg |= CtrlFlg.LOB;
                            } else {
                                // Nothing
                            }
                        } else {
                            // Equal horizontal and vertical movement is treated as a plain
                            // topspin.
                            _CtrlFlg |= CtrlFlg.TOPSPIN;
                        }
                    }
                } else {
                    // Nothing
                }
                // Touching the bottom-centre strip (middle 40% of the width, lowest 15% of the
                // height) in any phase requests a special shot.
                if( 0.3f <= pos.x && pos.x <= 0.7f &&
                    0 <= pos.y && pos.y <= 0.15f ) {
                    _CtrlFlg |= CtrlFlg.SPECIAL;
                }
            } else  if( is_mouse_play && Input.GetMouseButtonDown(0) ) {
                // Mouse clicks count only when mouse play is on and no touch lies in the lower 75%
                // of the screen.
                _CtrlFlg |= CtrlFlg.TOPSPIN;
            } else {
                // Nothing
            }
        }

        /// <summary>
        /// Uses only the first touch, since the loop breaks after one item. Clearing the flags
        /// before UpdateCtrl makes each flag last exactly one frame.
        /// </summary>
        public void Update( bool is_auto_slice, bool is_mouse_play, float delta ) {

            _IsTouch = false;
            pos.Set ( 0, 0 );
            foreach( var item in Input.touches ) {
                _Touch = item;
                _IsTouch = true;
                pos.x = _Touch.position.x / (float)Screen.width;
                pos.y = _Touch.position.y / (float)Screen.height;
                break;
            }

            _CtrlFlg = CtrlFlg.NONE;

            UpdateCtrl( is_auto_slice, is_mouse_play, delta );
        }

        public bool IsUp() { return (_CtrlFlg & CtrlFlg.UP) == 0 ? false : true; }
        public bool IsDown() { return (_CtrlFlg & CtrlFlg.DOWN) == 0 ? false : true; }
        public bool IsLeft() { return (_CtrlFlg & CtrlFlg.LEFT) == 0 ? false : true; }
        public bool IsRight() { return (_CtrlFlg & CtrlFlg.RIGHT) == 0 ? false : true; }
        public bool IsTopspin() { return (_CtrlFlg & CtrlFlg.TOPSPIN) == 0 ? false : true; }
        public bool IsSlice() { return (_CtrlFlg & CtrlFlg.SLICE) == 0 ? false : true; }
        public bool IsLob() { return (_CtrlFlg & CtrlFlg.LOB) == 0 ? false : true; }
        public bool IsDrop() { return (_CtrlFlg & CtrlFlg.DROP) == 0 ? false : true; }
        public bool IsSwingLeft() { return (_CtrlFlg & CtrlFlg.SWING_L) == 0 ? false : true; }
        public bool IsSwingRight() { return (_CtrlFlg & CtrlFlg.SWING_R) == 0 ? false : true; }
        public bool IsSliceLeft() { return (_CtrlFlg & CtrlFlg.SLICE_L) == 0 ? false : true; }
        public bool IsSliceRight() { return (_CtrlFlg & CtrlFlg.SLICE_R) == 0 ? false : true; }
        public bool IsSpecial() { return (_CtrlFlg & CtrlFlg.SPECIAL) == 0 ? false : true; }
        public bool IsAutoSlice() { return (_CtrlFlg & CtrlFlg.AUTO_SLICE) == 0 ? false : true; }
    };
    /// <summary>
    /// Owned by this player and refreshed once per frame by UpdateControl; the CPU path never reads
    /// it.
    /// </summary>
    private InputCtrl _InputCtrl = new InputCtrl();

    /// <summary>
    /// Setting this moves the staged position only; the transform follows on the next UpdateObject.
    /// </summary>
    public Vector3 Position {
        get { return _Position; }
        set { _Position = value; }
    }

    public Vector3 DefaultRotation { get { return _DefaultRotation; } }
    /// <summary>
    /// Sets the current angle but not the target, so UpdateObject then turns back toward
    /// _TargetRotation.
    /// </summary>
    public Vector3 Rotation { set { _Rotation = value; } }

    public int CourtSide {
        get { return courtSide; }
        set { courtSide = value; }
    }

    // スペシャルヒット中か
    public bool IsUseSpShot { get { return _IsUseSpShot; } }
    // スマッシュ返球
    public bool IsReturnSmash { get { return _IsReturnSmash; } }
    // スペシャル返球
    public bool IsReturnSpShot { get { return _IsReturnSpShot; } }

    /// <summary>
    /// time counts down only in the control update and only while not swinging; when it drops below
    /// 0 both fields go back to 0.
    /// </summary>
    public void SetWait( float time, int type ) {
        _WaitTime = time;
        _WaitType = type;
    }

    // COMBO数記録
    public void UpdateTouchComboMax() {
        // Keeps the highest combo reached; callers invoke it before zeroing _TouchCombo so a run's
        // peak is not lost.
        _TouchComboMax = _TouchCombo > _TouchComboMax ? _TouchCombo : _TouchComboMax;
    }
    public int TouchComboMax { get { return _TouchComboMax; } }

    /// <summary>
    /// Clears timing and combo for a new point. The UI combo counter is updated only for the human
    /// player.
    /// </summary>
    private void ResetTouchInfo() {
        _TouchResult = TouchResult.None;
        _TouchTime = -1f;
        _TouchRate = 1f;
        UpdateTouchComboMax();
        _TouchCombo = 0;
        if( _IsCPU == false ) {
            MonoBehaviourSingleton<UIManager>.I.SetCombo ( _TouchCombo );
        } else {
            // Nothing
        }
    }

    /// <summary>
    /// Grades the time since shot input against MatchManager's two limits. For example with limits
    /// 0.1 and 0.25: 0.05 gives VeryGood, 0.2 gives Good, and 0.3 or an unstarted -1 gives None.
    /// </summary>
    private TouchResult GetTouchResult() {
        if( 0f <= _TouchTime &&_TouchTime <= _MatchMng.GetTouchTime( true ) ) {
            return TouchResult.VeryGood;
        } else    if( _MatchMng.GetTouchTime( true ) < _TouchTime &&_TouchTime <= _MatchMng.GetTouchTime(false) ) {
            return TouchResult.Good;
        }
        return TouchResult.None;
    }
    private void ResetTouchTime() {
        _TouchTime = -1f;
    }
    private void StartTouchTime() {
        // Only starts when idle, so further shot input during a running timing does not restart
        // it.
        if (_TouchTime < 0) {
            _TouchTime = 0f;
        }
    }

    private void UpdateTouchTime() {
        // Advances only while timing is running; ResetTouchTime stops it when the swing clip ends.
        if (_TouchTime >= 0f) {
            _TouchTime += delta;
        }
    }

    // Effect
    private void InitEffect() {
        // Spawns one object per effect id. Non-icon effects are parented to the player so they
        // follow it; icons stay unparented and are placed each frame by UpdateIcon. The shadow is
        // widened to 9 on x and z.
        for( int iLoop = 0; iLoop < (int)EffectManager.PlayerID.Max; iLoop++ ) {
            GameObject obj = Instantiate( _EffectMng.GetPrefab( (EffectManager.PlayerID)iLoop ) ) as GameObject;
            if( obj.tag != "Icon" ) {
                obj.transform.parent = transform;
            }
            if( obj.tag == "Shadow" ) {
                obj.transform.localScale = new Vector3 ( 9f, 1f, 9f );
            }
            _EffPlyMng[ iLoop ] = new EffectPlayManager();
            _EffPlyMng[ iLoop ].Create( obj );
            _EffDefPos[ iLoop ] = obj.transform.position;
        }
    }
    /// <summary>
    /// Dive starts at the player's transform. Icons are repositioned right after starting so they
    /// do not show for a frame at their spawn spot.
    /// </summary>
    public void PlayEffect( EffectManager.PlayerID eff ) {
        if( _EffPlyMng[ (int)eff ] != null ) {
            switch( eff ) {
                case EffectManager.PlayerID.Dive:
                    _EffPlyMng[ (int)eff ].Play ( transform );
                    break;
                case EffectManager.PlayerID.IconGood:
                case EffectManager.PlayerID.IconBad:
                case EffectManager.PlayerID.IconWait:
                case EffectManager.PlayerID.IconGoodHit:
                case EffectManager.PlayerID.IconVeryGoodHit:
                    _EffPlyMng[ (int)eff ].Play ();
                    UpdateIcon ( eff );
                    break;
                default:
                    _EffPlyMng[ (int)eff ].Play ();
                    break;
            }
        } else {
            // nothing
        }
    }
    /// <summary>
    /// Stopping the shadow is ignored, so the shadow started in Start keeps showing through the
    /// all-effect StopEffect calls.
    /// </summary>
    public void StopEffect( EffectManager.PlayerID eff ) {
        if( _EffPlyMng[ (int)eff ] != null ) {
            switch( eff ) {
                case EffectManager.PlayerID.Shadow:
                    break;
                default:
                    _EffPlyMng[ (int)eff ].Stop ();
                    break;
            }
        } else {
            // nothing
        }
    }
    public void StopEffect() {
        // Walks every id from Dive up to Max; the shadow is skipped by the per-id overload.
        for( EffectManager.PlayerID eff = EffectManager.PlayerID.Dive; eff < EffectManager.PlayerID.Max; eff++ ) {
            StopEffect ( eff );
        }
    }
    /// <summary>
    /// Places an icon at its spawn offset turned only by the camera's yaw, moved to the player and
    /// scaled like the player, so it stays beside the player from the camera's view; the icon
    /// itself takes the full camera rotation.
    /// </summary>
    private void UpdateIcon( EffectManager.PlayerID eff ) {
        if( _EffPlyMng[ (int)eff ] == null ) {
            return;
        } else {
            // nothing
        }
        Vector3 pos = _Position;
        Quaternion rot = Quaternion.Euler(new Vector3(0, _MatchMng._Camera.transform.rotation.eulerAngles.y, 0));
        Vector3 scale = transform.localScale;
        Matrix4x4 matrix = Matrix4x4.TRS( pos, rot, scale );

        pos = matrix.MultiplyPoint( _EffDefPos[ (int)eff ] );
        _EffPlyMng[ (int)eff ].UpdateTrans( pos, _MatchMng._Camera.transform.rotation );
    }
    private bool IsPlay( EffectManager.PlayerID eff ) {
        if( _EffPlyMng[ (int)eff ] == null ) {
            return false;
        } else {
            // Nothing
        }
        return _EffPlyMng[ (int)eff ].IsPlay();
    }

    /// <summary>
    /// Looks up the match and effect managers by scene path, then creates all effects and stops
    /// them. Start relies on _MatchMng being set here.
    /// </summary>
    void Awake() {
        _MatchMng = (MatchManager)GameObject.Find( "MatchManager" ).GetComponent(typeof(MatchManager));
        _EffectMng = (EffectManager)GameObject.Find( "MatchManager/Effect" ).GetComponent(typeof(EffectManager));
        _Animation = (Animation)_Model.GetComponent(typeof(Animation));

        InitEffect();
        StopEffect();
    }

	// Use this for initialization
	void Start () {
        // Gets the ball by scene path, reads this character's parameters, starts the shadow and
        // sets up the gauge UI.
        _Ball = GameObject.Find( "MatchManager/Ball" );
        _BallMng = (BallManager)_Ball.GetComponent(typeof(BallManager));

        _Param = _MatchMng.GetPlayerParam(_CharaID);

        StopEffect();

        PlayEffect(EffectManager.PlayerID.Shadow);

        UpdateSPGaugeUI();
        MonoBehaviourSingleton<UIManager>.Instance.SpecialAreaHide();

        _SoundMng = MonoBehaviourSingleton<SoundManager>.Instance;

        // Multiplies the current scale once by the match's character scale when that option is on.
        if( _MatchMng._IsCharaScale ) {
            Vector3 scale = transform.localScale;
            scale.x *= _MatchMng._CharaScale;
            scale.y *= _MatchMng._CharaScale;
            scale.z *= _MatchMng._CharaScale;
            transform.localScale = scale;
        }
	}

    /// <summary>
    /// Human control update. Input is read before any early return so the touch and pause state
    /// stay current. A match stop or running plunge leaves the flags empty; a motion stop or
    /// pending special keeps last frame's flags; a wait timer blocks everything else. Movement bits
    /// come from UpdateControlAIMove for the human too, so the player walks toward the ball by
    /// itself and the input chooses only shots.
    /// </summary>
    private void UpdateControl () {
        _InputCtrl.Update( _MatchMng._IsAutoSlice, _MatchMng._IsMousePlay, delta );

        CtrlFlg last_flag = _ControlFlag;

        _ControlFlag = CtrlFlg.NONE;

        if( _MatchMng.IsMatchStop() ) {
            return;
        }
        if( IsEnablePlunge() ) {
            return;
        }
        if( _MatchMng.IsMotionStop || _IsSpShot )
        {
            _ControlFlag = last_flag;
            return;
        }
        if( !IsSwing() && 0 < _WaitTime ) {
            _WaitTime -= delta;
            if( _WaitTime < 0 ) {
                _WaitTime = 0;
                _WaitType = 0;
            }
            return;
        }
        UpdateControlAIMove();

        // Only one stroke is taken, in this priority: topspin, slice, lob, drop, slice left, slice
        // right.
        CtrlFlg swing_flag = CtrlFlg.NONE;
        if( _InputCtrl.IsTopspin() ) {
            swing_flag |= CtrlFlg.TOPSPIN;
        } else  if( _InputCtrl.IsSlice() ) {
            swing_flag |= CtrlFlg.SLICE;
        } else  if( _InputCtrl.IsLob() ) {
            swing_flag |= CtrlFlg.LOB;
        } else  if( _InputCtrl.IsDrop() ) {
            swing_flag |= CtrlFlg.DROP;
        } else  if( _InputCtrl.IsSliceLeft() ) {
            swing_flag |= CtrlFlg.SLICE_L;
        } else  if( _InputCtrl.IsSliceRight() ) {
            swing_flag |= CtrlFlg.SLICE_R;
        } else {
            // Nothing
        }
        // Timing starts on the first frame a stroke appears after a frame with no shot bits, so
        // holding or repeating input does not restart it.
        if( swing_flag != 0 && (last_flag & CtrlFlg.SWING) == 0 ) {
            StartTouchTime();
        }

        // 振り時の狙い
        if( _InputCtrl.IsSwingLeft() ) {
            // The swipe side sets the aim bit; GetTargetPos turns it into a side line.
            _ControlFlag |= CtrlFlg.TARGET_L;
        } else  if( _InputCtrl.IsSwingRight() ) {
            _ControlFlag |= CtrlFlg.TARGET_R;
        } else {
            // Nothing
        }

        // スペシャル
        if( _InputCtrl.IsSpecial() && 0f < _MatchMng.GetVSGauge ( teamID ) ) {
            _ControlFlag |= CtrlFlg.SPECIAL;
        } else {
            // Nothing
        }

        // AUTO SLICE
        if( _InputCtrl.IsAutoSlice() ) {
            _ControlFlag |= CtrlFlg.AUTO_SLICE;
        } else {
            //NOthing
        }

        // During CATCH and TOSS the stroke passes straight through as a serve choice. In flight it
        // matters only when the opponent hit last: during a swing, or on the frame after charging,
        // the previous stroke, aim, special and auto-slice bits are copied so the choice made at
        // the start of the swing stays fixed; otherwise a new stroke is accepted only after the
        // serve is done.
        switch( _BallMng.GetState() ) {
            case BallManager.State.CATCH:
            case BallManager.State.TOSS:
                _ControlFlag |= swing_flag;
                break;
            default:
                if( IsLastReceiveOpponent () ) {
                    if( IsSwing() ) {
                        if( (last_flag & CtrlFlg.TOPSPIN) != 0 ) {
                            _ControlFlag |= CtrlFlg.TOPSPIN;
                        } else  if( (last_flag & CtrlFlg.LOB) != 0 ) {
                            _ControlFlag |= CtrlFlg.LOB;
                        } else  if( (last_flag & CtrlFlg.DROP) != 0 ) {
                            _ControlFlag |= CtrlFlg.DROP;
                        } else  if( (last_flag & CtrlFlg.SLICE) != 0 ) {
                            _ControlFlag |= CtrlFlg.SLICE;
                        } else  if( (last_flag & CtrlFlg.SLICE_L) != 0 ) {
                            _ControlFlag |= CtrlFlg.SLICE_L;
                        } else  if( (last_flag & CtrlFlg.SLICE_R) != 0 ) {
                            _ControlFlag |= CtrlFlg.SLICE_R;
                        } else {
                            // Nothing
                        }
                        if( (last_flag & CtrlFlg.TARGET_L) != 0 ) {
                            _ControlFlag |= CtrlFlg.TARGET_L;
                        } else  if( (last_flag & CtrlFlg.TARGET_R) != 0 ) {
                            _ControlFlag |= CtrlFlg.TARGET_R;
                        } else {
                            // Nothing
                        }
                        if( (last_flag & CtrlFlg.SPECIAL) != 0 ) {
                            _ControlFlag |= CtrlFlg.SPECIAL;
                        } else {
                            // Nothing
                        }

                        // AUTO SLICE
                        if( (last_flag & CtrlFlg.AUTO_SLICE) != 0 ) {
                            _ControlFlag |= CtrlFlg.AUTO_SLICE;
                        } else {
                            // Nothing
                        }
                    } else  if( ( last_flag & CtrlFlg.CHARGE ) != 0 ) {
                        if( ( last_flag & CtrlFlg.TOPSPIN ) != 0 ) {
                            _ControlFlag |= CtrlFlg.TOPSPIN;
                        } else  if( ( last_flag & CtrlFlg.LOB ) != 0 ) {
                            _ControlFlag |= CtrlFlg.LOB;
                        } else  if( ( last_flag & CtrlFlg.DROP ) != 0 ) {
                            _ControlFlag |= CtrlFlg.DROP;
                        } else  if( ( last_flag & CtrlFlg.SLICE ) != 0 ) {
                            _ControlFlag |= CtrlFlg.SLICE;
                        } else  if( ( last_flag & CtrlFlg.SLICE_L ) != 0 ) {
                            _ControlFlag |= CtrlFlg.SLICE_L;
                        } else  if( ( last_flag & CtrlFlg.SLICE_R ) != 0 ) {
                            _ControlFlag |= CtrlFlg.SLICE_R;
                        } else {
                            // Nothing
                        }
                        if( ( last_flag & CtrlFlg.TARGET_L ) != 0 ) {
                            _ControlFlag |= CtrlFlg.TARGET_L;
                        } else  if( ( last_flag & CtrlFlg.TARGET_R ) != 0 ) {
                            _ControlFlag |= CtrlFlg.TARGET_R;
                        } else {
                            // Nothing
                        }
                        if( ( last_flag & CtrlFlg.SPECIAL ) != 0 ) {
                            _ControlFlag |= CtrlFlg.SPECIAL;
                        } else {
                            // Nothing
                        }
                        
                        // AUTO SLICE
                        if( ( last_flag & CtrlFlg.AUTO_SLICE ) != 0 ) {
                            _ControlFlag |= CtrlFlg.AUTO_SLICE;
                        } else {
                            // Nothing
                        }
                    } else {
                        if( isEndServe ) {
                            _ControlFlag |= swing_flag;
                        }
                    }
                } else {
                    // Nothing
                }
                break;
        }
        // Any stroke bit also sets CHARGE, which the carry-over above keeps alive until
        // StartReceive clears it.
        if( IsControlFlag( CtrlFlg.SWING ) ) {
            _ControlFlag |= CtrlFlg.CHARGE;
        }

        // 特殊移動
        if( IsCharge() ) {
            // A plunge is requested only while charging, and only when CheckPlunge's direction
            // agrees with the movement bit set this frame, with front tried before left and right.
            CtrlFlg plunge = CheckPlunge();
            if( plunge != 0 ) {
                if( (plunge & CtrlFlg.PLUNGE_F) != 0 &&
                    (_ControlFlag & CtrlFlg.MOVE_F) != 0 ) {
                    _ControlFlag |= CtrlFlg.PLUNGE_F;
                } else  if( (plunge & CtrlFlg.PLUNGE_L) != 0 &&
                    (_ControlFlag & CtrlFlg.MOVE_L) != 0 ) {
                    _ControlFlag |= CtrlFlg.PLUNGE_L;
                } else  if( (plunge & CtrlFlg.PLUNGE_R) != 0 &&
                    (_ControlFlag & CtrlFlg.MOVE_R) != 0 ) {
                    _ControlFlag |= CtrlFlg.PLUNGE_R;
                }
            }
        }
    }

    /// <summary>
    /// Sets movement bits toward where the player should be. While the ball is in play: if this
    /// player hit last, it heads to the court's wait spot; otherwise to the ball's predicted target
    /// while it has bounced fewer than twice. In any other state the target stays at the origin and
    /// no bit is set.
    /// </summary>
    private void UpdateControlAIMove() {
        CourtManager court_mng = (CourtManager)_MatchMng.Court.GetComponent(typeof(CourtManager));
        Vector3 recieve_pos = Vector3.zero;

        // Dead zone per axis in the player's local frame: a local target of (-0.8, 0, 0.3) sets
        // only MOVE_L, because 0.3 is inside ±0.5.
        float marginX = 0.5f;
        switch ( _BallMng.GetState()) {
            case BallManager.State.SPIN_SERVE:
            case BallManager.State.SLICE_SERVE:
            case BallManager.State.TOPSLICE_SERVE:
            case BallManager.State.FLAT_SERVE:
            case BallManager.State.TOPSPIN:
            case BallManager.State.SLICE:
            case BallManager.State.LOB:
            case BallManager.State.DROP:
            case BallManager.State.SMASH:
                if( _BallMng.LastReceivePlayer == gameObject ) {
                    Vector3 waitPos = Vector3.zero;
                    court_mng.GetDivisionPosition ( ref waitPos, ref defaultPosition, 1 );
                    recieve_pos = InverseTransformPoint(waitPos);
                } else {
                    if (_BallMng.GetBoundCount () < 2) {
                        recieve_pos = InverseTransformPoint( _BallMng.GetMoveTarget( true ) );
                    }
                }
                break;
        }
        if( recieve_pos.x < -marginX ) {
            _ControlFlag |= CtrlFlg.MOVE_L;
        } else  if( recieve_pos.x > marginX ) {
            _ControlFlag |= CtrlFlg.MOVE_R;
        }
        if( recieve_pos.z > marginX ) {
            _ControlFlag |= CtrlFlg.MOVE_F;
        } else  if( recieve_pos.z < -marginX ) {
            _ControlFlag |= CtrlFlg.MOVE_B;
        }

    }

    /// <summary>
    /// CPU control update, with the same early exits as UpdateControl but no input. During a swing
    /// it carries the previous stroke (topspin, lob, drop or slice), aim, special and auto slice.
    /// After the serve, a possible plunge takes AiManager's receive flags plus the plunge
    /// direction; otherwise the choice depends on the ball state.
    /// </summary>
    private void UpdateControlAI() {
        CtrlFlg last_flag = _ControlFlag;

        _ControlFlag = CtrlFlg.NONE;

        if( _MatchMng.IsMatchStop() ) {
            return;
        }
        if( IsEnablePlunge() ) {
            return;
        }
        if( _MatchMng.IsMotionStop || _IsSpShot )
        {
            _ControlFlag = last_flag;
            return;
        }
        if( !IsSwing() && 0 < _WaitTime ) {
            _WaitTime -= delta;
            if( _WaitTime < 0 ) {
                _WaitTime = 0;
                _WaitType = 0;
            }
            return;
        }
        UpdateControlAIMove();

        CtrlFlg plunge = CheckPlunge();

        if( IsSwing() ) {
            if( (last_flag & CtrlFlg.TOPSPIN) != 0 ) {
                _ControlFlag |= CtrlFlg.TOPSPIN;
            } else  if( (last_flag & CtrlFlg.LOB) != 0 ) {
                _ControlFlag |= CtrlFlg.LOB;
            } else  if( (last_flag & CtrlFlg.DROP) != 0 ) {
                _ControlFlag |= CtrlFlg.DROP;
            } else  if( (last_flag & CtrlFlg.SLICE) != 0 ) {
                _ControlFlag |= CtrlFlg.SLICE;
            } else {
                // Nothing
            }
            // 振り時の狙い
            if( (last_flag & CtrlFlg.TARGET_L) != 0 ) {
                _ControlFlag |= CtrlFlg.TARGET_L;
            } else  if( (last_flag & CtrlFlg.TARGET_R) != 0 ) {
                _ControlFlag |= CtrlFlg.TARGET_R;
            } else {
                // Nothing
            }
            // スペシャル
            if( ( last_flag & CtrlFlg.SPECIAL ) != 0 ) {
                _ControlFlag |= CtrlFlg.SPECIAL;
            } else {
                // Nothing
            }
            // AUTO SLICE
            if( ( last_flag & CtrlFlg.AUTO_SLICE ) != 0 ) {
                _ControlFlag |= CtrlFlg.AUTO_SLICE;
            }
        } else  if( isEndServe && plunge != 0 ) {
            _ControlFlag |= _AiMng.GetCtrlRecieve( false ) |
                    plunge;
        } else {
            switch( _BallMng.GetState() ) {
                case BallManager.State.CATCH:
                    // The CPU server counts down startWait and requests a toss when it goes
                    // negative, then rearms it at startWaitMax.
                    if( isServer ) {
                        startWait -= delta;
                        if( startWait < 0 ) {
                            _ControlFlag |= CtrlFlg.TOPSPIN;
                            startWait = startWaitMax;
                        }
                    }
                    break;
                case BallManager.State.TOSS:
                    if( isServer ) {
                        // The serve is chosen only once the toss clip is past 40%; UpdatePlay
                        // sends the ball back to CATCH after 60%, so the choice has to come
                        // between those points.
                        if( GetAnimRate( "MTN_00_SERVE_TOSS" ) > 0.4f ) {
                            _ControlFlag |= _AiMng.GetCtrlServe();
                        }
                    }
                    break;
                default:
                    // The smash zone is checked first, then the receive zone; only a normal
                    // receive may add a special, and only with stock, a positive VS gauge and a
                    // passing CheckSpShot roll.
                    if( IsHitSmashCollision() ) {
                        _ControlFlag |= _AiMng.GetCtrlRecieve( true );
                    } else if( IsHitReceiveCollision() ) {
                        _ControlFlag |= _AiMng.GetCtrlRecieve( false );
                        if (_SpecialShotStock > 0 && CheckSpShot(_ControlFlag)
                            && 0 < _MatchMng.GetVSGauge(teamID)) {
                            _ControlFlag |= CtrlFlg.SPECIAL;
                        }
                    } else {
                        // Nothing
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Decides randomly whether the CPU uses a special shot. The player's |z| picks a zone in
    /// sixths of courtDepth: for a depth of 12, |z| = 1.5 gives zone 2, 3 gives zone 1 and 5 gives
    /// zone 0. A zero flag for that zone forbids it; otherwise a roll of 0–99 below the probability
    /// passes, so 30 means 30%.
    /// </summary>
    private bool CheckSpShot(CtrlFlg flag) {
        bool is_sp_shot = false;
        int zone_id = -1;
        Vector3 pos = Position;
        float abs_z = Mathf.Abs ( pos.z );
        if( abs_z < CourtManager.courtDepth/6f ) {
            zone_id = 2;
        } else  if( abs_z < CourtManager.courtDepth/6f*2f ) {
            zone_id = 1;
        } else  {
            zone_id = 0;
        }
        // チェックするパラメータを決定
        AISpShotParam param = _AiMng.GetAISpShotParam(_AiMng.DifficultID, AiManager.Shot.TOPSPIN);
        if( ( flag & CtrlFlg.SLICE ) != 0 ) {
            param = _AiMng.GetAISpShotParam(_AiMng.DifficultID, AiManager.Shot.SLICE);
        } else  if( ( flag & CtrlFlg.LOB ) != 0 ) {
            param = _AiMng.GetAISpShotParam(_AiMng.DifficultID, AiManager.Shot.LOB);
        } else  if( ( flag & CtrlFlg.DROP ) != 0 ) {
            param = _AiMng.GetAISpShotParam(_AiMng.DifficultID, AiManager.Shot.DROP);
        } else {
            //Nothing
        }
        switch( zone_id ) {
            case 0:
                if( param.pos_b == 0 ) {
                    return false;
                }
                break;
            case 1:
                if( param.pos_c == 0 ) {
                    return false;
                }
                break;
            case 2:
                if( param.pos_f == 0 ) {
                    return false;
                }
                break;
        }

        int result = UnityEngine.Random.Range (0, 100);
        // The higher-use probability use_prob_c applies when the incoming ball is a special or a
        // smash.
        int use_prob = _BallMng.IsSpecial() || _BallMng.IsSmash ? param.use_prob_c : param.use_prob_n;
        is_sp_shot = result < use_prob;
        return is_sp_shot;
    }

    // 移動
    private void Move( Vector3 dir ) {
        _Position += dir;
    }

    private void SetPosition( Vector3 pos ) {
        transform.position = pos;
    }

    private void SetRotation(Vector3 rot) {
        transform.eulerAngles = rot;
    }

    /// <summary>
    /// Sets staged and real position together, so there is no one-frame lag before UpdateObject.
    /// </summary>
    public void SetPositionALL( Vector3 pos ) {
        _Position = pos;
        SetPosition ( _Position );
    }

    public void SetRotationALL( Vector3 rot ) {
        // Sets target and current angle together so no turn plays afterwards.
        _Rotation = _TargetRotation = rot;
        SetRotation( _Rotation );
    }

    // 移動処理
    private void UpdateMove() {
        float move_speed = _Param.move_speed * _MatchMng.GetGameSpeed() * _TouchRate * _DefMoveRate;

        if( IsSwing() ) {
            _TargetRotation = _DefaultRotation;
            moveSpeed = 0f;
            return;
        } else if( IsEnablePlunge() ) {
            // UpdatePlunge runs after this in Update, so this step is the one computed on the
            // previous frame.
            Vector3 dir = GetPlunge().GetMoveVector();
            Move( dir );

            Vector3 rot = new Vector3(0, 0, 0);
            rot.y = Mathf.Atan2( dir.x, dir.z ) * Mathf.Rad2Deg;
            _TargetRotation = rot;

            moveSpeed = 0f;
            return;
        } else  if( IsMoveOk() == false ) {
            return;
        }

        Vector3 moveDir = Vector3.zero;
        // Opposing bits resolve in order: forward then back, so both give back; left then right,
        // so both give right.
        if( IsControlFlag( CtrlFlg.MOVE_F ) ) {
            moveDir.z = 1;
        }
        if( IsControlFlag( CtrlFlg.MOVE_B ) ) {
            moveDir.z = -1;
        }
        if( IsControlFlag( CtrlFlg.MOVE_L ) ) {
            moveDir.x = -1;
        }
        if( IsControlFlag( CtrlFlg.MOVE_R ) ) {
            moveDir.x = 1;
        }
        float mag = moveDir.magnitude;
        if( mag != 0 ) {
            // Acceleration reaches full speed in 0.1 s; at a 1/60 s frame that is 6 frames.
            moveSpeed += (move_speed / 0.1f) * delta;
            moveSpeed = moveSpeed > move_speed ? move_speed : moveSpeed;
            moveDirection = moveDir;
        } else {
            // 移動がない場合
            float rate = _TouchRate * 0.8f;
            rate = rate < 1f ? 1f : rate;
            moveSpeed -= ( move_speed / 0.3f ) * delta * rate;
            moveSpeed = moveSpeed < 0 ? 0 : moveSpeed;
            if( moveSpeed <= 0 ) {
                moveDirection = Vector3.zero;
            } else {
                // Nothing
            }
        }
        // Maps the kept direction through the player's facing and scales it by speed and frame
        // time to get this frame's step.
        moveDir = InverseTransformDirection(moveDirection);
        moveDir *= moveSpeed * delta;
        // After the serve the player faces where it walks, and its default facing when standing
        // still.
        if( isEndServe == true ) {
            if( mag != 0 ) {
                Vector3 rot = Vector3.zero;
                rot.y = Mathf.Atan2( moveDir.x, moveDir.z ) * Mathf.Rad2Deg;
                _TargetRotation = rot;
            } else {
                _TargetRotation = _DefaultRotation;
            }
        } else {
            // Before the serve only sideways limits apply: the next x must lie strictly inside
            // (-5.5, 0) or (0, 5.5), chosen by the sign of defaultPosition.x. A step that would
            // leave the range is skipped whole, not clamped; a default x of exactly 0 has no
            // limit.
            _TargetRotation = _DefaultRotation;
            float next_x = transform.position.x + moveDir.x;
            if( defaultPosition.x < 0 )
            {
                if( !( -5.5f < next_x && next_x < 0 ) ) {
                    return;
                }
            }
            if( defaultPosition.x > 0 )
            {
                if( !( 0 < next_x && next_x < 5.5f ) ) {
                    return;
                }
            }
        }
        Move( moveDir );
        if( isEndServe == false )
        {
            // Any nonzero step, including the slide while slowing down, plays the move clip; only
            // a zero step plays idle.
            if( 0 < moveDir.z ) {
                PlayAnim( AnimType.SERVE_MOVE );
            } else  if( 0 > moveDir.z ) {
                PlayAnim( AnimType.SERVE_MOVE );
            } else  if( 0 < moveDir.x ) {
                PlayAnim( AnimType.SERVE_MOVE );
            } else  if( 0 > moveDir.x ) {
                PlayAnim( AnimType.SERVE_MOVE );
            } else  {
                PlayAnim( AnimType.SERVE_IDLE );
            }
        } else {
            // Charging while the ball is above smash height inside the smash radius shows the
            // smash-charge pose instead of walking.
            if( IsCharge() && IsHitSmashChargeCollision() ) {
                PlayAnim( AnimType.SMASH_CHARGE );
            } else {
                if( 0 < moveDir.z ) {
                    PlayAnim( AnimType.STAND_MOVE );
                } else  if( 0 > moveDir.z ) {
                    PlayAnim( AnimType.STAND_MOVE );
                } else  if( 0 < moveDir.x ) {
                    PlayAnim( AnimType.STAND_MOVE );
                } else  if( 0 > moveDir.x ) {
                    PlayAnim( AnimType.STAND_MOVE );
                } else  {
                    PlayAnim( AnimType.STAND_IDLE );
                }
            }
        }
    }

    // アニメーション処理
    private void UpdatePlay() {
        switch( _BallMng.GetState() ) {
            case BallManager.State.CATCH:
                if( isServer == true ) {
                    if( animType == AnimType.SERVE_TOSS ) {
                        // The ball is released on every frame the toss clip is between 20% and
                        // 60%; if the clip finishes still in CATCH, the server returns to serve
                        // idle.
                        if( 0.2f < GetAnimRate( "MTN_00_SERVE_TOSS" ) &&
                            GetAnimRate( "MTN_00_SERVE_TOSS" ) < 0.6f ) {
                            _BallMng.StartToss();
                        } else {
                            // Nothing
                        }
                        if( !_Animation.isPlaying ) {
                            PlayAnim( AnimType.SERVE_IDLE );
                        }
                    } else  if( IsControlFlag( CtrlFlg.SWING ) ) {
                        PlayAnim( AnimType.SERVE_TOSS );
                    }
                    if( _BallNode ) {
                        _BallMng.SetPosition( _BallNode.transform.position );
                    }
                } else {
                    // A receiver's shot input before the serve only plays a swing.
                    if( IsControlFlag( CtrlFlg.SWING ) ) {
                        ActionReceive(true);
                    }
                }
                break;
            case BallManager.State.TOSS:
                if( isServer == true ) {
                    // Past 60% of the toss clip the ball is caught again, so a serve has to be
                    // chosen before then.
                    if( GetAnimRate( "MTN_00_SERVE_TOSS" ) > 0.6f ) {
                        _BallMng.StartCatch();
                    }
                    // Lob, any slice, drop and topspin are checked in this order, which decides
                    // the serve when several bits are set.
                    if( IsControlFlag( CtrlFlg.LOB ) ) {
                        StartServe( CtrlFlg.LOB );
                    } else  if( IsControlFlag( CtrlFlg.SLICE_S ) ) {
                        StartServe( CtrlFlg.SLICE_S );
                    } else  if( IsControlFlag( CtrlFlg.DROP ) ) {
                        StartServe( CtrlFlg.DROP );
                    } else  if( IsControlFlag( CtrlFlg.TOPSPIN ) ) {
                        StartServe( CtrlFlg.TOPSPIN );
                    }
                } else {
                    if( IsControlFlag( CtrlFlg.SWING ) ) {
                        ActionReceive(true);
                    }
                }
                break;
            default:
                // Returns happen only when the opponent hit last. ActionReceive starts the swing
                // clip on a charging frame in the receive zone; while the swing plays, the carried
                // flags make StartReceive hit the ball on the next swinging frame that it is still
                // in the zone.
                if( IsLastReceiveOpponent () ) {
                    bool is_smash = IsHitSmashCollision();
                    bool is_recieve = IsHitReceiveCollision();

                    if( IsSwing() ) {
                        // A pending special takes priority and hits with the chosen stroke as a
                        // special, then drops the special state and its charge effect.
                        if( _IsSpShot ) {
                            if( IsControlFlag( CtrlFlg.TOPSPIN ) ) {
                                StartReceive ( CtrlFlg.TOPSPIN, true, false );
                            } else  if( IsControlFlag( CtrlFlg.SLICE ) ) {
                                StartReceive ( CtrlFlg.SLICE, true, false );
                            } else  if( IsControlFlag( CtrlFlg.LOB ) ) {
                                StartReceive ( CtrlFlg.LOB, true, false );
                            } else  if( IsControlFlag( CtrlFlg.DROP ) ) {
                                StartReceive ( CtrlFlg.DROP, true, false );
                            } else  if( IsControlFlag( CtrlFlg.SLICE_L ) ) {
                                StartReceive ( CtrlFlg.SLICE_L, true, false );
                            } else  if( IsControlFlag( CtrlFlg.SLICE_R ) ) {
                                StartReceive ( CtrlFlg.SLICE_R, true, false );
                            } else {
                                // Nothing
                            }
                            StopEffect ( EffectManager.PlayerID.Charge_Sp );
                            _IsSpShot = false;
                        } else  if( isSmash && ( is_smash || is_recieve ) ) {
                            StartSmash ();
                            isSmash = false;
                        } else {
                            if( is_recieve ) {
                                if( IsControlFlag( CtrlFlg.TOPSPIN ) ) {
                                    StartReceive ( CtrlFlg.TOPSPIN, false, false );
                                } else  if( IsControlFlag( CtrlFlg.SLICE ) ) {
                                    StartReceive ( CtrlFlg.SLICE, false, false );
                                } else  if( IsControlFlag( CtrlFlg.LOB ) ) {
                                    StartReceive ( CtrlFlg.LOB, false, false );
                                } else  if( IsControlFlag( CtrlFlg.DROP ) ) {
                                    StartReceive ( CtrlFlg.DROP, false, false );
                                } else  if( IsControlFlag( CtrlFlg.SLICE_L ) ) {
                                    StartReceive ( CtrlFlg.SLICE_L, false, false );
                                } else  if( IsControlFlag( CtrlFlg.SLICE_R ) ) {
                                    StartReceive ( CtrlFlg.SLICE_R, false, false );
                                } else {
                                    // Nothing
                                }
                            }
                        }
                    } else  if( IsCharge() ) {
                        // A smash needs a ball that allows smashing, the ball in the smash zone
                        // and topspin or auto-slice input; otherwise a receive-zone ball starts a
                        // special when stock and the flag allow it, or a normal swing.
                        if( _BallMng.IsOkSmash() && is_smash &&
                            ( IsControlFlag( CtrlFlg.TOPSPIN )  || IsControlFlag( CtrlFlg.AUTO_SLICE ) ) ) {
                            ActionSmash();
                        } else  if( IsHitReceiveCollision() ) {
                            if( IsSpShot () ) {
                                ActionSpecial ();
                            } else {
                                ActionReceive(true);
                            }
                        } else {
                            // Nothing
                        }
                    } else  if (IsEnablePlunge() && is_recieve) {
                        // A plunge that reaches the ball returns it at once with the stroke stored
                        // in the plunge type.
                        Plunge.Type plunge = _Plunge.GetPlungeType();
                        if( (plunge & Plunge.Type.TOPSPIN ) != 0 ) {
                            StartReceive ( CtrlFlg.TOPSPIN, false, true );
                        } else  if( (plunge & Plunge.Type.SLICE ) != 0 ) {
                            StartReceive ( CtrlFlg.SLICE, false, true );
                        } else  if( (plunge & Plunge.Type.LOB ) != 0 ) {
                            StartReceive ( CtrlFlg.LOB, false, true );
                        } else  if( (plunge & Plunge.Type.DROP ) != 0 ) {
                            StartReceive ( CtrlFlg.DROP, false, true );
                        } else {
                            // Nothing
                        }
                    } else {
                        // Nothing
                    }
                } else {
                    // When this player hit last, or nobody has, a shot input without charge only
                    // plays a swing.
                    if( !IsCharge() && IsControlFlag( CtrlFlg.SWING ) ) {
                        ActionReceive(true);
                    } else {
                        // Nothing
                    }
                }
                break;
        }
    }

    /// <summary>
    /// While a plunge runs it is advanced and its dive effect starts once, after 0.5 s of the dive
    /// clip; when it ends, the hit icons are removed. Otherwise a plunge may start if the flags ask
    /// for one while the opponent's ball is in flight with fewer than two bounces.
    /// </summary>
    private void UpdatePlunge() {
        Plunge plunge = GetPlunge();
        if( IsEnablePlunge() ){
            plunge.Update( delta );
            if( !plunge.IsEffect() && GetAnimTime( "MTN_00_DIVE_FRONT" ) > 0.5f ) {
                // エフェクト開始
                PlayEffect( EffectManager.PlayerID.Dive );
                plunge.OnEffect();
            } else {
                // Nothing
            }
            if( !IsEnablePlunge() ) {
                StopEffect ( EffectManager.PlayerID.IconGoodHit );
                StopEffect ( EffectManager.PlayerID.IconVeryGoodHit );
            } else {
                // Nothing
            }
        } else {
            if( _MatchMng.IsMatchStop() ) {
                return;
            }
            if( IsSwing() ) {
                return;
            }
            if( IsControlFlag( CtrlFlg.PLUNGE ) &&
                _BallMng.GetState() != BallManager.State.CATCH &&
                _BallMng.GetState() != BallManager.State.TOSS &&
                IsLastReceiveOpponent() &&
                _BallMng.GetBoundCount() < 2 ) {
                // The type combines one stroke and one direction; since the PLUNGE check needs a
                // direction bit, the type is never left at NONE.
                Plunge.Type type = Plunge.Type.NONE;
                if( IsControlFlag( CtrlFlg.TOPSPIN ) ) {
                    type |= Plunge.Type.TOPSPIN;
                } else  if( IsControlFlag( CtrlFlg.SLICE ) ) {
                    type |= Plunge.Type.SLICE;
                } else  if( IsControlFlag( CtrlFlg.LOB ) ) {
                    type |= Plunge.Type.LOB;
                } else  if( IsControlFlag( CtrlFlg.DROP ) ) {
                    type |= Plunge.Type.DROP;
                } else {
                    // Nothing
                }
                if( IsControlFlag( CtrlFlg.PLUNGE_F ) ) {
                    type |= Plunge.Type.FRONT;
                } else  if( IsControlFlag( CtrlFlg.PLUNGE_L ) ) {
                    type |= Plunge.Type.LEFT;
                } else  if( IsControlFlag( CtrlFlg.PLUNGE_R ) ) {
                    type |= Plunge.Type.RIGHT;
                } else {
                    // Nothing
                }
                if( type != 0 ) {
                    ActionPlunge( type );
                    PlayAnim( AnimType.PLUNGE_F );
                }
            }
        }
    }

    // オブジェクトへの反映
    private void UpdateObject() {
        if( _TargetRotation != _Rotation ) {
            float diff_rot = _TargetRotation.y - _Rotation.y;
            diff_rot = diff_rot > 180 ? diff_rot - 360 : diff_rot < -180 ? diff_rot + 360 : diff_rot;
            if( diff_rot > 0 ) {
                float turn_rot = (0.5f*360f/0.35f) * delta;
                turn_rot = turn_rot > diff_rot ? diff_rot : turn_rot;
                _Rotation.y += turn_rot;
            } else  if( diff_rot < 0 ) {
                float turn_rot =-( 0.5f*360f/0.35f) * delta;
                turn_rot = turn_rot < diff_rot ? diff_rot : turn_rot;
                _Rotation.y += turn_rot;
            } else {
                // Nothing
            }
        } else {
            // Nothing
        }
        SetPosition( _Position );
        SetRotation( _Rotation );
    }

    // Update is called once per frame
	void Update () {
        // Capping at 1/30 s keeps one long frame from moving, turning or timing more than a 30 fps
        // frame would.
        delta = Time.deltaTime;
        delta = delta < 1f/30f ? delta : 1f/30f;

        // Icons are repositioned every frame so they follow the player and the camera.
        for( EffectManager.PlayerID eff = EffectManager.PlayerID.IconGood; (int)eff <= (int)EffectManager.PlayerID.IconVeryGoodHit; eff++)
        {
            UpdateIcon ( eff );
        }

        UpdateTouchTime();

        // 操作UI更新
        if( _IsCPU == false ) {
            // The human's special button area is shown only while at least one stock is available.
            if( _SpecialShotStock > 0 ) {
                MonoBehaviourSingleton<UIManager>.Instance.SpecialAreaShow();
            } else {
                MonoBehaviourSingleton<UIManager>.Instance.SpecialAreaHide();
            }
        } else {
            //Nothing
        }

        // When the swing clip ends the player returns to idle and the timing window and hit icons
        // are cleared, which is what lets PlayAnim leave SWING.
        if( IsSwing() ) {
            if( !_Animation.isPlaying ) {
                PlayAnim( AnimType.STAND_IDLE );
                // タイミングリセット
                ResetTouchTime();
                StopEffect( EffectManager.PlayerID.IconGoodHit );
                StopEffect( EffectManager.PlayerID.IconVeryGoodHit );
            } else {
                // Nothing
            }
        } else {
            // Nothing
        }
        if( IsPlunge() ) {
            if( !_Animation.isPlaying ) {
                PlayAnim( AnimType.STAND_IDLE );
            } else {
                // Nothing
            }
        } else {
            // Nothig
        }
        // Only a type 0 wait shows the wait icon.
        if( 0f < _WaitTime &&
            0 == _WaitType ) {
            PlayEffect( EffectManager.PlayerID.IconWait );
        } else {
            StopEffect( EffectManager.PlayerID.IconWait );
        }

        if( _IsCPU == true ) {
            UpdateControlAI();
        } else {
            UpdateControl();
        }

        // During a motion stop the current clip is frozen and movement, shots, plunges and
        // transform writes are skipped, though the control update above has already run;
        // afterwards the saved speed is put back.
        if( _MatchMng.IsMotionStop ) {
            if( _NowAnimation != string.Empty &&
                _Animation[_NowAnimation].speed != 0 ) {
                _Animation[ _NowAnimation ].speed = 0;
            }
            return;
        } else {
            if( _NowAnimation != string.Empty &&
                _Animation[ _NowAnimation ].speed != _NowAnimSpeed ) {
                    _Animation[ _NowAnimation ].speed = _NowAnimSpeed;
            }
        }

        UpdateMove ();
        UpdatePlay ();
        UpdatePlunge ();

        UpdateObject();
    }

    private bool IsControlFlag( CtrlFlg flag ) {
        return (_ControlFlag & flag) == 0 ? false : true;
    }

    private bool IsSwing() {
        // Ground strokes, serve shots and smash shots all count as swinging, which blocks movement
        // and new plunges.
        return animType == AnimType.SWING ||
            animType == AnimType.SERVE_SHOT ||
            animType == AnimType.SMASH_SHOT;
    }

    private bool IsCharge() {
        return IsControlFlag ( CtrlFlg.CHARGE );
    }

    /// <summary>
    /// Left and right flip with the side of z = 0: for z &lt; 0, x &lt;= 0 is left; for z &gt;= 0,
    /// x &gt;= 0 is left. So (-1, 0, -5) is left and (-1, 0, 5) is not.
    /// </summary>
    public bool IsLeft() {
        if( _Position.z < 0 ) {
            return _Position.x > 0 ? false : true;
        } else  {
            return _Position.x < 0 ? false : true;
        }
    }

    private bool IsMoveOk() {
        // The server cannot move during the toss state or the toss clip, and nobody can move while
        // swinging.
        if( isServer == true && _BallMng.GetState() == BallManager.State.TOSS )
        {
            return false;
        }
        if( animType == AnimType.SERVE_TOSS ) {
            return false;
        }
        if( IsSwing () ) {
            return false;
        }
        return true;
    }

    // 最後に打ったのが相手かどうか
    private bool IsLastReceiveOpponent() {
        // False when nobody has hit yet; the last hitter must carry a PlayerManager for the team
        // comparison.
        GameObject obj = _BallMng.LastReceivePlayer;
        if( obj == null ) {
            return false;
        }
        PlayerManager player = (PlayerManager)obj.GetComponent(typeof(PlayerManager));
        return teamID == player.teamID ? false : true;
    }

    // 受け判定
    private bool IsHitReceiveCollision() {
        // A 3D distance test with a widened radius: receive_coll_radius 1 gives 1.25 + 0.11 =
        // 1.36.
        float radius = _Param.receive_coll_radius * 1.25f + 0.11f;
        float dist = Vector3.Distance ( _BallMng.Position, _Position );
        return dist < radius;
    }
    // スマッシュ判定
    private bool IsHitSmashCollision() {
        // Sphere of smash_coll_radius centred smash_coll_height above the player's feet.
        Vector3 pos = new Vector3(_Position.x, _Position.y + _Param.smash_coll_height, _Position.z);
        return Vector3.Distance( _BallMng.Position, pos ) < _Param.smash_coll_radius;
    }
    // スマッシュチャージ判定
    private bool IsHitSmashChargeCollision() {
        // Horizontal distance only, plus a minimum ball height: a vertical cylinder above the
        // smash height.
        Vector3 pos = new Vector3 ( _Position.x, 0, _Position.z );
        Vector3 ballpos = new Vector3(_BallMng.Position.x, 0, _BallMng.Position.z);
        return Vector3.Distance ( pos, ballpos ) < _Param.smash_coll_radius &&
               _BallMng.Position.y > _Param.smash_coll_height;
    }

    private bool IsPlunge() {
        return animType == AnimType.PLUNGE_F;
    }

    private bool IsSpShot() {
        // Needs at least one stock and the SPECIAL bit this frame.
        return 0 < _SpecialShotStock && (_ControlFlag & CtrlFlg.SPECIAL) != 0;
    }

    private void ActionServe() {
        PlayAnim( AnimType.SERVE_SHOT );
        _SoundMng.PlayCharaVoice( _CharaID, SNDID.CHR_VOICE.SWING01, 1f );
        // Only the player team's serves are counted for missions.
        if( teamID == (int)MatchConfig.TeamID.Player ) {
            MissionUtility.AddCount( CountType.SERVE, 1 ); 
        } else {
            // Nothing
        }
    }
    private void ActionReceive( bool is_voice = true ) {
        // Ignored while already swinging, so repeated calls cannot restart the clip.
        if( IsSwing() ) {
            return;
        }
        PlayAnim( AnimType.SWING );
        if( is_voice == true ) {
            // An even roll from 0–99 picks the first swing voice, so each voice plays on 50 of the
            // 100 values.
            int voice = UnityEngine.Random.Range( 0, 100 );
            if( ( voice % 2 ) == 0 ) {
                _SoundMng.PlayCharaVoice( _CharaID, SNDID.CHR_VOICE.SWING01, 1f );
            } else {
                _SoundMng.PlayCharaVoice( _CharaID, SNDID.CHR_VOICE.SWING02, 1f );
            }
        } else {
            // Nothing
        }

        if( teamID == (int)MatchConfig.TeamID.Player ) {
            MissionUtility.AddCount( CountType.SWING, 1 );
        } else {
            // Nothing
        }

        // For the CPU, with the difficulty's probability, the next movement is slowed by a random
        // factor between that difficulty's minimum and 1; otherwise the factor is 1. Rally mode
        // always uses Master values, and any other level gives 1. The factor lasts until the next
        // swing or Ready.
        if( _IsCPU == true ) {
            float result = UnityEngine.Random.Range(0f, 1f);
            float rate = 1f;
            float prob = 1f;
            int level = PLYENV.noMode == PLYENV.Mode.Rally ? (int)PLYENV.DifficultId.Master : PLYENV.settingClass;
            switch ( level ) {
                case (int)PLYENV.DifficultId.Rookie: rate = UnityEngine.Random.Range( _MatchMng._DifficultMoveRate.x, 1f ); prob = _MatchMng._DifficultMoveProb.x; break;
                case (int)PLYENV.DifficultId.Celeb: rate = UnityEngine.Random.Range( _MatchMng._DifficultMoveRate.y, 1f ); prob = _MatchMng._DifficultMoveProb.y; break;
                case (int)PLYENV.DifficultId.Master: rate = UnityEngine.Random.Range( _MatchMng._DifficultMoveRate.z, 1f ); prob = _MatchMng._DifficultMoveProb.z; break;
            }
            _DefMoveRate = result < prob ? rate : 1f;
        }
    }
    private void ActionPlunge( Plunge.Type type ) {
        // The dash direction follows the default facing, not the current turn.
        GetPlunge().Start( _Position, type, _DefaultRotation );
        _SoundMng.PlayCharaVoice( _CharaID, SNDID.CHR_VOICE.JUMP, 1f );
    }
    private void ActionSmash() {
        PlayAnim( AnimType.SMASH_SHOT );
        _SoundMng.PlayCharaVoice( _CharaID, SNDID.CHR_VOICE.SMASH, 1f );
        // The shot itself happens later in UpdatePlay, which calls StartSmash when this flag is
        // set and the ball is in reach.
        isSmash = true;
    }
    /// <summary>
    /// Starts a special return. With skipping on it just swings and plays the special voice.
    /// Otherwise the ball is moved in front of the player, the facing snaps to default and the
    /// swing, charge effect and special camera start. Either way _IsSpShot makes UpdatePlay strike
    /// a special on the next swinging frame.
    /// </summary>
    private void ActionSpecial() {
        if( IsSwing() ) {
            return;
        }
        if( _MatchMng._IsSpecialSkip ) {
            ActionReceive( false );
            _SoundMng.PlayCharaVoice( _CharaID, SNDID.CHR_VOICE.SPECIAL, 1f );
        } else {
            Matrix4x4 matrix;
            Quaternion rot = Quaternion.Euler( _DefaultRotation.x, _DefaultRotation.y, _DefaultRotation.z );;
            Vector3 scale = new Vector3 ( 1, 1, 1 );
            matrix = Matrix4x4.TRS ( Position, rot, scale );

            Vector3 ballpos = _Ball.transform.position;
            ballpos = InverseTransformPoint ( ballpos );
            // Point 0.5 up and 1.2 ahead in the default-facing frame, shifted 0.5 toward the
            // ball's side; a ball straight ahead keeps x at 0.
            Vector3 target = new Vector3 ( 0,0.5f,1.2f );
            if( ballpos.x < 0 ) {
                target.x = -0.5f;
            } else  if( ballpos.x > 0 ) {
                target.x = 0.5f;
            } else {
                // Nothing
            }
            target = matrix.MultiplyPoint ( target );
            _Ball.transform.position = target;
            _BallMng.StopEffect ();

            _Rotation = _TargetRotation = _DefaultRotation;
            PlayAnim ( AnimType.SWING );

            PlayEffect ( EffectManager.PlayerID.Charge_Sp );

            _SoundMng.PlayCharaVoice ( _CharaID, SNDID.CHR_VOICE.SPECIAL, 1f );
            _MatchMng.StartSpHitCamera( Position, _DefaultRotation );
        }
        _IsSpShot = true;
        _IsUseSpShot = true;
    }

    /// <summary>
    /// Strikes the serve chosen in TOSS. The aim picks serveTarget 2 for right, 0 for left, 1
    /// otherwise.
    /// </summary>
    private void StartServe( CtrlFlg flag ) {
        if( _MatchMng.IsMatchStop() ) {
            return;
        }
        if( IsControlFlag( CtrlFlg.TARGET_R ) ) {
            targetPosition = serveTarget[2];
        } else  if( IsControlFlag( CtrlFlg.TARGET_L ) ) {
            targetPosition = serveTarget[0];
        } else {
            targetPosition = serveTarget[1];
        }

        // A very good serve needs the ball's up power strictly between -1 and 1; it raises the
        // touch rate and VS gauge, shows the icon and extends the combo, otherwise the combo is
        // recorded and reset.
        bool is_verygood = -1f < _BallMng.GetMoveUpPower() && _BallMng.GetMoveUpPower() < 1f;
        if( is_verygood ) {
            _TouchRate += _MatchMng.GetTouchAddRate( true );
            _MatchMng.AddVSGauge( teamID, _MatchMng.GetTouchAddVSGauge( true ) );
            PlayEffect ( EffectManager.PlayerID.IconVeryGoodHit );
            _TouchCombo ++;
        } else {
            UpdateTouchComboMax();
            _TouchCombo = 0;
        }
        _BallMng.TouchRate = _TouchRate;

        switch( flag ) {
            case CtrlFlg.LOB:
                // A very good serve skips the random power reduction in GetServeRate.
                _BallMng.StartSpinServe( targetPosition, GetServeRate( CtrlFlg.LOB, is_verygood, _BallMng.TouchRate ), is_verygood );
                break;
            case CtrlFlg.SLICE_S:
                _BallMng.StartSliceServe( targetPosition, GetServeRate( CtrlFlg.SLICE_S, is_verygood, _BallMng.TouchRate ), is_verygood );
                break;
            case CtrlFlg.DROP:
                _BallMng.StartTopSliceServe( targetPosition, GetServeRate( CtrlFlg.DROP, is_verygood, _BallMng.TouchRate ), is_verygood );
                break;
            case CtrlFlg.TOPSPIN:
                _BallMng.StartFlatServe( targetPosition, GetServeRate( CtrlFlg.TOPSPIN, is_verygood, _BallMng.TouchRate ), is_verygood );
                break;
        }

        // SP
        AddSpecialShotGauge( _Param.sp_gauge_add_serve, is_verygood );
        UpdateSPGaugeUI ();

        ActionServe();
        // Marking this player as the last hitter and ending the serve phase hands the return to
        // the opponent and frees this player's movement.
        _BallMng.LastReceivePlayer = gameObject;
        isEndServe = true;
    }
    /// <summary>
    /// Strikes a return. A plunge cancels the special. Answering a smash or a special without one
    /// costs a wait of 0.3 or 0.5 s, which freezes control and shows the wait icon.
    /// </summary>
    private void StartReceive( CtrlFlg flag, bool is_sp_shot, bool is_plunge ) {
        if( _MatchMng.IsMatchStop() ) {
            return;
        }
        is_sp_shot = is_plunge ? false : is_sp_shot;
        BallManager.Attr attr = BallManager.Attr.NONE;
        if( _BallMng.GetState() == BallManager.State.SMASH ) {
            if( is_sp_shot ) {
                _IsReturnSmash = true;
            } else {
                SetWait ( 0.3f, 0 );
            }
        } else  if( _BallMng.IsSpecial() ) {
            if( is_sp_shot ) {
                _IsReturnSpShot = true;
            } else {
                SetWait ( 0.5f, 0 );
            }
        } else {
            // Nothing
        }

        if( is_plunge ) {
            attr |= BallManager.Attr.PLUNGE;
        } else  if( is_sp_shot ) {
            attr |= BallManager.Attr.SPECIAL;
        } else {
            // Nothing
        }

        // For a plunge the stroke is rerolled from cumulative thresholds out of 100. The chosen
        // stroke gets 40 and the others 20, except drop, where topspin gets 15: thresholds 15, 35,
        // 55, 95, so rolls 95–99 match no branch and keep DROP, which ends up 45% likely.
        if( is_plunge ) { // プランジ
            uint topspin = 25;
            uint slice = topspin + 25;
            uint lob = slice + 25;
            uint drop = lob + 25;

            switch( flag ) {
                case CtrlFlg.TOPSPIN:
                    topspin = 40;
                    slice = topspin + 20;
                    lob = slice + 20;
                    drop = lob + 20;
                    break;
                case CtrlFlg.SLICE:
                    topspin = 20;
                    slice = topspin + 40;
                    lob = slice + 20;
                    drop = lob + 20;
                    break;
                case CtrlFlg.LOB:
                    topspin = 20;
                    slice = topspin + 20;
                    lob = slice + 40;
                    drop = lob + 20;
                    break;
                case CtrlFlg.DROP:
                    topspin = 15;
                    slice = topspin + 20;
                    lob = slice + 20;
                    drop = lob + 40;
                    break;
            }
            uint hit = (uint)UnityEngine.Random.Range(0, 100);
            if( hit < topspin ) {
                flag = CtrlFlg.TOPSPIN;
            } else  if( hit < slice ) {
                flag = CtrlFlg.SLICE;
            } else  if( hit < lob ) {
                flag = CtrlFlg.LOB;
            } else  if( hit < drop ) {
                flag = CtrlFlg.DROP;
            }
        }

        // AI
        _TouchResult = TouchResult.None;
        // The CPU grade is random: rolls 0–29 are VeryGood, 30–79 Good, 80–99 None. A human is
        // graded by timing, and a plunge is always None.
        if (_IsCPU == true) {
            int prob = UnityEngine.Random.Range(0, 100);
            if (prob < 30) {
                _TouchResult = TouchResult.VeryGood;
            } else  if (prob < 80) {
                _TouchResult = TouchResult.Good;
            }
        } else {
            _TouchResult = GetTouchResult();
        }

        _TouchResult = is_plunge ? TouchResult.None : _TouchResult;

        // An ungraded return records and resets the combo; any grade extends it.
        if( _TouchResult == TouchResult.None ) {
            UpdateTouchComboMax();
            _TouchCombo = 0;
        } else {
            _TouchCombo ++;
        }
        if( _IsCPU == false ) {
            MonoBehaviourSingleton<UIManager>.I.SetCombo ( _TouchCombo );
        } else {
            // Nothing
        }

        float touch_rate = 1f;
        // With an empty VS gauge the return becomes a smashable lob without special, at base power
        // 1, and the gauge gets the very-good amount. Otherwise the grade adds rate, attributes
        // and gauge, and the accumulated _TouchRate becomes the ball's power factor.
        if( _MatchMng.GetVSGauge( teamID) <= 0f )
        {
            flag = CtrlFlg.LOB;
            attr |= BallManager.Attr.OK_SMASH;
            attr &= ~BallManager.Attr.SPECIAL;
            is_sp_shot = false;
            _MatchMng.AddVSGauge ( teamID, _MatchMng.GetTouchAddVSGauge( true ) );
        } else {
            switch( _TouchResult ) {
                case TouchResult.Good:
                    PlayEffect ( EffectManager.PlayerID.IconGoodHit );
                    _TouchRate += _MatchMng.GetTouchAddRate ( false );
                    attr |= BallManager.Attr.GOOD;
                    _MatchMng.AddVSGauge ( teamID, _MatchMng.GetTouchAddVSGauge( false ) );
                    break;
                case TouchResult.VeryGood:
                    PlayEffect ( EffectManager.PlayerID.IconVeryGoodHit );
                    _TouchRate += _MatchMng.GetTouchAddRate ( true );
                    attr |= BallManager.Attr.VERY_GOOD;
                    _MatchMng.AddVSGauge ( teamID, _MatchMng.GetTouchAddVSGauge( true ) );
                    break;
            }
            touch_rate = _TouchRate;
        }
        _BallMng.TouchRate = touch_rate;

        // Curve strength for slices; CalcCurve scales and signs it.
        float dest_pow = 1f;
        switch( flag ) {
            // Each stroke either spends a stock for a special or adds its gauge gain. With
            // is_verygood false the gain is scaled by this return's grade: 0.5 for None, 0.8 for
            // Good, 1.0 for VeryGood.
            default:
            case CtrlFlg.TOPSPIN:
                _BallMng.StartTopSpin(
                    GetTargetPos( CtrlFlg.TOPSPIN, is_plunge, is_sp_shot ),
                    GetReceiveRate( CtrlFlg.TOPSPIN, is_sp_shot, _BallMng.TouchRate ),
                    attr );
                if( is_sp_shot ) {
                    SubSpecialShotStock();
                } else {
                    AddSpecialShotGauge( _Param.sp_gauge_add_top, false );
                }
                break;
            case CtrlFlg.SLICE:
                CalcCurve( ref dest_pow, flag );
                _BallMng.StartSlice(
                    GetTargetPos( CtrlFlg.SLICE, is_plunge, is_sp_shot ),
                    GetReceiveRate( CtrlFlg.SLICE, is_sp_shot, _BallMng.TouchRate ),
                    dest_pow, attr );
                if( is_sp_shot ) {
                    SubSpecialShotStock();
                } else {
                    AddSpecialShotGauge( _Param.sp_gauge_add_slice, false );
                }
                break;
            case CtrlFlg.LOB:
                // A plunged lob is also marked as smashable.
                if( is_plunge ) {
                    attr |= BallManager.Attr.OK_SMASH;
                }
                _BallMng.StartLob(
                    GetTargetPos( CtrlFlg.LOB, is_plunge, is_sp_shot ),
                    GetReceiveRate( CtrlFlg.LOB, is_sp_shot, _BallMng.TouchRate ),
                    attr );
                if( is_sp_shot ) {
                    SubSpecialShotStock();
                } else {
                    AddSpecialShotGauge( _Param.sp_gauge_add_lob, false );
                }
                break;
            case CtrlFlg.DROP:
                _BallMng.StartDrop(
                    GetTargetPos( CtrlFlg.DROP, is_plunge, is_sp_shot ),
                    GetReceiveRate( CtrlFlg.DROP, is_sp_shot, _BallMng.TouchRate ),
                    attr );
                if( is_sp_shot ) {
                    SubSpecialShotStock();
                } else {
                    AddSpecialShotGauge( _Param.sp_gauge_add_drop, false );
                }
                break;
            // Left and right slices use the slice target and power and differ only in the curve
            // sign.
            case CtrlFlg.SLICE_L:
                CalcCurve( ref dest_pow, flag );
                _BallMng.StartSlice(
                    GetTargetPos( CtrlFlg.SLICE, is_plunge, is_sp_shot ),
                    GetReceiveRate( CtrlFlg.SLICE, is_sp_shot, _BallMng.TouchRate ),
                    dest_pow, attr );
                if( is_sp_shot ) {
                    SubSpecialShotStock();
                } else {
                    AddSpecialShotGauge( _Param.sp_gauge_add_slice, false );
                }
                break;
            case CtrlFlg.SLICE_R:
                CalcCurve( ref dest_pow, flag );
                _BallMng.StartSlice(
                    GetTargetPos( CtrlFlg.SLICE, is_plunge, is_sp_shot ),
                    GetReceiveRate( CtrlFlg.SLICE, is_sp_shot, _BallMng.TouchRate ),
                    dest_pow, attr );
                if( is_sp_shot ) {
                    SubSpecialShotStock();
                } else {
                    AddSpecialShotGauge( _Param.sp_gauge_add_slice, false );
                }
                break;
        }
        UpdateSPGaugeUI ();
        _BallMng.LastReceivePlayer = gameObject;

        // Clearing the shot bits, or CHARGE after a plunge, stops the next frame's carry-over from
        // striking the same return again.
        if( is_plunge ) {
            _ControlFlag &= ~CtrlFlg.CHARGE;
        } else {
            _ControlFlag &= ~CtrlFlg.SWING;
        }
    }
    
    /// <summary>
    /// Gauge gain here uses the grade left from the last return; the smash aims with topspin depth.
    /// </summary>
    private void StartSmash() {
        AddSpecialShotGauge( _Param.sp_gauge_add_smash, false );
        UpdateSPGaugeUI ();
        _BallMng.TouchRate = _TouchRate;
        _BallMng.StartSmash(
            GetTargetPos( CtrlFlg.SMASH, false, false ),
            GetReceiveRate(CtrlFlg.SMASH, false, _BallMng.TouchRate) );
        _BallMng.LastReceivePlayer = gameObject;
        _ControlFlag &= ~CtrlFlg.SWING;
    }

    /// <summary>
    /// Both shorter overloads pass rate 1, which the three-argument form does not use.
    /// </summary>
    private void PlayAnim(AnimType anim_type, RunType run_type){
        PlayAnim ( anim_type, run_type, 1f );
    }
    private void PlayAnim(AnimType anim_type) {
        PlayAnim ( anim_type, RunType.NONE, 1f );
    }
    /// <summary>
    /// Entry guard: while SWING only an idle may replace it, so a swing is never cut by walking;
    /// WIN and LOSE accept nothing until Show or Hide reset the state. Most cases return when
    /// already in the requested state. animType is updated even when playAnim declines because the
    /// clip is already playing.
    /// </summary>
    private void PlayAnim(AnimType anim_type, RunType run_type, float rate) {
        switch( animType ) {
            case AnimType.SWING:
                if( anim_type != AnimType.SERVE_IDLE && anim_type != AnimType.STAND_IDLE ) {
                    return;
                }
                break;
            case AnimType.WIN:
            case AnimType.LOSE:
                return;
        }

        switch ( anim_type) {
            case AnimType.SERVE_IDLE:
                if( anim_type == animType ) {
                    return;
                }
                playAnim ( "MTN_00_SERVE_IDOL" );
                break;
            case AnimType.SERVE_MOVE:
                if (anim_type == animType && run_type == runType) {
                    return;
                }
                playAnim("MTN_00_SERVE_MOVE");
                break;
            case AnimType.SERVE_TOSS:
                playAnim("MTN_00_SERVE_TOSS");
                break;
            case AnimType.SERVE_SHOT:
                playAnim("MTN_00_SERVE_SHOT");
                break;
            case AnimType.STAND_IDLE:
                if ( anim_type == animType ) {
                    return;
                }
                playAnim("MTN_00_STAND_IDOL");
                break;
            case AnimType.STAND_MOVE:
                if( anim_type == animType ) {
                    return;
                }
                playAnim ( "MTN_00_STAND_MOVE" );
                break;
            case AnimType.SWING:
                if( anim_type == animType ) {
                    return;
                }
                // The ball's side in the player's frame picks the clip: negative x plays the
                // backhand, otherwise the forehand.
                Vector3 localBall = InverseTransformPoint(_BallMng.Position);
                if( localBall.x < 0 ) {
                    playAnim ( "MTN_00_BACK_SHOT" );
                } else {
                    playAnim ( "MTN_00_FORE_SHOT" );
                }
                break;
            case AnimType.SMASH_CHARGE:
                if( anim_type == animType ) {
                    return;
                }
                playAnim ( "MTN_00_SMASH_CHARGE" );
                break;
            case AnimType.SMASH_SHOT:
                if( anim_type == animType ) {
                    return;
                }
                playAnim ( "MTN_00_SMASH_SHOT" );
                break;
            case AnimType.PLUNGE_F:
                playAnim ( "MTN_00_DIVE_FRONT" );
                break;

            case AnimType.WIN:
                playAnim ( "MTN_00_WIN00" );
                break;
            case AnimType.LOSE:
                playAnim ( "MTN_00_LOSE00" );
                break;
        }

        this.animType = anim_type;
        this.runType = run_type;
    }

    /// <summary>
    /// Restarting a clip that is already playing is skipped, so its speed and time are kept. Speed
    /// is game speed times _TouchRate, so well-timed play also speeds up motions.
    /// </summary>
    private void playAnim( string name ) {
        if( _Animation.IsPlaying( name ) ){
            return;
        }
        _NowAnimation = name;
        _NowAnimSpeed = _MatchMng.GetGameSpeed () * _TouchRate;
        _Animation[_NowAnimation].speed = _NowAnimSpeed;
        _Animation.Play(_NowAnimation);
    }

    // アニメ速度調整
    private void SetAnimSpeed (float rate){
        // Applies to the current clip, so some clip must have been started first; Ready calls
        // PlayAnim before this.
        _NowAnimSpeed = _MatchMng.GetGameSpeed () * rate;
        _Animation[_NowAnimation].speed = _NowAnimSpeed;
    }

    private float GetAnimTime( string name ) {
        // Elapsed seconds of the named clip's state.
        return _Animation [name].time;
    }
    private float GetAnimRate ( string name ) {
        // Elapsed time as a fraction of the clip length; the serve code compares it with 0.2, 0.4
        // and 0.6.
        return _Animation [name].time / _Animation [name].length;
    }

    /// <summary>
    /// Fetches the slot's positions, facing and serve aims from CourtManager, then readies the
    /// player.
    /// </summary>
    public void Ready( CourtManager.Area area, CourtManager.Side side, int pos, bool is_server ) {
        CourtManager court_mng = (CourtManager)_MatchMng.Court.GetComponent(typeof(CourtManager));
        Ready ( court_mng.GetDefaultPos ( (int)area, (int)side, pos ),
                court_mng.GetServePos ( (int)area, (int)side ),
                court_mng.GetDefaultRot( (int)area ),
                court_mng.GetServeTargetPos ( (int)area, (int)side ), is_server );

    }

    /// <summary>
    /// Resets a player for a new point. It starts at the serve position for its area and side,
    /// while def_pos becomes defaultPosition; tar must hold at least three aims. The server starts
    /// in serve idle and the others in stand idle, unless a WIN or LOSE state blocks PlayAnim.
    /// </summary>
    private void Ready( Vector3 def_pos, Vector3 pos, Vector3 rot, Vector3[] tar, bool is_server ) {
        ResetTouchInfo();
        defaultPosition = def_pos;
        _Position = pos;
        _Rotation = _TargetRotation = _DefaultRotation = rot;
        serveTarget[ 0 ] = tar[ 0 ];
        serveTarget[ 1 ] = tar[ 1 ];
        serveTarget[ 2 ] = tar[ 2 ];
        isServer = is_server;
        isEndServe = !isServer;

        StopEffect ();

        SetPosition( _Position );
        SetRotation (_Rotation);
        if( isEndServe == false ) {
            PlayAnim( AnimType.SERVE_IDLE );
        } else {
            PlayAnim(AnimType.STAND_IDLE);
        }
        SetAnimSpeed ( 1f );
        _DefMoveRate = 1f;
    }

    /// <summary>
    /// Converts a world point into the frame of the staged position and default facing, at unit
    /// scale. Facing yaw 180 at (0, 0, -10): world (1, 0, -8) becomes local (-1, 0, -2), behind the
    /// player.
    /// </summary>
    Vector3 InverseTransformPoint(Vector3 pos){
        Matrix4x4 matrix = Matrix4x4.identity;

        Quaternion rot = Quaternion.Euler( _DefaultRotation.x, _DefaultRotation.y, _DefaultRotation.z );
        matrix.SetTRS ( _Position, rot, new Vector3 ( 1, 1, 1 ) );
        matrix = matrix.inverse;

        return matrix.MultiplyPoint ( pos );
    }
    /// <summary>
    /// Same frame as InverseTransformPoint but without translation, for directions.
    /// </summary>
    Vector3 InverseTransformDirection( Vector3 dir ) {
        Matrix4x4 matrix = Matrix4x4.identity;

        Quaternion rot = Quaternion.Euler( _DefaultRotation.x, _DefaultRotation.y, _DefaultRotation.z );
        matrix.SetTRS ( new Vector3 ( 0,0,0 ), rot, new Vector3 ( 1, 1, 1 ) );
        matrix = matrix.inverse;

        return matrix.MultiplyVector ( dir );
    }

    /// <summary>
    /// Serve power is game speed × touch rate, then reduced by a random factor for the chosen serve
    /// unless it was very good.
    /// </summary>
    private float GetServeRate ( CtrlFlg type, bool is_best, float touch_rate ) {
        float rate = _MatchMng.GetGameSpeed () * touch_rate;
        switch( type ) {
            case CtrlFlg.LOB:
                CalcServeSpin ( ref rate, is_best );
                break;
            case CtrlFlg.SLICE_S:
                CalcServeSlice ( ref rate, is_best );
                break;
            case CtrlFlg.DROP:
                CalcServeTopSlice ( ref rate, is_best );
                break;
            case CtrlFlg.TOPSPIN:
                CalcServeFlat ( ref rate, is_best );
                break;
        }
        return rate;
    }
    /// <summary>
    /// Return power is game speed × touch rate, times the stroke's special rate when special, times
    /// a random factor. Kinds not listed keep the base rate.
    /// </summary>
    private float GetReceiveRate( CtrlFlg type, bool is_sp, float touch_rate ) {
        float rate = _MatchMng.GetGameSpeed () * touch_rate;
        switch( type ) {
            case CtrlFlg.TOPSPIN:
                CalcReceiveTopSpin ( ref rate, is_sp );
                break;
            case CtrlFlg.SLICE:
                CalcReceiveSlice( ref rate, is_sp );
                break;
            case CtrlFlg.LOB:
                CalcReceiveLob ( ref rate, is_sp );
                break;
            case CtrlFlg.DROP:
                CalcReceiveDrop( ref rate, is_sp );
                break;
            case CtrlFlg.SMASH:
                CalcReceiveSmash( ref rate );
                break;
        }
        return rate;
    }
    /// <summary>
    /// Builds the landing point. Without an aim bit, or for a plunge, it mirrors the ball's x if
    /// that lies within ±receiveLRMAX_S, or else picks a random x in that range.
    /// </summary>
    private Vector3 GetTargetPos( CtrlFlg flag, bool is_front, bool is_sp ) {
        Vector3 pos = Vector3.zero;
        float ctrl_angle = 0f;
        switch( flag ) {
            case CtrlFlg.TOPSPIN: case CtrlFlg.SMASH:
                // The target depth comes from the stroke's _ReceivePrm entry (smash uses topspin's).
                // It is signed to land on the side of z = 0 opposite the player.
                pos.z = _Position.z >= 0 ? -_BallMng._ReceivePrm[ (int)BallManager.ReceivePrmID.TOPSPIN ].target_z : _BallMng._ReceivePrm[ (int)BallManager.ReceivePrmID.TOPSPIN ].target_z;
                // Half the character's control angle limits how far the aimed shot may swing
                // sideways.
                ctrl_angle = GetCtrlAngleTopSpin () * 0.5f;
                break;
            case CtrlFlg.SLICE:
                pos.z = _Position.z >= 0 ? -_BallMng._ReceivePrm[ (int)BallManager.ReceivePrmID.SLICE ].target_z : _BallMng._ReceivePrm[ (int)BallManager.ReceivePrmID.SLICE ].target_z;
                ctrl_angle = GetCtrlAngleSlice () * 0.5f;
                break;
            case CtrlFlg.LOB:
                pos.z = _Position.z >= 0 ? -_BallMng._ReceivePrm[ (int)BallManager.ReceivePrmID.LOB ].target_z : _BallMng._ReceivePrm[ (int)BallManager.ReceivePrmID.LOB ].target_z;
                ctrl_angle = GetCtrlAngleLob () * 0.5f;
                break;
            case CtrlFlg.DROP:
                pos.z = _Position.z >= 0 ? -_BallMng._ReceivePrm[ (int)BallManager.ReceivePrmID.DROP ].target_z : _BallMng._ReceivePrm[ (int)BallManager.ReceivePrmID.DROP ].target_z;
                ctrl_angle = GetCtrlAngleDrop () * 0.5f;
                break;
        }
        if( IsControlFlag( CtrlFlg.TARGET_L | CtrlFlg.TARGET_R ) == false ) {
            is_front = true;
        } else {
            // Nothing
        }
        if( is_front ) {
            float len = CourtManager.receiveLRMAX_S;
            if( -len < _BallMng.Position.x &&
                _BallMng.Position.x < len ) {
                pos.x = _BallMng.Position.x;
            } else {
                pos.x = UnityEngine.Random.Range ( -len, len );
            }
        } else {
            // Aimed shots head for the side line chosen by the aim bit and court half. The
            // sideways reach from the ball's x is tan(angle) × depth covered, capped at the line:
            // at 30° with 18 units of depth the reach is about 10.4, so a line closer than that is
            // used as is. Specials use 60°.
            if( is_sp ) {
                ctrl_angle = 60f;
            }
            pos.x = CourtManager.receiveLRMAX_S;
            if( IsControlFlag( CtrlFlg.TARGET_L ) ) {
                pos.x = _Position.z > 0 ? pos.x :-pos.x;
            } else  if( IsControlFlag( CtrlFlg.TARGET_R ) ) {
                pos.x = _Position.z > 0 ? -pos.x : pos.x;
            } else {
                // Nothing
            }
            float diff = Mathf.Abs ( pos.z - _BallMng.Position.z );
            float len = Mathf.Tan ( (ctrl_angle * Mathf.Deg2Rad) ) * diff;
            float tpx = _BallMng.Position.x;
            if( pos.x < 0 ) {
                tpx -= len;
                pos.x = tpx < pos.x ? pos.x : tpx;
            } else {
                tpx += len;
                pos.x = tpx > pos.x ? pos.x : tpx;
            }
        }
        return pos;
    }

    private float GetCtrlAngleTopSpin() {
        return _Param.ctrl_angle_topspin;
    }
    private float GetCtrlAngleSlice() {
        return _Param.ctrl_angle_slice;
    }
    private float GetCtrlAngleLob() {
        return _Param.ctrl_angle_lob;
    }
    private float GetCtrlAngleDrop() {
        return _Param.ctrl_angle_drop;
    }

    /// <summary>
    /// Scales the curve by spin_curve_rate. A plain slice curves negative when hit from the
    /// forehand clip, SLICE_L always negative and SLICE_R positive.
    /// </summary>
    private void CalcCurve( ref float curve, CtrlFlg flg ) {
        curve *= _Param.spin_curve_rate;
        switch( flg ) {
            case CtrlFlg.SLICE:
                curve = _NowAnimation == "MTN_00_FORE_SHOT" ? -curve : curve;
                break;
            case CtrlFlg.SLICE_L:
                curve =-curve;
                break;
            case CtrlFlg.SLICE_R:
                break;
        }
    }

    private float GetParamMoveSpeed() {
        return _Param.move_speed;
    }

    private void CalcServeSpin( ref float rate, bool is_best ) {
        // Each serve and return reducer multiplies by a random factor drawn between its min and
        // max.
        rate *= is_best ? 1f : CalcRandomRate( _Param.pow_serve_spin_max, _Param.pow_serve_spin_min );
    }

    private void CalcServeSlice( ref float rate, bool is_best ) {
        rate *= is_best ? 1f : CalcRandomRate( _Param.pow_serve_slice_max, _Param.pow_serve_slice_min );
    }

    private void CalcServeTopSlice( ref float rate, bool is_best ) {
        rate *= is_best ? 1f : CalcRandomRate( _Param.pow_serve_topslice_max, _Param.pow_serve_topslice_min );
    }
    private void CalcServeFlat( ref float rate, bool is_best ) {
        rate *= is_best ? 1f : CalcRandomRate( _Param.pow_serve_flat_max, _Param.pow_serve_flat_min );
    }
    /// <summary>
    /// The special rate is applied before the random factor; the order does not change the product.
    /// </summary>
    private void CalcReceiveTopSpin( ref float rate, bool is_special ) {
        if( is_special ) {
            rate *= _Param.sp_rate_top;
        }
        rate *= CalcRandomRate( _Param.pow_receive_topspin_max, _Param.pow_receive_topspin_min );
    }
    private void CalcReceiveSlice( ref float rate, bool is_special ) {
        if( is_special ) {
            rate *= _Param.sp_rate_slice;
        }
        rate *= CalcRandomRate( _Param.pow_receive_slice_max, _Param.pow_receive_slice_min );
    }
    private void CalcReceiveLob( ref float rate, bool is_special ) {
        if( is_special ) {
            rate *= _Param.sp_rate_lob;
        }
        rate *= CalcRandomRate( _Param.pow_receive_lob_max, _Param.pow_receive_lob_min );
    }
    private void CalcReceiveDrop( ref float rate, bool is_special ) {
        if( is_special ) {
            rate *= _Param.sp_rate_drop;
        }
        rate *= CalcRandomRate( _Param.pow_receive_drop_max, _Param.pow_receive_drop_min );
    }
    private void CalcReceiveSmash( ref float rate ) {
        rate *= CalcRandomRate( _Param.pow_receive_smash_max, _Param.pow_receive_smash_min );
    }
    /// <summary>
    /// The roll is a whole number 0–99 scaled by 0.01, so the result is min plus 0.00–0.99 of the
    /// range: max never comes out. With max 1.0 and min 0.8 the factors run from 0.8 to 0.998 in
    /// steps of 0.002.
    /// </summary>
    private float CalcRandomRate( float max, float min ) {
        float _rnd = UnityEngine.Random.Range(0,100) * 0.01f;
        return (max - min) * _rnd + min;
    }

    /// <summary>
    /// Offers a dive only when the ball is in flight, has bounced, is below plunge_height, will
    /// land outside the receive radius and cannot be reached on foot in time (distance / base move
    /// speed &gt;= hit time).
    /// </summary>
    private CtrlFlg CheckPlunge() {
        if( IsEnablePlunge() ) {
            return CtrlFlg.NONE;
        }
        if( IsSwing() ) {
            return CtrlFlg.NONE;
        }
        if( _BallMng.GetState () == BallManager.State.CATCH ||
            _BallMng.GetState () == BallManager.State.TOSS ) {
            return CtrlFlg.NONE;
        }
        if( _BallMng.GetBoundCount () <= 0 ) {
            return CtrlFlg.NONE;
        }
        if( _BallMng.Position.y > _Param.plunge_height ) {
            return CtrlFlg.NONE;
        }
        float hit_time = _BallMng.CalcGroundHitTime();
        Vector3 pos = new Vector3 (0,0,0);
        _BallMng.CalcPosition( ref pos, hit_time );
        float dist = Vector3.Distance ( pos, _Position );
        float radius = _Param.receive_coll_radius * 1.25f + 0.11f;
        if( dist < radius ) {
            return CtrlFlg.NONE;
        }
        float time = dist / GetParamMoveSpeed();
        if( time < hit_time ) {
            return CtrlFlg.NONE;
        }

        pos = InverseTransformPoint( _BallMng.Position );
        // The ball's angle in the player's frame runs 0–360, clockwise from ahead. Front dives are
        // offered only against drop balls within 30° of ahead; sides cover 45–135° for right and
        // 225–315° for left. Local (1, 0, 1) is 45°, giving PLUNGE_R.
        float rot = Mathf.Atan2( pos.x, pos.z ) * Mathf.Rad2Deg;
        rot = rot < 0 ? rot + 360 : rot;
        float fRange = 30f;
        if( (360f-fRange) <= rot && rot <= 360 ||
            0 <= rot && rot <= (0f+fRange) ) {
            if( _BallMng.GetState() == BallManager.State.DROP ) {
                return CtrlFlg.PLUNGE_F;
            }
        }
        float sRange = 45f;
        if( (90-sRange) <= rot && rot <= (90+sRange) ) {
            return CtrlFlg.PLUNGE_R;
        } else  if( (270-sRange) <= rot && rot <= (270+sRange) ) {
            return CtrlFlg.PLUNGE_L;
        } else {
            // Nothing
        }
        return CtrlFlg.NONE;
    }

    private bool IsEnablePlunge() {
        // Also true once the dive clip has stopped while the state is still PLUNGE_F, which keeps
        // control locked until the idle switch.
        return GetPlunge().IsEnable () ||
             ( IsPlunge () && !_Animation.isPlaying );
    }

    // スペシャルゲージを溜める
    private void AddSpecialShotGauge( float add, bool is_verygood ) {
        // ランリーならゲットしない
        if( _MatchMng.GetMatchMode() == PLYENV.Mode.Rally )
        {
            return;
        }
        float rate = 1.0f;
        if( !is_verygood ) {
            rate = _TouchResult == TouchResult.None ? 0.5f :
                   _TouchResult == TouchResult.Good ? 0.8f :
                   rate;
        }
        if( this == _MatchMng.MyPlayerMng )
        {
            rate *= _MatchMng._IsSPGaugeBonus ? _MatchMng._SPGaugeBonus : 1f;
        }

        _SpecialShotGauge += add * rate;
        // Reaching 100 turns into one stock and carries the rest: 95 + 10 gives a stock and 5
        // points. At the cap the gauge sits at 100. A single call converts at most once.
        if( _SpecialShotGauge >= 100 ) {
            int stock = PLYENV.GetStock();
            if( _SpecialShotStock < stock ) {
                _SpecialShotStock ++;
                _SpecialShotGauge -= 100;
            } else {
                _SpecialShotStock = stock;
                _SpecialShotGauge = 100;
            }
        } else {
            // Nothing
        }
    }
    private void SubSpecialShotStock() {
        if( _IsNoLessSpShotStock ) {
            return;
        }
        _SpecialShotStock --;
        // Stock never goes below 0.
        _SpecialShotStock = _SpecialShotStock < 0 ? 0 : _SpecialShotStock;
    }
    
    public void Show() {
        // Resetting the state to NONE is what releases a WIN or LOSE lock before the next Ready.
        animType = AnimType.NONE;
    }
    public void Hide() {
        animType = AnimType.NONE;
    }
    public void PlayWinMotion() {
        // Once WIN or LOSE is set, PlayAnim accepts nothing else until Show or Hide.
        PlayAnim ( AnimType.WIN );
        _SoundMng.PlayCharaVoice ( _CharaID, SNDID.CHR_VOICE.WIN, 1f );
    }
    public void PlayLoseMotion() {
        PlayAnim ( AnimType.LOSE );
        _SoundMng.PlayCharaVoice ( _CharaID, SNDID.CHR_VOICE.LOSE, 1f );
    }
    public void PlayIdleMotion() {
        // Ends any dash, stops sliding and resets touch speed before idling; it has no effect
        // while WIN or LOSE holds.
        GetPlunge().End ();
        moveSpeed = 0;
        moveDirection = Vector3.zero;
        _TouchRate = 1f;
        PlayAnim( AnimType.STAND_IDLE );
    }

    public void PlayWinEffect() {
        PlayEffect ( EffectManager.PlayerID.Win );
    }

    private void UpdateSPGaugeUI() {
        // The gauge goes to the UI as a 0–1 fraction; team ids other than 0 and 1 update nothing.
        switch( teamID ) {
            case 0:
                MonoBehaviourSingleton<UIManager>.Instance.SetPower1P( _SpecialShotGauge / 100f );
                MonoBehaviourSingleton<UIManager>.Instance.SetSpecial1p( _SpecialShotStock );
                break;
            case 1:
                MonoBehaviourSingleton<UIManager>.Instance.SetPower2P( _SpecialShotGauge / 100f );
                MonoBehaviourSingleton<UIManager>.Instance.SetSpecial2p( _SpecialShotStock );
                break;
        }
    }



    // プランジ用クラス
    private class Plunge {
        /// <summary>
        /// Stroke bits sit in the low nibble and direction bits above them; a plunge combines one
        /// of each.
        /// </summary>
        public enum Type {
            NONE        = 0x00000000,
            TOPSPIN     = 0x00000001,
            SLICE       = 0x00000002,
            LOB         = 0x00000004,
            DROP        = 0x00000008,
            FRONT       = 0x00000010,
            LEFT        = 0x00000020,
            RIGHT       = 0x00000040,

        };

        private Type type;
        private bool isEnable;
        private bool isEffect;
        private float nowValue;
        private float plungeDist;
        private float plungeTime;
        private Vector3 start;
        private Vector3 end;
        private Vector3 now;
        private Vector3 move;

        public Plunge( float _dist, float _time ) {
            type = Type.NONE;
            isEnable = false;
            isEffect = false;
            nowValue = 0f;
            plungeDist = _dist;
            plungeTime = _time;
        }

        /// <summary>
        /// Flattens the start to y = 0. The direction is taken in the order front, left, right and
        /// turned by the given facing; a type with no direction gives a zero vector, so end equals
        /// start.
        /// </summary>
        public void Start( Vector3 _pos, Type _type, Vector3 _rot ) {
            type = _type;

            start = _pos;
            start.y = 0f;
            Vector3 dir = Vector3.zero;
            if( ( type & Type.FRONT ) != 0 ) {
                dir.Set( 0, 0, 1 );
            } else  if( ( type & Type.LEFT ) != 0 ) {
                dir.Set( -1, 0, 0 );
            } else  if( ( type & Type.RIGHT ) != 0 ) {
                dir.Set( 1, 0, 0 );
            } else {
                // Nothing
            }

            Matrix4x4 matrix = Matrix4x4.identity;
            Quaternion rot = Quaternion.Euler( _rot.x, _rot.y, _rot.z );;
            matrix.SetTRS ( new Vector3 ( 0,0,0 ), rot, new Vector3 ( 1, 1, 1 ) );
            dir = matrix.MultiplyVector ( dir );

            end = dir.normalized * plungeDist + start;
            end.y = 0;
            now = start;
            move = Vector3.zero;
            nowValue = 0f;
            isEffect = false;
            isEnable = true;
        }

        public void End() {
            type = Type.NONE;
            isEnable = false;
        }

        /// <summary>
        /// Progress grows by delta / plungeTime up to 1; the call after it reaches 1 disables the
        /// dash.
        /// </summary>
        public void Update( float delta ) {
            if( isEnable == false ) {
                return;
            }
            if( nowValue >= 1f ) {
                type = Type.NONE;
                isEnable = false;
                return;
            }
            nowValue += (1/plungeTime) * delta;
            nowValue = nowValue > 1f ? 1f : nowValue;
            // The eased fraction is 1 - 2^(-10t): at t = 0.5 it is about 0.969 and at t = 1 about
            // 0.999, so a 3-unit dash ends about 2.997 from its start.
            float rate = easeOutExpo(0f, 1f, nowValue);

            Vector3 _pos = Vector3.zero;
            _pos = Vector3.Lerp( start, end, rate );
            move = _pos - now;
            now = _pos;
        }

        public Vector3 GetMoveVector() {
            // y is forced to 0 so a dash never lifts or drops the player.
            move.y = 0;
            return move;
        }
        public Type GetPlungeType() {
            return type;
        }
        public bool IsEnable() {
            return isEnable;
        }
        public bool IsEffect() {
            return isEffect;
        }
        /// <summary>
        /// Returns start + (end - start) × (1 - 2^(-10 × value)): value 0 gives start and value 1
        /// about 0.999 of the way.
        /// </summary>
        public float easeOutExpo(float _start, float _end, float _value){
            _end -= _start;
            return _end * (-Mathf.Pow(2, -10 * _value / 1) + 1) + _start;
        }
        /// <summary>
        /// Marks the dive effect as started so UpdatePlunge plays it once per dash; Start clears
        /// it.
        /// </summary>
        public void OnEffect () {
            isEffect = true;
        }
    }
}
