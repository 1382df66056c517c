using UnityEngine;

public class UI_GetPoint : MonoBehaviour {

	public UILabel labelPoint1_word;	//! 1行目の文字列
	public UILabel labelPoint1;			//! 1行目の数字
	public UILabel labelPoint2_word;	//! 2行目の文字列
	public UILabel labelPoint2;			//! 2行目の数字
	public UILabel labelPointSum;		//! 合計

	// 表示文字
	private readonly string[]	sGrade = {
		"初級",
		"中級",
		"上級"
	};

	public void SetPoint(PLYENV.Mode gamemode, int idxClass = 0, bool isWin = true, int maxCombo = 0, int maxRally = 0){
		// 試合結果の取得
		int scr1;	// 1行目
		int scr2;	// 2行目
		
		if(gamemode == PLYENV.Mode.Rally){
			// ラリー時
			scr1 = MonoBehaviourSingleton<PointManager>.I.CalcPoint(PointManager.POINT_TYPE.RALLY_COUNT, maxRally);	// ラリー回数からの加算
			
			// 表示文字
			labelPoint1_word.text = "ラリー回数";
			labelPoint1.text = scr1.ToString();
		} else {
			// ラリー時以外
			int idxPoint = (int)PointManager.POINT_TYPE.SHOKYU_WIN + 2*idxClass + (isWin ? 0 : 1);
			scr1 = MonoBehaviourSingleton<PointManager>.I.CalcPoint((PointManager.POINT_TYPE)idxPoint, 1);	// 試合結果
			
			// 表示文字
			labelPoint1_word.text = sGrade[idxClass] + "で" + (isWin ? "勝利" : "敗北");
			labelPoint1.text = scr1.ToString();
		}
		
		scr2 = MonoBehaviourSingleton<PointManager>.I.CalcPoint(PointManager.POINT_TYPE.MAX_COMBO, maxCombo);	// コンボからの加算
		// 表示文字
		labelPoint2_word.text = "最大コンボ";
		labelPoint2.text = scr2.ToString();
		
		
		labelPointSum.text = ((scr1 + scr2).ToString()) + "TP";	// 取得ポイント
		// Each call adds the points again, so calling it twice adds twice.
		MonoBehaviourSingleton<PointManager>.I.AddPoint(scr1 + scr2);	// ポイントの加算
	}
}
