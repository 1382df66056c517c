/*
 * Draws the rally count as up to three sprite digits with "_back" backgrounds, reusing the combo
 * digit images. Leading zeros are hidden: 7 shows one digit, 45 shows two, and 105 shows all
 * three, because the tens digit stays on whenever the hundreds digit is on.
 */
using UnityEngine;

public class UI_Rally : MonoBehaviour {

	// スプライト郡
	public UISprite spNum1;			//! ラリー数表示 : 1の位
	public UISprite spNum2;			//! ラリー数表示 : 10の位
	public UISprite spNum3;			//! ラリー数表示 : 100の位
	public UISprite spNum1Back;		//! ラリー数表示 ： 背景 1の位
	public UISprite spNum2Back;		//! ラリー数表示 ： 背景 10の位
	public UISprite spNum3Back;		//! ラリー数表示 ： 背景 100の位
	
	public UISprite spRallyChara;	//! ラリー数の文字スプライト
	

	// ラリー数をUIに反映
	public void SetRally(int value){
		// Clamped so that three digits are always enough.
		if(value >= 999){
			value = 999;
		}

		// 100の位
		int idxNum = value / 100;
		bool isEnableNum3 = (idxNum >= 1);
		spNum3.gameObject.SetActive(isEnableNum3);
		spNum3Back.gameObject.SetActive(isEnableNum3);

		spNum3.spriteName = "combo_num" + idxNum;	// 数字
		spNum3Back.spriteName = spNum3.spriteName + "_back";	// 背景
		
		spNum3.MakePixelPerfect();
		spNum3Back.MakePixelPerfect();

		value = value % 100;
		// 10の位
		idxNum = value / 10;
		// The tens digit stays visible under a shown hundreds digit, so 105 shows its 0.
		bool isEnableNum2 = (idxNum >= 1) || isEnableNum3;
		spNum2.gameObject.SetActive(isEnableNum2);
		spNum2Back.gameObject.SetActive(isEnableNum2);

		spNum2.spriteName = "combo_num" + idxNum;	// 数字
		spNum2Back.spriteName = spNum2.spriteName + "_back";	// 背景
		
		spNum2.MakePixelPerfect();
		spNum2Back.MakePixelPerfect();

		value = value % 10;
		// 1の位
		spNum1.spriteName = "combo_num" + value;
		spNum1Back.spriteName = spNum1.spriteName + "_back";
		
		spNum1.MakePixelPerfect();
		spNum1Back.MakePixelPerfect();
	}
}
