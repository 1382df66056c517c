/*
 * Loaders that fill AI shot-choice tables from a binary parameter asset. Each Read overload copies
 * a fixed run of 32-bit values into the struct passed by ref, in field order. Reads continue from
 * the shared _Start cursor in ParameterLoader, so Load must come first and calls must follow the
 * record order of the data. Each overload advances the cursor by four bytes per field.
 */
using UnityEngine;

/// <summary>
/// The three serve overloads (AIServeParam, AIServeParam_, AIServeParam__) share one layout, and so
/// do the three receive overloads. They differ only in the struct type they fill.
/// </summary>
internal class AIParam_Char01Loader : ParameterLoader{
	/// <summary>
	/// Reads twelve ints, 48 bytes, in the order flat, slice, spin, top, each as left, centre,
	/// right. Reordering these lines shifts every later field of the record.
	/// </summary>
	public void Read(ref AIServeParam param){
		param.flat_l = ByteToInt( _Data, ref _Start );		//フラット左	(%)
		param.flat_c = ByteToInt( _Data, ref _Start );		//フラット中	(%)
		param.flat_r = ByteToInt( _Data, ref _Start );		//フラット右	(%)
		param.slice_l = ByteToInt( _Data, ref _Start );		//スライス左	(%)
		param.slice_c = ByteToInt( _Data, ref _Start );		//スライス中	(%)
		param.slice_r = ByteToInt( _Data, ref _Start );		//スライス右	(%)
		param.spin_l = ByteToInt( _Data, ref _Start );		//スピン左	(%)
		param.spin_c = ByteToInt( _Data, ref _Start );		//スピン中	(%)
		param.spin_r = ByteToInt( _Data, ref _Start );		//スピン右	(%)
		param.top_l = ByteToInt( _Data, ref _Start );		//トップ左	(%)
		param.top_c = ByteToInt( _Data, ref _Start );		//トップ中	(%)
		param.top_r = ByteToInt( _Data, ref _Start );		//トップ右	(%)
	}
	/// <summary>
	/// The receive layout uses a different group order from serve: top, slice, lob, drop. It is
	/// still twelve ints, so it also consumes 48 bytes.
	/// </summary>
	public void Read(ref AIReceiveParam param){
		param.top_l = ByteToInt( _Data, ref _Start );		//トップ左	(%)
		param.top_c = ByteToInt( _Data, ref _Start );		//トップ中	(%)
		param.top_r = ByteToInt( _Data, ref _Start );		//トップ右	(%)
		param.slice_l = ByteToInt( _Data, ref _Start );		//スライス左	(%)
		param.slice_c = ByteToInt( _Data, ref _Start );		//スライス中	(%)
		param.slice_r = ByteToInt( _Data, ref _Start );		//スライス右	(%)
		param.lob_l = ByteToInt( _Data, ref _Start );		//ロブ左	(%)
		param.lob_c = ByteToInt( _Data, ref _Start );		//ロブ中	(%)
		param.lob_r = ByteToInt( _Data, ref _Start );		//ロブ右	(%)
		param.drop_l = ByteToInt( _Data, ref _Start );		//ドロップ左	(%)
		param.drop_c = ByteToInt( _Data, ref _Start );		//ドロップ中	(%)
		param.drop_r = ByteToInt( _Data, ref _Start );		//ドロップ右	(%)
	}
	/// <summary>
	/// Same 48-byte layout as the AIServeParam overload above.
	/// </summary>
	public void Read(ref AIServeParam_ param){
		param.flat_l = ByteToInt( _Data, ref _Start );		//フラット左	(%)
		param.flat_c = ByteToInt( _Data, ref _Start );		//フラット中	(%)
		param.flat_r = ByteToInt( _Data, ref _Start );		//フラット右	(%)
		param.slice_l = ByteToInt( _Data, ref _Start );		//スライス左	(%)
		param.slice_c = ByteToInt( _Data, ref _Start );		//スライス中	(%)
		param.slice_r = ByteToInt( _Data, ref _Start );		//スライス右	(%)
		param.spin_l = ByteToInt( _Data, ref _Start );		//スピン左	(%)
		param.spin_c = ByteToInt( _Data, ref _Start );		//スピン中	(%)
		param.spin_r = ByteToInt( _Data, ref _Start );		//スピン右	(%)
		param.top_l = ByteToInt( _Data, ref _Start );		//トップ左	(%)
		param.top_c = ByteToInt( _Data, ref _Start );		//トップ中	(%)
		param.top_r = ByteToInt( _Data, ref _Start );		//トップ右	(%)
	}
	/// <summary>
	/// Same 48-byte layout as the AIReceiveParam overload above.
	/// </summary>
	public void Read(ref AIReceiveParam_ param){
		param.top_l = ByteToInt( _Data, ref _Start );		//トップ左	(%)
		param.top_c = ByteToInt( _Data, ref _Start );		//トップ中	(%)
		param.top_r = ByteToInt( _Data, ref _Start );		//トップ右	(%)
		param.slice_l = ByteToInt( _Data, ref _Start );		//スライス左	(%)
		param.slice_c = ByteToInt( _Data, ref _Start );		//スライス中	(%)
		param.slice_r = ByteToInt( _Data, ref _Start );		//スライス右	(%)
		param.lob_l = ByteToInt( _Data, ref _Start );		//ロブ左	(%)
		param.lob_c = ByteToInt( _Data, ref _Start );		//ロブ中	(%)
		param.lob_r = ByteToInt( _Data, ref _Start );		//ロブ右	(%)
		param.drop_l = ByteToInt( _Data, ref _Start );		//ドロップ左	(%)
		param.drop_c = ByteToInt( _Data, ref _Start );		//ドロップ中	(%)
		param.drop_r = ByteToInt( _Data, ref _Start );		//ドロップ右	(%)
	}
	/// <summary>
	/// Same 48-byte layout as the AIServeParam overload above.
	/// </summary>
	public void Read(ref AIServeParam__ param){
		param.flat_l = ByteToInt( _Data, ref _Start );		//フラット左	(%)
		param.flat_c = ByteToInt( _Data, ref _Start );		//フラット中	(%)
		param.flat_r = ByteToInt( _Data, ref _Start );		//フラット右	(%)
		param.slice_l = ByteToInt( _Data, ref _Start );		//スライス左	(%)
		param.slice_c = ByteToInt( _Data, ref _Start );		//スライス中	(%)
		param.slice_r = ByteToInt( _Data, ref _Start );		//スライス右	(%)
		param.spin_l = ByteToInt( _Data, ref _Start );		//スピン左	(%)
		param.spin_c = ByteToInt( _Data, ref _Start );		//スピン中	(%)
		param.spin_r = ByteToInt( _Data, ref _Start );		//スピン右	(%)
		param.top_l = ByteToInt( _Data, ref _Start );		//トップ左	(%)
		param.top_c = ByteToInt( _Data, ref _Start );		//トップ中	(%)
		param.top_r = ByteToInt( _Data, ref _Start );		//トップ右	(%)
	}
	/// <summary>
	/// Same 48-byte layout as the AIReceiveParam overload above.
	/// </summary>
	public void Read(ref AIReceiveParam__ param){
		param.top_l = ByteToInt( _Data, ref _Start );		//トップ左	(%)
		param.top_c = ByteToInt( _Data, ref _Start );		//トップ中	(%)
		param.top_r = ByteToInt( _Data, ref _Start );		//トップ右	(%)
		param.slice_l = ByteToInt( _Data, ref _Start );		//スライス左	(%)
		param.slice_c = ByteToInt( _Data, ref _Start );		//スライス中	(%)
		param.slice_r = ByteToInt( _Data, ref _Start );		//スライス右	(%)
		param.lob_l = ByteToInt( _Data, ref _Start );		//ロブ左	(%)
		param.lob_c = ByteToInt( _Data, ref _Start );		//ロブ中	(%)
		param.lob_r = ByteToInt( _Data, ref _Start );		//ロブ右	(%)
		param.drop_l = ByteToInt( _Data, ref _Start );		//ドロップ左	(%)
		param.drop_c = ByteToInt( _Data, ref _Start );		//ドロップ中	(%)
		param.drop_r = ByteToInt( _Data, ref _Start );		//ドロップ右	(%)
	}
}
/// <summary>
/// Reads the smaller AI tables: special shots, charge counts and movement. The cursor is shared
/// with every other Read on the same instance.
/// </summary>
internal class AIParam_OtherLoader : ParameterLoader{
	/// <summary>
	/// Five ints, 20 bytes. The three special-shot overloads share this layout.
	/// </summary>
	public void Read(ref AISpShotParam param){
		param.use_prob_n = ByteToInt( _Data, ref _Start );
		param.use_prob_c = ByteToInt( _Data, ref _Start );
		param.pos_f = ByteToInt( _Data, ref _Start );
		param.pos_c = ByteToInt( _Data, ref _Start );
		param.pos_b = ByteToInt( _Data, ref _Start );
	}
	public void Read(ref AISpShotParam_ param){
		param.use_prob_n = ByteToInt( _Data, ref _Start );
		param.use_prob_c = ByteToInt( _Data, ref _Start );
		param.pos_f = ByteToInt( _Data, ref _Start );
		param.pos_c = ByteToInt( _Data, ref _Start );
		param.pos_b = ByteToInt( _Data, ref _Start );
	}
	public void Read(ref AISpShotParam__ param){
		param.use_prob_n = ByteToInt( _Data, ref _Start );
		param.use_prob_c = ByteToInt( _Data, ref _Start );
		param.pos_f = ByteToInt( _Data, ref _Start );
		param.pos_c = ByteToInt( _Data, ref _Start );
		param.pos_b = ByteToInt( _Data, ref _Start );
	}
	/// <summary>
	/// Two ints, 8 bytes, giving the minimum and maximum of a count. Nothing here checks that min
	/// is at most max.
	/// </summary>
	public void Read(ref AIChargeParam param){
		param.charge_rand_cnt_min = ByteToInt( _Data, ref _Start );		//溜め回数_最低値
		param.charge_rand_cnt_max = ByteToInt( _Data, ref _Start );		//溜め回数_最大値
	}
	public void Read(ref AIChargeParam_ param){
		param.charge_rand_cnt_min = ByteToInt( _Data, ref _Start );		//溜め回数_最低値
		param.charge_rand_cnt_max = ByteToInt( _Data, ref _Start );		//溜め回数_最大値
	}
	public void Read(ref AIChargeParam__ param){
		param.charge_rand_cnt_min = ByteToInt( _Data, ref _Start );		//溜め回数_最低値
		param.charge_rand_cnt_max = ByteToInt( _Data, ref _Start );		//溜め回数_最大値
	}
	/// <summary>
	/// This record mixes types: five ints for panels, then three floats. That makes 32 bytes, and
	/// the float fields must be read with ByteToFloat or their bits would be reinterpreted as ints.
	/// </summary>
	public void Read(ref AI_D_MoveParam param){
		param.panel_0 = ByteToInt( _Data, ref _Start );		//使用パネル(番号0)
		param.panel_1 = ByteToInt( _Data, ref _Start );		//使用パネル(番号1)
		param.panel_2 = ByteToInt( _Data, ref _Start );		//使用パネル(番号2)
		param.panel_3 = ByteToInt( _Data, ref _Start );		//使用パネル(番号3)
		param.panel_4 = ByteToInt( _Data, ref _Start );		//使用パネル(番号4)
		param.near_rate = ByteToFloat( _Data, ref _Start );		//ネット際パラメータ
		param.far_rate = ByteToFloat( _Data, ref _Start );		//下がる距離パラメータ
		param.same_rate = ByteToFloat( _Data, ref _Start );		//交差に近づくフラグ
	}
}
