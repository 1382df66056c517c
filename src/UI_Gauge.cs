using UnityEngine;

public class UI_Gauge : MonoBehaviour {

	// 現在のPower値
	public float valPower_1p = 0.0f;
	public float valPower_2p = 0.0f;

	public UISlider uiSlide_1p;		//! 1P用スライダーUI
	public UISlider uiSlide_2p;		//! 2P用スライダーUI

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// 数値にスライダーを合わせる
		uiSlide_1p.value = valPower_1p;
		uiSlide_2p.value = valPower_2p;
	}
}
