/*
 * Shows match announcements. ShowAnnounce picks a word sprite by IDX, plays the animations and the
 * matching system voice, and for point, deuce and tie-break cases adds a player-specific sub word.
 * WAIT shows nothing and starts a 2-second timer instead. Callers check isWait first, then
 * isWaitting or isPlaying, to learn when the next announcement may start; Update hides both word
 * objects once the first animation stops.
 */
using UnityEngine;

public class UI_Announce : MonoBehaviour {

	/// <summary>
	/// Values 0 to PLAY (13) index the words array directly, so the order must match that array.
	/// </summary>
	public enum IDX{	//! 順番固定
		WAIT = -2,		//! 2秒ウェイト

		NONE = -1,
		OUT = 0,			//! アウト
		FAULT ,				//! フォルト
		DOUBLE_FAULT,		//! ダブルフォルト
		DEUCE,				//! ジュース
		CHANGE_COURT,		//! コートチェンジ
		TIE_BREAK,			//! タイブレーク
		SERVICE_ACE,		//! サービスエース
		RETURN_ACE,			//! リターンエース
		GAME_POINT,			//! ゲームポイント
		SET_POINT,			//! セットポイント
		MATCH_POINT,		//! マッチポイント
		GAME_SERVER,		//! サーブ
		GAME_RECEIVER,		//! レシーブ

		PLAY,				//! ゲームスタート

		MAX,
	}

	/// <summary>
	/// Starts at 14, right after the 14 IDX word entries, so these values index words[14] through
	/// words[21].
	/// </summary>
	private enum IDX_SUB{
		MATCH_POINT_PLAYER = 14,
		MATCH_POINT_COM,

		GAME_POINT_PLAYER,
		GAME_POINT_COM,

		SET_POINT_PLAYER,
		SET_POINT_COM,

		DEUCE,
		TIE_BREAK,
	}

	public GameObject goOneWord;
	public GameObject goSubWord;
	public GameObject goAnimation1;
	public GameObject goAnimation2;

	private float timeStart;
	/// <summary>
	/// A negative value means no wait is pending; isWait only tests for a value above zero.
	/// </summary>
	public float timeWait = -1.0f;

	private AudioSource	asrcAnnounce;	// AudioSource

	private string[]	words = {
		"announce_out",
		"announce_fault",
		"announce_doublefault",
		"announce_deuce",
		"announce_changecourt",
		"announce_tiebreak",
		"announce_serviceace",
		"announce_returnace",
		"announce_gamepoint",
		"announce_setpoint",
		"announce_matchpoint",
		"announce_gameserver",
		"announce_gamereceiver",
		"announce_gamestart",
		"announce_matchpoint_sub00",
		"announce_matchpoint_sub01",
		"announce_gamepoint_sub00",
		"announce_gamepoint_sub01",
		"announce_setpoint_sub00",
		"announce_setpoint_sub01",
		"announce_deuce_sub00",
		"announce_tiebreak_sub00",
	};	//!< 表示に使う画像の名称

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// The sub word is hidden together with the main word, even while goAnimation2 may still be
		// playing.
		if(!goAnimation1.animation.isPlaying){
			// アナウンスのおわりが来たら、単語は非表示
			goOneWord.SetActive(false);
			goSubWord.SetActive(false);
		}

	}


	//************************************************************
	//! 単語の設定
	public void ShowAnnounce(IDX idx, bool bPlayer){
		// ランダムマッチだったら、サーブ・レシーブは出さない
		if((idx == IDX.GAME_SERVER || idx == IDX.GAME_RECEIVER)
		&& PLYENV.noMode == PLYENV.Mode.Quick ){
			// In Quick mode, the recursive call with WAIT reaches the WAIT case, so a 2-second
			// pause replaces the announcement.
			ShowAnnounce(IDX.WAIT, true);		// 次のアナウンスは待機入れとく
			return;
		}

		// アニメーションを見せる
		if(idx != IDX.WAIT){
			goAnimation1.animation.Play();
			SetOneWord((int)idx);
		}

		switch(idx){
		case IDX.MATCH_POINT:
			goAnimation2.animation.Play();
			// bPlayer chooses between the player and COM sub word; the voice is the same for both.
			if(bPlayer){
				SetSubWord((int)IDX_SUB.MATCH_POINT_PLAYER);
			} else {
				SetSubWord((int)IDX_SUB.MATCH_POINT_COM);
			}
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.MATCH_POINT);
			break;
		case IDX.SET_POINT:
			goAnimation2.animation.Play();
			if(bPlayer){
				SetSubWord((int)IDX_SUB.SET_POINT_PLAYER);
			} else {
				SetSubWord((int)IDX_SUB.SET_POINT_COM);
			}
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.SET_POINT);
			break;
		case IDX.GAME_POINT:
			goAnimation2.animation.Play();
			if(bPlayer){
				SetSubWord((int)IDX_SUB.GAME_POINT_PLAYER);
			} else {
				SetSubWord((int)IDX_SUB.GAME_POINT_COM);
			}
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.GAME_POINT);
			break;
		case IDX.DEUCE:
			goAnimation2.animation.Play();
			SetSubWord((int)IDX_SUB.DEUCE);
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.DEUCE);
			break;
		case IDX.TIE_BREAK:
			goAnimation2.animation.Play();
			SetSubWord((int)IDX_SUB.TIE_BREAK);
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.TIE_BREAK);
			break;

		case IDX.OUT:
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.OUT);
			break;
		case IDX.FAULT:
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.FAULT);
			break;
		case IDX.DOUBLE_FAULT:
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.DOUBLE_FAULT);
			break;
		case IDX.SERVICE_ACE:
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.SERVICE_ACE);
			break;
		case IDX.RETURN_ACE:
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.RETURN_ACE);
			break;
		case IDX.CHANGE_COURT:
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.CHANGE_COURT);
			break;
		case IDX.GAME_SERVER:
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.GAME_SERVER);
			break;
		case IDX.GAME_RECEIVER:
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.GAME_RECEIVER);
			break;
		case IDX.PLAY:
			asrcAnnounce = MonoBehaviourSingleton<SoundManager>.I.PlaySyetemVoice(SNDID.SYS_VOICE.PLAY);
			break;
		case IDX.WAIT:	// 特別に2秒待つ
			// Uses scaled Time.time, so the wait stops while the game is paused. Example: started
			// at 12.0, it ends once Time.time passes 14.0.
			timeWait = 2.0f;
			timeStart = Time.time;
			break;
		default:
			break;
		}
	}

	//! アナウンスの再生判定
	public bool isPlaying(){
		// The result is true while either the animation or the voice plays. Once the voice stops,
		// the reference is dropped, and later calls check only the animation.
		bool ret = goAnimation1.animation.isPlaying;
		if(asrcAnnounce != null){
			ret = ret || asrcAnnounce.isPlaying;
			
			if(!asrcAnnounce.isPlaying){
				asrcAnnounce = null;
			}
			
		}
		return ret;
	}


	private void SetOneWord(int idxWord){
		goOneWord.SetActive(true);	// 表示

		// The sprite is looked up under a child named "one" on every call.
		GameObject go = goOneWord.transform.FindChild("one").gameObject;
		UISprite spWord = go.GetComponent<UISprite>();
		spWord.spriteName = words[idxWord];
		spWord.MakePixelPerfect();
	}

	private void SetSubWord(int idxWord){
		goSubWord.SetActive(true);	// 表示

		GameObject go = goSubWord.transform.FindChild("one").gameObject;
		UISprite spWord = go.GetComponent<UISprite>();
		spWord.spriteName = words[idxWord];
		spWord.MakePixelPerfect();
	}


	//! 単語表示時間待ち
	public bool isWait(){
		return timeWait > 0.0f;
	}
	public bool isWaitting(){
		float time = Time.time;
		
		// Besides reporting, this ends the wait: once the time is over, it resets timeWait to -1,
		// so isWait then returns false.
		bool ret =  (timeStart + timeWait) > time;
		if(!ret){
			timeWait = -1.0f;
		}
		
		return ret;
	}
}
