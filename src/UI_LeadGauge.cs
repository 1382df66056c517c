/*
 * Eases the lead slider toward valTartget by at most speedTrans per frame. For example, going from
 * 0.5 to 0.8 at 0.01 takes 30 frames.
 */
using UnityEngine;

public class UI_LeadGauge : MonoBehaviour {

	public UISlider uiSlider;	//! ゲージの実体

	public UISprite sp1P;		//! Barの1Pにある金色
	public UISprite sp2P;		//! Barの2Pにある金色

	public float valTartget = 0.5f;
	private float valLook = 0.5f;
	public float speedTrans = 0.01f;

	// Update is called once per frame
	void Update () {
		// スライダーは徐々に目標値に変わる
		float val = valTartget - valLook;
		if(Mathf.Abs(val) < speedTrans){
			valLook += val;
		} else {
			if(val >= 0) valLook += speedTrans;
			else valLook -= speedTrans;
		}

		uiSlider.value = valLook;
		// The 1P gold sprite is shown only while the bar is above 0.
		sp1P.gameObject.SetActive(uiSlider.value > 0.0f);
	}

	//! 最初の初期化
	public void Init(){
		valTartget = 0.5f;
		valLook = 0.5f;
		uiSlider.value = valLook;
	}

	//! 横線の長さ変更
	public void SetValue(float value){
		valTartget = value;
	}
}
