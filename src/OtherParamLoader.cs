using UnityEngine;

/// <summary>
/// Six floats: the singles player position, then the positions of the two doubles players.
/// </summary>
internal class OtherParamLoader : ParameterLoader{
	public void Read(ref ResultParam param){
		param.s_pl_pos_x = ByteToFloat( _Data, ref _Start );		//キャラクター位置リザルト　シングルスプレイヤーX座標
		param.s_pl_pos_z = ByteToFloat( _Data, ref _Start );		//キャラクター位置リザルト　シングルスプレイヤーZ座標
		param.d_pl_01_pos_x = ByteToFloat( _Data, ref _Start );		//キャラクター位置リザルト　ダブルスプレイヤー01X座標
		param.d_pl_01_pos_z = ByteToFloat( _Data, ref _Start );		//キャラクター位置リザルト　ダブルスプレイヤー01Z座標
		param.d_pl_02_pos_x = ByteToFloat( _Data, ref _Start );		//キャラクター位置リザルト　ダブルスプレイヤー02X座標
		param.d_pl_02_pos_z = ByteToFloat( _Data, ref _Start );		//キャラクター位置リザルト　ダブルスプレイヤー02Z座標
	}
}
