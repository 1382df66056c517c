/*
 * Reads ball flight tables for serve, receive, smash and drop shots from the binary parameter
 * stream. Every field is a 4-byte float taken in declaration order from the shared cursor.
 * ServeParam is 24 bytes, ReceiveParam 36, SmashParam 20 and DropParam 12.
 */
using UnityEngine;

internal class BallParamLoader : ParameterLoader{
	public void Read(ref ServeParam param){
		param.speed = ByteToFloat( _Data, ref _Start );		// (m/sec)
		param.ofs_height = ByteToFloat( _Data, ref _Start );		// (m)	フォロースルー高さ
		param.curve_angle = ByteToFloat( _Data, ref _Start );		// (Deg)	カーブ角度
		param.bound_sp = ByteToFloat( _Data, ref _Start );		// 	バウンド係数(進行方向)
		param.bound_up = ByteToFloat( _Data, ref _Start );		// 	バウンド係数(法線方向)
		param.bound_angle = ByteToFloat( _Data, ref _Start );		// (Deg)	バウンド角度
	}
	/// <summary>
	/// The receive layout puts curve_angle after the two bound coefficients, unlike serve. The line
	/// order must follow the data, not the struct.
	/// </summary>
	public void Read(ref ReceiveParam param){
		param.speed = ByteToFloat( _Data, ref _Start );		// (m/sec)
		param.height = ByteToFloat( _Data, ref _Start );		// (m)		レシーブする高さ
		param.bound_sp = ByteToFloat( _Data, ref _Start );		// 	バウンド係数(進行方向)
		param.bound_up = ByteToFloat( _Data, ref _Start );		// 	バウンド係数(法線方向)
		param.curve_angle = ByteToFloat( _Data, ref _Start );		// (Deg)	カーブ角度
		param.plunge_receive_pow = ByteToFloat( _Data, ref _Start );		// (Deg)	プランジレシーブの打ち返しの強さ(最大値を踏み込みで調整)
		param.plunge_receive_spin = ByteToFloat( _Data, ref _Start );		// (Deg)	プランジレシーブの打ち返しのスピン量
		param.plunge_receive_height = ByteToFloat( _Data, ref _Start );		// (m)		プランジレシーブの打ち返しの高さ
		param.target_z = ByteToFloat( _Data, ref _Start );		// (m)		Z方向に何割の距離を狙って打つか
	}
	public void Read(ref SmashParam param){
		param.speed = ByteToFloat( _Data, ref _Start );		// (m/sec)
		param.ofs_height = ByteToFloat( _Data, ref _Start );		// (m)		フォロースルー高さ
		param.bound_sp = ByteToFloat( _Data, ref _Start );		// 	バウンド係数(進行方向)
		param.bound_up = ByteToFloat( _Data, ref _Start );		// 	バウンド係数(法線方向)
		param.target_z = ByteToFloat( _Data, ref _Start );		// (m)		Z方向に何割の距離を狙って打つか
	}
	/// <summary>
	/// Three floats that scale a smash speed. Only the reading order is fixed here.
	/// </summary>
	public void Read(ref DropParam param){
		param.sp_rate_dist = ByteToFloat( _Data, ref _Start );		// SmashのspeedTにかける定数(最小値)
		param.sp_rate_min = ByteToFloat( _Data, ref _Start );		// SmashのspeedTにかける定数(最小値)
		param.sp_rate_max = ByteToFloat( _Data, ref _Start );		// SmashのspeedTにかける定数(最大値)
	}
}
