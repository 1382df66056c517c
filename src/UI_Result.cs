/*
 * Runs the result panel in steps kept in state: 0 after InitResult, 1 when ScoreBoardShow shows
 * the set scoreboard, and 2 when GetPointShow shows the points earned. Each step switches the
 * Retry, Menu and Next buttons. Rally skips the scoreboard. UIManager asks IsLast to decide
 * whether Next should leave the screen.
 */
using UnityEngine;

public class UI_Result : MonoBehaviour {

	//オブジェクト
	public UI_ScoreBoard uiScoreBoard;	//! 得点エリア

	public GameObject goRetry;	//! リトライボタン
	public GameObject goMenu;	//! 終了ボタン
	public GameObject goNext;	//! 次へボタン

	public GameObject goBack;	//! 背景(関係ない時非表示)
	public GameObject goPointResult;	//! 得点画面

	public UISprite spResult;	//! リザルト文字
	public UISprite spRound;	//! 何ラウンド目

	private PLYENV.Mode typeResult;	//! リザルトの種類
	private int noRound;			//! 何ラウンド目か
	private bool bWin;				//! 勝ち or 負け
	private int state;				//! 今はスコアボード表示 or 得点表示

	private int numCombo;	//! 最大ヒット数
	private int numRally;	//! ラリー回数

	//! リザルト設定
	public void InitResult(PLYENV.Mode idxMode, bool isWin, int Round = 0,int maxCombo = 0, int maxRally = 0){
		typeResult = idxMode;
		noRound = Round;
		bWin = isWin;

		numCombo = maxCombo;
		numRally = maxRally;

		// IsLast stays false until GetPointShow moves state to 2.
		state = 0;	// スコア表示状態で開始
		
		// 文字の形状
		if(isWin)
			spResult.spriteName = "word_win";
		else 
			spResult.spriteName = "word_lose";
		
		switch(typeResult){
		case PLYENV.Mode.Free:		// フリープレイ
		case PLYENV.Mode.Quick:		// ランダムマッチ
			spResult.gameObject.SetActive(true);
			spResult.MakePixelPerfect();
			break;
		case PLYENV.Mode.Tournament:	// トーナメント
			bool isRound = true;	// ラウンド表示するか
			
			if(bWin){
				// A win with noRound 3 is the championship and hides the round sprite. Other wins
				// show "word_clear" + noRound; a loss shows "word_failure" + (noRound + 1), so a
				// loss with noRound 1 gives "word_failure2".
				if(noRound == 3){
					// 優勝時
					isRound = false;
					spResult.spriteName = "word_champion";
				} else {
					spResult.spriteName = "word_win";
					spRound.spriteName = "word_clear" + noRound.ToString();	// 突破表示
				}
			} else {
				spResult.spriteName = "word_lose";
				spRound.spriteName = "word_failure" + (noRound + 1).ToString();  // 敗北表示
			}
			
			spRound.gameObject.SetActive(isRound);
			spRound.MakePixelPerfect();
			
			spResult.gameObject.SetActive(true);
			spResult.MakePixelPerfect();
			break;
		case PLYENV.Mode.Rally:
			spResult.gameObject.SetActive(false);
			break;
		}
	}
	// 得点一覧表示
	public void ScoreBoardShow(){
		// Only Rally is not a quest; it has no scoreboard and goes straight to the point screen.
		bool isQuest = (typeResult != PLYENV.Mode.Rally);

		goBack.SetActive(true);

		state = 1;
		// ボタンの設定
		goRetry.SetActive(!isQuest);
		goMenu.SetActive(!isQuest);
		goNext.SetActive(isQuest);	// ラリー以外は「ゲットポイント表示」へのボタンにする
		
		if(isQuest){
			// 得点状況表示開始
			uiScoreBoard.gameObject.SetActive(true);
			uiScoreBoard.UpdateSet(true);
		} else {
			// ゲットポイント表示(ラリー時)
			GetPointShow();
		}
	}
	// 取得得点表示
	public void GetPointShow(){
		state = 2;

		// ボタンの設定
		uiScoreBoard.gameObject.SetActive(false);

		goBack.SetActive(true);	// 背景表示

		goPointResult.SetActive(true);	// オブジェクト表示

		// SetPoint also adds the TP total, so each call to this method adds points.
		goPointResult.GetComponent<UI_GetPoint>().SetPoint(typeResult, PLYENV.settingClass, bWin, numCombo, numRally);

		// ボタンの設定
		switch(typeResult){
		case PLYENV.Mode.Free:		// フリープレイ
		case PLYENV.Mode.Quick:		// ランダムマッチ
			goRetry.SetActive(true);
			goMenu.SetActive(true);
			goNext.SetActive(false);
		break;
		case PLYENV.Mode.Tournament:	// トーナメント
			// WIN時=NEXT表示  LOSE時=それ以外
			goRetry.SetActive(!bWin);
			goMenu.SetActive(!bWin);
			goNext.SetActive(bWin);
		break;
		case PLYENV.Mode.Rally:
		break;
		}
	}

	//! 最後の結果表示だったらtrue返す
	public bool IsLast(){
		return state == 2;
	}
}
