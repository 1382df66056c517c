/*
 * Reads court limits and bounce coefficients as ten floats, 40 bytes, in a fixed order. The
 * ball-area values are ratios of the movement area, so they only mean something alongside the four
 * move-area values read first.
 */
using UnityEngine;

internal class CourtParamLoader : ParameterLoader{
	public void Read(ref CourtParam param){
		param.move_area_x_min = ByteToFloat( _Data, ref _Start );		// 移動可能エリアX(ネットから見た場合の手前(-1)左(-1)原点にした場合の最小値(%))
		param.move_area_x_max = ByteToFloat( _Data, ref _Start );		// 移動可能エリアX(ネットから見た場合の奥(+1)右(-1)原点にした場合の最大値(%))
		param.move_area_z_min = ByteToFloat( _Data, ref _Start );		// 移動可能エリアZ(ネットから見た場合の手前(-1)左(-1)原点にした場合の最小値(%))
		param.move_area_z_max = ByteToFloat( _Data, ref _Start );		// 移動可能エリアZ(ネットから見た場合の奥(+1)右(-1)原点にした場合の最大値(%))
		param.ball_area_x_min = ByteToFloat( _Data, ref _Start );		// ボール到着可能エリアX(移動エリアに対する割合(%))
		param.ball_area_x_max = ByteToFloat( _Data, ref _Start );		// ボール到着可能エリアX(移動エリアに対する割合(%))
		param.ball_area_z_min = ByteToFloat( _Data, ref _Start );		// ボール到着可能エリアZ(移動エリアに対する割合(%))
		param.ball_area_z_max = ByteToFloat( _Data, ref _Start );		// ボール到着可能エリアZ(移動エリアに対する割合(%))
		param.ball_bound_sp = ByteToFloat( _Data, ref _Start );		// 	バウンド係数(進行方向)
		param.ball_bound_up = ByteToFloat( _Data, ref _Start );		// 	バウンド係数(法線方向)
	}
}
