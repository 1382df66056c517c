/*
 * Runs a pop-up score panel for one game. It keeps each side's point count and swaps number
 * sprites so that the changing side shows its old and new value. It also plays the matching
 * animation on goScore and queues announcer voices through SoundManager. ChangeScore handles
 * normal games and ChangeTBScore handles tie-breaks; each first calls its Inc method, whose return
 * value picks which side's update animation runs. Both paths read and write the same point1P and
 * point2P, Update hides the panel once the animation stops, and ResetPoint zeroes counts and
 * sprites.
 */
using UnityEngine;

public class UI_Score	: MonoBehaviour {
	//数値表示パート
	public	UISprite spNext1P	= null;
	public	UISprite spNext2P	= null;
	public	UISprite spNow1P	= null;
	public	UISprite spNow2P	= null;
 	public	GameObject goScore	= null;
	/// <summary>
	/// Point counts per side: 0–4 index nameNumber in normal play, 0–7 index nameTBNumber in a
	/// tie-break.
	/// </summary>
	private int point1P	= 0;
	private int point2P	= 0;
	
	//音声再生用
	public	MatchManager mgrMatch = null;
	
	/// <summary>
	/// Sprite per normal-game count; IncPoint reads index +1 and −1, so counts must stay within
	/// 0–4.
	/// </summary>
	private string[] nameNumber = new string[5]{
		"score_number00",
		"score_number01",
		"score_number02",
		"score_number03",
		"score_number04",
	};
	
	/// <summary>
	/// Tie-break sprites for counts 0–7; entries 0 and 7 reuse normal-game sprite names.
	/// </summary>
	private string[] nameTBNumber = new string[8]{
		"score_number00",
		"score_tb_number1",
		"score_tb_number2",
		"score_tb_number3",
		"score_tb_number4",
		"score_tb_number5",
		"score_tb_number6",
		"score_number04",
	};
	
	void 	Awake(){

	}
	
	/// <summary>
	/// Shows the panel only while an update animation plays, deactivating it the moment goScore
	/// stops.
	/// </summary>
	void	Update () {
		if( goScore.animation.isPlaying == false ){
			gameObject.SetActive( false );
		}
	}

	public void	ChangeScore( bool bPoint1P ){
		bool bServe;
		bServe = IncPoint( bPoint1P );
		
		// Found by name on first use; the advantage branch below reads both teams through it.
		if( mgrMatch == null ){
			mgrMatch = GameObject.Find( "MatchManager" ).GetComponent<MatchManager>();
		}

		// bServe is true when side 1's sprites changed, so side 1's animation plays.
		if( bServe == true ){
			goScore.animation.Play( "Score1PUpdate" );
		}else{
			goScore.animation.Play( "Score2PUpdate" );
		}
		
		// Unequal counts below 4 play side 1's A clip at POINT + 2×p1, then side 2's B clip at
		// POINT + 2×p2 + 1; at 2–1 that is POINT+4 (POINT_30_A) then POINT+3 (POINT_15_B).
		if( point1P != point2P ){
			if( point1P != 4 && point2P != 4 ){
				MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice( ( SNDID.SYS_VOICE )( (int)SNDID.SYS_VOICE.POINT +(point1P *2) ), 1.0f, SNDID.SYS_VOICE.NONE );
				MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice( ( SNDID.SYS_VOICE )( (int)SNDID.SYS_VOICE.POINT +((point2P *2)+1) ), 1.0f, ( SNDID.SYS_VOICE )( (int)SNDID.SYS_VOICE.POINT +(point1P *2) ));
			}else{
				// Either side at 4: the clip depends on whether the side holding 4 has IsServer
				// set on its TeamManager.
				bool	bServer = false;
				if( point1P == 4 ){
					if( mgrMatch._Team01.GetComponent<TeamManager>().IsServer == true ){
						bServer = true;
					}
				}

				if( point2P == 4 ){
					if( mgrMatch._Team02.GetComponent<TeamManager>().IsServer == true ){
						 bServer = true;
					}
				}
				
				if( bServer == true ){
					MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice( SNDID.SYS_VOICE.POINT_ADV_SERVER, 1.0f, SNDID.SYS_VOICE.NONE );
				}else{
					MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice( SNDID.SYS_VOICE.POINT_ADV_RECEIVER, 1.0f, SNDID.SYS_VOICE.NONE );
					
				}
			}
		}else{
			// Equal counts: 3–3 announces DEUCE; lower ties play the count's A clip then
			// POINT_ALL.
			if( point1P != 3 ){ 
				MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice( ( SNDID.SYS_VOICE )( (int)SNDID.SYS_VOICE.POINT +(point1P *2) ), 1.0f, SNDID.SYS_VOICE.NONE );
				MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice( SNDID.SYS_VOICE.POINT_ALL, 1.0f, ( SNDID.SYS_VOICE )( (int)SNDID.SYS_VOICE.POINT +(point1P *2) ));
			}else{
				MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice( SNDID.SYS_VOICE.DEUCE, 1.0f, SNDID.SYS_VOICE.NONE );
			}
		}
	}

	public void	ChangeTBScore( bool bPoint1P ){
		bool bServe;
		bServe = IncTBPoint( bPoint1P );
		
		// A count of 7 ends the tie-break, so the panel is hidden and no animation or voice plays.
		bool bActive = true;
		if( point1P == 7 || point2P == 7 ){
			bActive = false;		
		}
		gameObject.SetActive( bActive );
		
		if( mgrMatch == null ){
			mgrMatch = GameObject.Find( "MatchManager" ).GetComponent<MatchManager>();
		}

		if( bActive == false ){
			return;
		}
		if( bServe == true ){
			goScore.animation.Play( "Score1PUpdate" );
		}else{
			goScore.animation.Play( "Score2PUpdate" );
		}
		
		
		// Same A/B pairing from POINT_TB; counts here stay 0–6 because 7 returned above, so the
		// highest clip is POINT_TB+13.
		if( point1P != point2P ){
			MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice( ( SNDID.SYS_VOICE )( (int)SNDID.SYS_VOICE.POINT_TB +(point1P *2) ), 1.0f, SNDID.SYS_VOICE.NONE );
			MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice( ( SNDID.SYS_VOICE )( (int)SNDID.SYS_VOICE.POINT_TB +((point2P *2)+1) ), 1.0f, ( SNDID.SYS_VOICE )( (int)SNDID.SYS_VOICE.POINT_TB +(point1P *2) ));
		}else{
			MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice( ( SNDID.SYS_VOICE )( (int)SNDID.SYS_VOICE.POINT_TB +(point1P *2) ), 1.0f, SNDID.SYS_VOICE.NONE );
			MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice( SNDID.SYS_VOICE.POINT_ALL, 1.0f, ( SNDID.SYS_VOICE )( (int)SNDID.SYS_VOICE.POINT_TB +(point1P *2) ));
		}
	}


	//次のポイントに更新
	public bool IncPoint( bool b1P ){
		
		bool bServe;

		// Side 1 scores: it climbs unless side 2 holds 4, in which case side 2 drops back to 3.
		// The changing side's Now sprite gets the count before and its Next sprite the count
		// after. For example, at 3–4 side 2 shows 4 then 3, giving 3–3 and returning false.
		if( b1P == true ){
			if( point2P <= 3 ){
				spNow1P.spriteName	= nameNumber[ point1P ];
				spNext1P.spriteName	= nameNumber[ point1P +1 ];
				spNow2P.spriteName	= nameNumber[ point2P ];
				spNext2P.spriteName	= nameNumber[ point2P ];
			
				point1P++;
				bServe = true;
			}else{
				spNow2P.spriteName	= nameNumber[ point2P ];
				spNext2P.spriteName	= nameNumber[ point2P -1 ];
				spNow1P.spriteName	= nameNumber[ point1P ];
				spNext1P.spriteName	= nameNumber[ point1P ];
				point2P--;
				bServe = false;
			}
			
		}else{
			// Mirror of the side 1 branch, with true returned when side 1's count drops from 4.
			if( point1P <= 3 ){
				spNow2P.spriteName	= nameNumber[ point2P ];
				spNext2P.spriteName	= nameNumber[ point2P +1 ];
				spNow1P.spriteName	= nameNumber[ point1P ];
				spNext1P.spriteName	= nameNumber[ point1P ];
				
				point2P++;
				bServe = false;
			}else{
				spNow1P.spriteName	= nameNumber[ point1P ];
				spNext1P.spriteName	= nameNumber[ point1P -1 ];
				spNow2P.spriteName	= nameNumber[ point2P ];
				spNext2P.spriteName	= nameNumber[ point2P ];
				point1P--;
				bServe = true;
			}
		}
		// Resizes each sprite to its newly named image.
		spNow1P.MakePixelPerfect();
		spNext1P.MakePixelPerfect();
		spNow2P.MakePixelPerfect();
		spNext2P.MakePixelPerfect();
		
		return	bServe;
	}
	
	//次のポイントに更新
	public bool IncTBPoint( bool b1P ){
		
		bool bServe;

		if( b1P == true ){
			// Same scheme as IncPoint with 6 as the ceiling: a side at 7 is pulled back to 6.
			if( point2P <= 6 ){
				spNow1P.spriteName	= nameTBNumber[ point1P ];
				spNext1P.spriteName	= nameTBNumber[ point1P +1 ];
				spNow2P.spriteName	= nameTBNumber[ point2P ];
				spNext2P.spriteName	= nameTBNumber[ point2P ];
			
				point1P++;
				bServe = true;
			}else{
				spNow2P.spriteName	= nameTBNumber[ point2P ];
				spNext2P.spriteName	= nameTBNumber[ point2P -1 ];
				spNow1P.spriteName	= nameTBNumber[ point1P ];
				spNext1P.spriteName	= nameTBNumber[ point1P ];
				point2P--;
				bServe = false;
			}
			
		}else{
			if( point1P <= 6 ){
				spNow2P.spriteName	= nameTBNumber[ point2P ];
				spNext2P.spriteName	= nameTBNumber[ point2P +1 ];
				spNow1P.spriteName	= nameTBNumber[ point1P ];
				spNext1P.spriteName	= nameTBNumber[ point1P ];
				
				point2P++;
				bServe = false;
			}else{
				spNow1P.spriteName	= nameTBNumber[ point1P ];
				spNext1P.spriteName	= nameTBNumber[ point1P -1 ];
				spNow2P.spriteName	= nameTBNumber[ point2P ];
				spNext2P.spriteName	= nameTBNumber[ point2P ];
				point1P--;
				bServe = true;
			}
		}
		spNow1P.MakePixelPerfect();
		spNext1P.MakePixelPerfect();
		spNow2P.MakePixelPerfect();
		spNext2P.MakePixelPerfect();
		
		return	bServe;
	}
	
	public bool	isPlaying(){
		return	goScore.animation.isPlaying;
	}
	
	
	/// <summary>
	/// The literal name equals entry 0 of both tables; sizes are left as they were.
	/// </summary>
	public void	ResetPoint(){
		point1P	= 0;
		point2P	= 0;
		spNow1P.spriteName	= "score_number00";
		spNext1P.spriteName	= "score_number00";
		spNow2P.spriteName	= "score_number00";
		spNext2P.spriteName	= "score_number00";
	}
}
