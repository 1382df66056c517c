/*
 * Reads one start-sequence camera key: eight floats, 32 bytes. Unlike the special-hit layout it
 * has a position and no target or distance.
 */
using UnityEngine;

internal class EventCameraSeq01_StartLoader : ParameterLoader{
	public void Read(ref EventCameraSeq param){
		param.pos_x = ByteToFloat( _Data, ref _Start );		//Ｘ座標
		param.pos_y = ByteToFloat( _Data, ref _Start );		//Ｙ座標
		param.pos_z = ByteToFloat( _Data, ref _Start );		//Ｚ座標
		param.rot_x = ByteToFloat( _Data, ref _Start );		//カメラ回転Ｘ
		param.rot_y = ByteToFloat( _Data, ref _Start );		//カメラ回転Ｙ
		param.rot_z = ByteToFloat( _Data, ref _Start );		//カメラ回転Ｚ
		param.fovy = ByteToFloat( _Data, ref _Start );		//画角
		param.time = ByteToFloat( _Data, ref _Start );		//時間(秒)
	}
}
