/*
 * Reads one camera key for a special-hit sequence. It takes nine floats, 36 bytes, from the shared
 * cursor, so repeated calls step through consecutive keys.
 */
using UnityEngine;

internal class EventCamera2_SpHitLoader : ParameterLoader{
	public void Read(ref EventCamera2Seq param){
		param.tar_x = ByteToFloat( _Data, ref _Start );		//カメラターゲットＸ
		param.tar_y = ByteToFloat( _Data, ref _Start );		//カメラターゲットＹ
		param.tar_z = ByteToFloat( _Data, ref _Start );		//カメラターゲットＺ
		param.dist = ByteToFloat( _Data, ref _Start );		//カメラ距離
		param.rot_x = ByteToFloat( _Data, ref _Start );		//X回転
		param.rot_y = ByteToFloat( _Data, ref _Start );		//Y回転
		param.rot_z = ByteToFloat( _Data, ref _Start );		//Z回転
		param.fovy = ByteToFloat( _Data, ref _Start );		//画角
		param.time = ByteToFloat( _Data, ref _Start );		//時間(秒)
	}
}
