/*
 * Fills the pause panel with the match settings, both teams' current points and the current set
 * number, read from MatchManager's two TeamManagers. Quick mode hides the settings row, and Rally
 * hides every score element and skips the rest. Point values are turned into sprite names through
 * the nameNumber and nameTBNumber tables.
 */
using UnityEngine;

public class UI_Pause : MonoBehaviour {

	public MatchManager mgrMatch;	//! Match_Managerのキャッシュ

	public GameObject goSetting;	//! ゲーム表示烈

	public UISprite spSettingGame;	//! ゲーム設定表示スプライト
	public UISprite spSettingSet;	//! セット設定表示スプライト

	public UISprite spPoint1p;		//! ポイント表示スプライト
	public UISprite spPoint2p;		//! ポイント表示スプライト
	public UI_ScoreBoard uiScoreBoard;	//! 得点表示板

	public UISprite spNowSet;		//! 現在のセット数
	
	public GameObject goPoint;
	public GameObject goSet;
	
	// 表示設定
	private string[] nameNumber = {
		"score_number00",
		"score_number01",
		"score_number02",
		"score_number03",
		"score_number04",
	};
	private string[] nameTBNumber = {
		"score_number00",
		"score_tb_number1",
		"score_tb_number2",
		"score_tb_number3",
		"score_tb_number4",
		"score_tb_number5",
		"score_tb_number6",
		"score_number04",
	};

	// Use this for initialization
	void Start () {
		UpdateGameScore();
	}

	// Update is called once per frame
	void Update () {
	
	}

	//--------------------------------------------------------------------------------
	//! ポーズ画面に、得点状況を反映する
	public void UpdateGameScore(){
		// Match_Managerの取得
		if(mgrMatch == null){
			// Found by name on first use when no MatchManager was assigned.
			mgrMatch = GameObject.Find("MatchManager").GetComponent<MatchManager>();
		}
		TeamManager mgr01 = mgrMatch._Team01.GetComponent<TeamManager>();
		TeamManager mgr02 = mgrMatch._Team02.GetComponent<TeamManager>();
		
		
		// 試合無し：非表示
		if(PLYENV.noMode == PLYENV.Mode.Quick){
			goSetting.SetActive(false);
		} else if(PLYENV.noMode == PLYENV.Mode.Rally){
			goSetting.SetActive(false);
			goPoint.SetActive(false);
			goSet.SetActive(false);
			
			uiScoreBoard.gameObject.SetActive(false);
			return;
		}
		
		// 試合情報
		spSettingGame.spriteName = "num_condition" + PLYENV.noGame.ToString();
		spSettingGame.MakePixelPerfect();
		
		spSettingSet.spriteName = "num_condition" + PLYENV.noSet.ToString();
		spSettingSet.MakePixelPerfect();
		
		// ポイントの更新
		bool isTB = mgrMatch.IsTieBreak();	// タイブレークかどうか
		int num01;	// チーム1のポイント
		int num02;	// チーム2のポイント

		if(!isTB){
			// 通常時
			num01 = (mgr01.Advantage) ? mgr01.Point + 1 : mgr01.Point;
			num02 = (mgr02.Advantage) ? mgr02.Point + 1 : mgr02.Point;
			
			// A count of 4 without advantage, or 5, means a game was just won; such a score is
			// shown as 0-0.
			bool isReset = !mgr01.Advantage && (num01 == 4);	// アド持ってないのに4
			isReset = isReset || !mgr02.Advantage && (num02 == 4);
			isReset = isReset || (num01 == 5);	// 5
			isReset = isReset || (num02 == 5);
			
			if(isReset){
				// 0固定
				num01 = 0;
				num02 = 0;
			}
		} else {
			// タイブレーク時
			num01 = mgr01.TBPoint;
			num02 = mgr02.TBPoint;
			
			// A team at 7 means the tie-break has just ended, so it is shown as 0-0.
			if( num01 == 7 || num02 == 7){
				// TB終了確認
				num01 = 0;
				num02 = 0;
			}
		}
		
		spPoint1p.spriteName = isTB ? nameTBNumber[num01] : nameNumber[num01];
		spPoint1p.MakePixelPerfect();
		
		spPoint2p.spriteName = isTB ? nameTBNumber[num02] : nameNumber[num02];
		spPoint2p.MakePixelPerfect();

		// セット数の更新
		spNowSet.spriteName = "num_set_small" + (mgr01.Set + mgr02.Set + 1);
		spNowSet.MakePixelPerfect();
		
		// スコアボードの更新
		uiScoreBoard.UpdateSet(false);
	}
}
