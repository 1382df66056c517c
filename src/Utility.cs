/*
 * Holds small shared helpers and plain data types. Add and Sub change a value in place and clamp
 * it to one bound, and Exchange swaps two variables. The rest are field-only structs and enums for
 * AI tuning, court, shot and camera settings, dialog and mission ids, and sound ids. The structs
 * and enums have no methods. SNDID.SYS_VOICE is laid out so score code can reach a clip by
 * arithmetic, which makes its member order part of its contract.
 */
using UnityEngine;


// ユーティリティ
public class Utility{
	// 加算・最大
	public static void Add(ref int src, int add, int max){
		// Clamps only from above: src 8, add 5, max 10 leaves 10, while a negative add can lower
		// src without limit. In the default unchecked context an int sum past int.MaxValue wraps
		// negative and passes the clamp unchanged.
		src += add;
		src = src > max ? max : src;
	}
	public static void Add(ref float src, float add, float max){
		// A float overflow gives infinity, which is then clamped to max; NaN fails the comparison
		// and stays NaN.
		src += add;
		src = src > max ? max : src;
	}
	// 減算・最小
	public static void Sub(ref int src, int sub, int min){
		// Clamps only from below: src 3, sub 5, min 0 gives 0. Unchecked int underflow wraps
		// positive before the comparison.
		src -= sub;
		src = src < min ? min : src;
	}
	public static void Sub(ref float src, float sub, float min){
		src -= sub;
		src = src < min ? min : src;
	}
	// 交換
	public static void Exchange(ref int src1, ref int src2){
		// Swaps through a temporary; passing the same variable twice leaves it unchanged.
		int tmp = src1;
		src1 = src2;
		src2 = tmp;
	}
	public static void Exchange(ref float src1, ref float src2){
		float tmp = src1;
		src1 = src2;
		src2 = tmp;
	}
}

/// <summary>
/// AIChargeParam_ and AIChargeParam__ share this layout, but they are distinct types, so one cannot
/// be assigned to another without copying field by field.
/// </summary>
public struct AIChargeParam
{
	public int		charge_rand_cnt_min;
	public int		charge_rand_cnt_max;
}
public struct AIChargeParam_
{
	public int		charge_rand_cnt_min;
	public int		charge_rand_cnt_max;
}
public struct AIChargeParam__
{
	public int		charge_rand_cnt_min;
	public int		charge_rand_cnt_max;
}
public struct AIReceiveParam
{
	/// <summary>
	/// Twelve ints in top, slice, lob and drop groups, each with _l, _c and _r; the _ and __
	/// variants repeat this layout as separate types.
	/// </summary>
	public int		top_l;
	public int		top_c;
	public int		top_r;
	public int		slice_l;
	public int		slice_c;
	public int		slice_r;
	public int		lob_l;
	public int		lob_c;
	public int		lob_r;
	public int		drop_l;
	public int		drop_c;
	public int		drop_r;
}
public struct AIReceiveParam_
{
	public int		top_l;
	public int		top_c;
	public int		top_r;
	public int		slice_l;
	public int		slice_c;
	public int		slice_r;
	public int		lob_l;
	public int		lob_c;
	public int		lob_r;
	public int		drop_l;
	public int		drop_c;
	public int		drop_r;
}
public struct AIReceiveParam__
{
	public int		top_l;
	public int		top_c;
	public int		top_r;
	public int		slice_l;
	public int		slice_c;
	public int		slice_r;
	public int		lob_l;
	public int		lob_c;
	public int		lob_r;
	public int		drop_l;
	public int		drop_c;
	public int		drop_r;
}
public struct AIServeParam
{
	/// <summary>
	/// Same twelve-field shape as AIReceiveParam, with flat, slice, spin and top groups.
	/// </summary>
	public int		flat_l;
	public int		flat_c;
	public int		flat_r;
	public int		slice_l;
	public int		slice_c;
	public int		slice_r;
	public int		spin_l;
	public int		spin_c;
	public int		spin_r;
	public int		top_l;
	public int		top_c;
	public int		top_r;
}
public struct AIServeParam_
{
	public int		flat_l;
	public int		flat_c;
	public int		flat_r;
	public int		slice_l;
	public int		slice_c;
	public int		slice_r;
	public int		spin_l;
	public int		spin_c;
	public int		spin_r;
	public int		top_l;
	public int		top_c;
	public int		top_r;
}
public struct AIServeParam__
{
	public int		flat_l;
	public int		flat_c;
	public int		flat_r;
	public int		slice_l;
	public int		slice_c;
	public int		slice_r;
	public int		spin_l;
	public int		spin_c;
	public int		spin_r;
	public int		top_l;
	public int		top_c;
	public int		top_r;
}
public struct AISpShotParam
{
	/// <summary>
	/// Two use_prob_ values followed by three pos_ values, repeated exactly in both variants.
	/// </summary>
	public int		use_prob_n;
	public int		use_prob_c;
	public int		pos_f;
	public int		pos_c;
	public int		pos_b;
}
public struct AISpShotParam_
{
	public int		use_prob_n;
	public int		use_prob_c;
	public int		pos_f;
	public int		pos_c;
	public int		pos_b;
}
public struct AISpShotParam__
{
	public int		use_prob_n;
	public int		use_prob_c;
	public int		pos_f;
	public int		pos_c;
	public int		pos_b;
}
public struct AI_D_MoveParam
{
	/// <summary>
	/// Five int panel_ fields, then three float rates.
	/// </summary>
	public int		panel_0;
	public int		panel_1;
	public int		panel_2;
	public int		panel_3;
	public int		panel_4;
	public float	near_rate;
	public float	far_rate;
	public float	same_rate;
}
public struct BGM
{
	/// <summary>
	/// Copying this struct duplicates the timing and volume floats, but m_Source still refers to
	/// the same AudioSource object, because AudioSource is a reference type.
	/// </summary>
	public AudioSource	m_Source;
	public float			m_FOutTime;
	public float			m_FInTime;
	public float			m_FStart;
	public float			m_Volume;
}

public enum ContentType
{
	/// <summary>
	/// Values run 0–3 in declaration order.
	/// </summary>
	CHARACTOR 		= 0,
	COURT			,
	COURT_LIMITED	,
	COSTUME			,
}
public enum CountType {
	/// <summary>
	/// Values run 0–10 in declaration order, so POINT_LOB is 10 instead of following POINT_SPECIAL
	/// at 7.
	/// </summary>
	PLAY				,	// プレー回数
	WIN					,	// 勝利回数
	POINT				,	// ポイント獲得数
	POINT_TOPSPIN		,	// ポイント獲得数（トップスピン）
	POINT_SLICE			,	// ポイント獲得数（スライス）
	POINT_DROP			,	// ポイント獲得数（ドロップ）
	POINT_SMASH			,	// ポイント獲得数（スマッシュ）
	POINT_SPECIAL		,	// ポイント獲得数（スペシャル）
	SERVE				,	// サーブ回数
	SWING				,	// スイング回数
	POINT_LOB			,	// ポイント獲得数（ロブ）
};
public struct CourtParam
{
	/// <summary>
	/// Paired _min/_max floats bound x and z for player movement and for the ball.
	/// </summary>
	public float move_area_x_min;
	public float move_area_x_max;
	public float move_area_z_min;
	public float move_area_z_max;
	public float ball_area_x_min;
	public float ball_area_x_max;
	public float ball_area_z_min;
	public float ball_area_z_max;
	
	public float ball_bound_sp;
	public float ball_bound_up;
}
public enum Dialog_Button{
	/// <summary>
	/// NONE is −1 so it differs from every real button; YES and NO continue after OK as 2 and 3.
	/// </summary>
	NONE  = -1,
	CLOSE = 0,
	OK    = 1,
	YES		,
	NO		,
}
public enum Dialog_ID {
	/// <summary>
	/// Real dialogs run 0–17, from CHARA_RELEASE to SP_FAILED_RESTORE.
	/// </summary>
	NONE					= -1,
	CHARA_RELEASE			=  0,
	HELP					,
	HELP_PLAY				,
	MYDATA					,
	
	MISSION_CLEAR			,
	
	EFFECT_RELEASE			,
	SPECIAL_RELEASE			,

	CHECK_RESTORE			,
	SUCCESS_BUY				,
	FALED_BUY				,
	SUCCESS_RESTORE			,
	ALLREADY_PURCHASE		,
	SP_FAILED_INIT			,
	SP_CHECK_BUY			,
	SP_NOTENOUGH			,
	SP_FAILED_BUY			,
	SP_SUCCESS_BUY			,
	SP_FAILED_RESTORE		,
};

public struct DropParam
{
	public float	sp_rate_dist;
	public float	sp_rate_min;
	public float	sp_rate_max;
}
public struct EventCamera2Seq
{
	/// <summary>
	/// Places the camera by target point, distance and rotation; EventCameraSeq below uses a
	/// position instead, and both end with fovy and time.
	/// </summary>
	public float	tar_x;
	public float	tar_y;
	public float	tar_z;
	public float	dist;
	public float	rot_x;
	public float	rot_y;
	public float	rot_z;
	public float	fovy;
	public float	time;
}
public struct EventCameraSeq
{
	public float	pos_x;
	public float	pos_y;
	public float	pos_z;
	public float	rot_x;
	public float	rot_y;
	public float	rot_z;
	public float	fovy;
	public float	time;
}
public enum IDX_M_Unique {
	NEWFACE			,
	SMASH_SPECIAL	,
	SPECIAL_SPECIAL	,
	NONE_SPECIAL	,
	/// <summary>
	/// FULL_POWER restarts at 0, so it shares a value with NEWFACE, STRATEGIST with SMASH_SPECIAL,
	/// POTENTIAL with SPECIAL_SPECIAL and FIRST_STEP with NONE_SPECIAL; MAX is 10. Converting a
	/// shared value to a name may give either member.
	/// </summary>
	FULL_POWER = 0, STRATEGIST, POTENTIAL, FIRST_STEP, HANDSOM, COLORFUL_TRAIL, SPEED_UP, WAITING, FLUTTERING, GATTSU, MAX,	// 報酬（bEquipFlagのビット）
};
public enum MissionType{
	/// <summary>
	/// Real mission types run 0–8 after NONE.
	/// </summary>
	NONE				= -1,
	UNIQUE				,
	TOURNAMENT			,
	FREEPLAY			,
	COUNT				,
	TIME				,
	MONTH				,
	COUNT_COURT			,
	PLAY_BASIC_COURT	,
	ALL_CLEAR			,
}
public struct PlayerParam {
	/// <summary>
	/// Assigning or passing this struct by value copies every float field.
	/// </summary>
	public float	move_speed;						// 移動スピード
	public float	pow_receive_topspin_max;		// レシーブパワー（トップスピン最大値）
	public float	pow_receive_topspin_min;		// レシーブパワー（トップスピン最小値）
	public float	pow_receive_slice_max;			// レシーブパワー（スライス最大値）
	public float	pow_receive_slice_min;			// レシーブパワー（スライス最小値）
	public float	pow_receive_lob_max;			// レシーブパワー（ロブ最大値）
	public float	pow_receive_lob_min;			// レシーブパワー（ロブ最小値）
	public float	pow_receive_drop_max;			// レシーブパワー（ドロップ最大値）
	public float	pow_receive_drop_min;			// レシーブパワー（ドロップ最小値）
	public float	pow_receive_smash_max;			// レシーブパワー（スマッシュ最大値）
	public float	pow_receive_smash_min;			// レシーブパワー（スマッシュ最小値）
	public float	pow_serve_spin_max;				// サーブパワー（スピン最大値）
	public float	pow_serve_spin_min;				// サーブパワー（スピン最小値）
	public float	pow_serve_slice_max;			// サーブパワー（スライス最大値）
	public float	pow_serve_slice_min;			// サーブパワー（スライス最小値）
	public float	pow_serve_topslice_max;			// サーブパワー（トップスライス最大値）
	public float	pow_serve_topslice_min;			// サーブパワー（トップスライス最小値）
	public float	pow_serve_flat_max;				// サーブパワー（フラット最大値）
	public float	pow_serve_flat_min;				// サーブパワー（フラット最小値）
	public float	spin_curve_rate;				// スピン効果量（カーブ用）
	public float	spin_bound_rate;				// スピン効果量（バウンド用）
	public float	sp_rate_top;					// SPゲージ（トップスピン倍率）
	public float	sp_rate_slice;					// SPゲージ（スライス倍率）
	public float	sp_rate_lob;					// SPゲージ（ロブ倍率）
	public float	sp_rate_drop;					// SPゲージ（ドロップ倍率）
	public float	sp_gauge_add_top;				// SPゲージ（トップスピン増加量）
	public float	sp_gauge_add_slice;				// SPゲージ（スライス増加量）
	public float	sp_gauge_add_lob;				// SPゲージ（ロブ増加量）
	public float	sp_gauge_add_drop;				// SPゲージ（ドロップ増加量）
	public float	sp_gauge_add_serve;				// SPゲージ（サーブ増加量）
	public float	sp_gauge_add_smash;				// SPゲージ（スマッシュ増加量）
	public float	receive_coll_radius;			// レシーブ当たり判定半径
	public float	smash_coll_height;				// スマッシュ当たり判定高さ
	public float	smash_coll_radius;				// スマッシュ当たり判定半径
	public float	ctrl_angle_topspin;				// 方向コントロール制御角度（トップスピン）
	public float	ctrl_angle_slice;				// 方向コントロール制御角度（スライス）
	public float	ctrl_angle_lob;					// 方向コントロール制御角度（ロブ）
	public float	ctrl_angle_drop;				// 方向コントロール制御角度（ドロップ）
	public float	ctrl_angle_smash;				// 方向コントロール制御角度（スマッシュ）
	public float	charge_add_frame;				// パワーチャージ時加算量（フレーム用）
	public float	charge_add_sp_rate;				// パワーチャージ時加算量（SPゲージ用）
	public float	charge_add_mot_rate;			// パワーチャージ時加算量（モーション用）
	public float	charge_frame_max;				// パワーチャージフレーム最大値
	public float	move_front_shot_rate;			// 移動奥ショット補正
	public float	move_back_shot_rate;			// 移動手前ショット補正
	public float	plunge_dist;					// ドロップ飛距離
	public float	plunge_time;					// ドロップ滞空時間
	public float	plunge_height;					// ドロップ高さ
	public float	receive_lob_speed;				// ロブレシーブスピード
	public float	base_mot_rate;					// 標準モーション再生速度
	public float	best_serve_mot_rate;			// ベストサーブモーション再生速度
	public float	volley_limit_sp_rate;			// 球際強指定幅（絶対値）
	public float	volley_limit_ang_rate;			// 球際強指定角度幅（％）
}
public struct ReceiveParam{
	public	float	speed;						// 速度.
	public	float	height;						// 高さ.
	public	float	bound_sp;					// バウンド後速度.
	public	float	bound_up;					// バウンド後上向力.
	public	float	curve_angle;				// カーブ量.
	public	float	plunge_receive_pow;			// ドロップ力（レシーブ時）.
	public	float	plunge_receive_spin;		// スピン量（ドロップ時、レシーブ時）.
	public	float	plunge_receive_height;		// 滞空高さ（ドロップ時、レシーブ時）.
	public	float	target_z;					// 落下位置Z.
}
public struct ResultParam
{
	public	float	s_pl_pos_x;	// @@ 勝者 X座標.
	public	float	s_pl_pos_z;	// @@ 勝者 Z座標.
	public	float	d_pl_01_pos_x;	// @@ 敗者 X座標① .
	public	float	d_pl_01_pos_z;	// @@ 敗者 Z座標.
	public	float	d_pl_02_pos_x;	// @@ 敗者 X座標② .
	public	float	d_pl_02_pos_z;	// @@ 敗者 Z座標.
}
public static class SNDID{
	/// <summary>
	/// The only plain constant here; the enums below each start at NONE = 0.
	/// </summary>
	public static class GRP{ public const int BGM = 0; };
	public enum BGM{
		NONE = 0,
		/// <summary>
		/// COURT00–COURT05 are 1–6, and MENU, RESULT and CONGLATULATION are 7–9.
		/// </summary>
		COURT00,
		COURT01,
		COURT02,
		COURT03,
		COURT04,
		COURT05,
		MENU,
		RESULT,
		CONGLATULATION,
	};
	public enum CHR_VOICE{
		NONE = 0,
		CHOOSE,
		SWING01,
		SWING02,
		JUMP,
		SMASH,
		WIN,
		LOSE,
		SPECIAL,
		/// <summary>
		/// MAX is 9, one past SPECIAL.
		/// </summary>
		MAX,
	};
	public enum SE{
		NONE = 0,
		SHOT,
		NET,
		BOUND,
		WIN,
		LOSE,
		CURSOL,
		CANCEL,
		SLIDE00,
		SLIDE01,
		PAUSE,
	};
	public enum SYS_VOICE{
		NONE = 0,
		OUT,
		FAULT,
		DOUBLE_FAULT,
		DEUCE,
		SET_POINT,
		GAME_POINT,
		MATCH_POINT,
		PLAY,
		SERVICE_ACE,
		RETURN_ACE,
		TIE_BREAK,
		CHANGE_COURT,
		GAME_SERVER,
		GAME_RECEIVER,
		/// <summary>
		/// POINT is 15, and each score has an _A member followed by a _B member, so POINT + 2×n,
		/// plus 1 for B, reaches them. POINT_ALL is 23, POINT_TB is 24 with the same pairing up to
		/// POINT_TB_6_B at 37, and the advantage clips are 38 and 39. Inserting a member before
		/// these shifts every computed id.
		/// </summary>
		POINT,
		POINT_0_A	= POINT,
		POINT_0_B,
		POINT_15_A,
		POINT_15_B,
		POINT_30_A,
		POINT_30_B,
		POINT_40_A,
		POINT_40_B,
		POINT_ALL,
		POINT_TB,
		POINT_TB_0_A	= POINT_TB,
		POINT_TB_0_B,
		POINT_TB_1_A,
		POINT_TB_1_B,
		POINT_TB_2_A,
		POINT_TB_2_B,
		POINT_TB_3_A,
		POINT_TB_3_B,
		POINT_TB_4_A,
		POINT_TB_4_B,
		POINT_TB_5_A,
		POINT_TB_5_B,
		POINT_TB_6_A,
		POINT_TB_6_B,
		POINT_ADV_SERVER,
		POINT_ADV_RECEIVER,
	};
};
public struct ServeParam {
	public	float	speed;						// 速度.
	public	float	ofs_height;					// 初速度オフセット高さ.
	public	float	curve_angle;				// カーブ量.
	public	float	bound_sp;					// バウンド後速度.
	public	float	bound_up;					// バウンド後上向力.
	public	float	bound_angle;				// バウンド後横方向角度.
}
public struct SmashParam {
	public	float	speed;						// 速度.
	public	float	ofs_height;					// 初速度オフセット高さ.
	public	float	bound_sp;					// バウンド後速度.
	public	float	bound_up;					// バウンド後上向力.
	public	float	target_z;					// 落下位置Z.
}
namespace AnimationOrTween
{
	/// <summary>
	/// Which direction is animation supposed to play in? Used with PlayTween.
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward sit at −1 and +1 around Toggle at 0.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
    /// <summary>
    /// Defines the conditions to enable/disable depending on play direction!
    /// </summary>
    public enum DisableCondition
    {
        /// <summary>
        /// Each value shares the sign of the Direction after which it disables.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
    /// <summary>
    /// Defines the conditions to disable/enable an animation!
    /// </summary>
    public enum EnableCondition
    {
        /// <summary>
        /// DoNothing is 0, the value an unset field of this enum holds.
        /// </summary>
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2,
    }

	/// <summary>
	/// Trigger used with tween buttons and tween actions.
	/// </summary>
	public enum Trigger
	{
		/// <summary>
		/// Explicit values 0–13; Hover, Press, Activate and Select each have a plain form followed
		/// by True and False forms, while OnClick and OnDoubleClick do not.
		/// </summary>
		OnClick = 0,
		OnHover = 1,
		OnPress = 2,
		OnHoverTrue = 3,
		OnHoverFalse = 4,
		OnPressTrue = 5,
		OnPressFalse = 6,
		OnActivate = 7,
		OnActivateTrue = 8,
		OnActivateFalse = 9,
		OnDoubleClick = 10,
		OnSelect = 11,
		OnSelectTrue = 12,
		OnSelectFalse = 13,
	};
}
