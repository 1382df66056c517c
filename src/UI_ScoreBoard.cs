/*
 * Fills a per-set game table and two big set counters from both teams' TeamManager state held by
 * MatchManager. Awake hides unused set columns. When isMutch is false, UpdateSet also counts a
 * game a team has just sealed by reaching the point or tie-break maximum, then decides whether
 * that game wins the set.
 */
using UnityEngine;

public class UI_ScoreBoard : MonoBehaviour {
	public	MatchManager	mgrMatch = null;
    public	GameObject[]	goSetScore = new GameObject[5];
	public	UISprite[]		spSet = new UISprite[2];
	
	void	Awake () {
		// Quick and Rally show one column; other modes show PLYENV.noSet.
		int noBegin = PLYENV.noSet;
		if( PLYENV.noMode == PLYENV.Mode.Quick  ||
			PLYENV.noMode == PLYENV.Mode.Rally ) {
			noBegin = 1;
		}
        for (int noCnt = noBegin; noCnt < 5; noCnt++)
        {
            goSetScore[noCnt].SetActive(false);
        }
	}
	
	void	Update () {
	}
	
	public void	UpdateSet( bool isMutch ){
		
		if( mgrMatch == null ){
			mgrMatch = GameObject.Find( "MatchManager" ).GetComponent<MatchManager>();
		}
		
		
		TeamManager	team01 = mgrMatch._Team01.GetComponent<TeamManager>();
		TeamManager	team02 = mgrMatch._Team02.GetComponent<TeamManager>();
		
		// Sets played pick the current column, capped at 4 to stay inside goSetScore.
		int	NowSet = Mathf.Min( team01.Set + team02.Set, goSetScore.Length - 1 );
		int	StockGame = 0;
		for( int i=0; i < PLYENV.noSet; i++ ){
			int tmGame01 = team01.GetGame(i);
			int tmGame02 = team02.GetGame(i);
			// If both teams hit the maximum, the later check wins, leaving StockGame 2 or 4.
			if( isMutch == false && i == NowSet ){
				if( mgrMatch.IsTieBreak() == false ){
					if( team01.Point == mgrMatch.PointMax ){
						tmGame01 ++;
						StockGame = 1;
					}
					if( team02.Point == mgrMatch.PointMax ){
						tmGame02 ++;
						StockGame = 2;
					}
				}else{
					if( team01.TBPoint == mgrMatch.TBPointMax ){
						tmGame01 ++;
						StockGame = 3;
					}
					if( team02.TBPoint == mgrMatch.TBPointMax ){
						tmGame02 ++;
						StockGame = 4;
					}
				}
			}
			goSetScore[i].GetComponent<OneSet>().UpdateSprite(tmGame01,tmGame02);
		}
		
		{	// 下のtmGame01/02はループ内とは別の変数
		//セット確認
		int	tmSet01 = team01.Set;
		int	tmSet02 = team02.Set;
		int	tmGame01 = team01.GetGame( NowSet );
		int	tmGame02 = team02.GetGame( NowSet );
		
		switch( StockGame ){
		case 0:
			break;
		case 1:
			tmGame01++;
			// At GameMax 6, 5–4 becomes 6–4 and takes the set; 5–5 becomes 6–5 and does not.
			if( tmGame01 == mgrMatch.GameMax + 1  || tmGame02 == mgrMatch.GameMax + 1  ){
				tmSet01++;
			}else if( tmGame01 == mgrMatch.GameMax || tmGame02 == mgrMatch.GameMax ){
				if( Mathf.Abs( tmGame01 - tmGame02 ) >= 2 ){
					tmSet01++;
				}
			}
			break;
		case 2:
			tmGame02++;
			if( tmGame02 == mgrMatch.GameMax + 1  || tmGame01 == mgrMatch.GameMax + 1  ){
				tmSet02++;
			}else if( tmGame02 == mgrMatch.GameMax || tmGame01 == mgrMatch.GameMax ){
				if( Mathf.Abs( tmGame01 - tmGame02 ) >= 2 ){
					tmSet02++;
				}
			}
			break;
		// A sealed tie-break always takes the set.
		case 3:
			tmSet01++;
			break;
		case 4:
			tmSet02++;
			break;
		}
		
		spSet[0].spriteName	= "num_set_big" + tmSet01.ToString("D1");
		spSet[0].MakePixelPerfect();
		spSet[1].spriteName	= "num_set_big" + tmSet02.ToString("D1");
		spSet[1].MakePixelPerfect();
		}
	
	}
}
