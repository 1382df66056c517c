/*
 * Draws the combo count as two sprite digits with matching "_back" sprites. The digits, the combo
 * word tint and the whole object's scale are all set by which band of ten the count falls in.
 */
using UnityEngine;

public class UI_Combo : MonoBehaviour {

	
	// スプライト郡
	public UISprite spNum1;			//! コンボのHit数表示 : 1の位
	public UISprite spNum2;			//! コンボのHit数表示 : 10の位
	public UISprite spNum1Back;		//! コンボのHit数表示 ： 背景 1の位
	public UISprite spNum2Back;		//! コンボのHit数表示 ： 背景 10の位
	
	public UISprite spComboChara;	//! コンボの文字スプライト
	
	// 見え方設定
	public Color[] colorTrans = new Color[5];	//! コンボ数帯における色
	public float sclBase = 0.8f;				//! 倍率の基本値
	public float sclAdd = 0.05f;				//! 追加の倍率

	// コンボ数をUIに反映
	public void SetCombo(int value){
		// Clamped so that two digits are always enough.
		if(value >= 99){
			value = 99;
		}

		spNum2.spriteName = "combo_num" + (value / 10);	// 10の位の数字を見せる
		spNum2.MakePixelPerfect();
		
		spNum2Back.spriteName = spNum2.spriteName + "_back";
		spNum2Back.MakePixelPerfect();
		
		spNum1.spriteName = "combo_num" + (value % 10);	//  1の位の数字を見せる
		spNum1.MakePixelPerfect();
		
		spNum1Back.spriteName = spNum1.spriteName + "_back";
		spNum1Back.MakePixelPerfect();
		
		// The band is the tens digit capped at the last colour index. With 5 colours, 23 gives 2,
		// and both 47 and 85 give 4.
		int idxColor = ((value / 10) < colorTrans.Length - 1) ? (value / 10) : colorTrans.Length - 1;
		
		spNum1.color = colorTrans[idxColor];
		spNum2.color = colorTrans[idxColor];
		
		spComboChara.color = colorTrans[idxColor];	//! 文字UIの色替え
		
		float sclMax = sclBase + sclAdd * 5;
		// With the defaults, 23 gives 0.8 + 0.05 × 2 = 0.9. The 1.05 cap is reached from 50.
		float scl = sclBase + sclAdd * (value / 10);
		
		scl = (scl > sclMax) ? sclMax : scl;	// 上限判定
		transform.localScale = Vector3.one * scl;	//! 表示までも変更
	}
}
