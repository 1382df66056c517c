/*
 * Holds one side's match score: points, games for each set, sets won, tie-break points and the
 * advantage, fault, server and point-scored flags. It also owns that side's player object. Awake
 * spawns the player from the match prefab with the 1P or 2P character and costume, chosen by the
 * object's name, and makes only Team02 CPU-controlled. The increment methods clamp against limits
 * read from the MatchManager, and the rest pass show, hide, icon and motion requests on to the
 * player.
 */
using UnityEngine;

public class TeamManager : MonoBehaviour
{
	private const int maxSet = 5;

	public MatchManager _Match;
	
	private GameObject _Player01;			// プレイヤー
	private PlayerManager _Player01Mng;		// プレイヤーマネージャ

	private CourtManager.Area _CourtArea;		// 現在エリア（中央1P or 中央2P)
	public CourtManager.Side _CourtSide;

	public int _Point;							// ポイント
	/// <summary>
	/// One game count per set, so NowSet must stay below maxSet.
	/// </summary>
	public int[] _Game = new int [maxSet];			// ゲーム
	public int _Set;							// セット
	private bool _Advantage;					// アドバンテージ
	public int _TBPoint;						// タイブレイク時のポイント
	private bool _ServeFault;					// サーフェイルしてしまった（同ポイントで、２本サーブできないように）
	private int _NowSet;						// 現在のセット（セットカウントの為）
	private bool _IsServer;						// サーバーかどうか（戦績画面のサーブや、サーブ回数の為）
	private bool _IsGetPoint;					// ポイントゲットしたかどうか（ボールの向きを決める為）
	
	public int TeamID{
		get{ return teamID; }
	}
	public GameObject Player01{
		get{ return _Player01; }
	}
	public PlayerManager Player01Mng{
		get{ return _Player01Mng; }
	}
	public CourtManager.Area CourtArea{
		get{ return _CourtArea; }
		set{ _CourtArea = value; }
	}
	public int Point{
		get{ return _Point; }
		set{ _Point = value; }
	}
	public int Game{
		get{ return GetGame(); }
	}
	public int GetGame(int set)
	{
		return _Game[set];
	}
	public int GetGame()
	{
		return GetGame(NowSet);
	}
	public int Set{
		get{ return _Set; }
		set{ _Set = value; }
	}
	public bool Advantage{
		get{ return _Advantage; }
		set{ _Advantage = value; }
	}
	public int TBPoint{
		get{ return _TBPoint; }
		set{ _TBPoint = value; }
	}
	public bool ServeFault{
		get{ return _ServeFault; }
		set{ _ServeFault = value; }
	}
	public int NowSet{
		get{ return _NowSet; }
	}
	public bool IsServer{
		get{ return _IsServer; }
	}
	public bool IsGetPoint{
		get{ return _IsGetPoint; }
		set{ _IsGetPoint = value; }
	}
	public enum Icon{
		Good,			// ナイスリターン（カメラ撮影対象）
		Bad,			// ミスリターン（コート外に笑顔）
		Wait,			// ウエイト（今リターンかって目立たせるため）
		GoodHit,		// ハットトリック（３打地点、後３打目続けて返す）
		VeryGoodHit,	// ミラクルハットトリック（５打地点、後３打目続けて返す）
	}
	
	public enum ID{ TEAM01, TEAM02 }
	/// <summary>
	/// Starts at -1 and is copied to the player in Awake, so the value must already be set, e.g. in
	/// the inspector.
	/// </summary>
	public int teamID = -1;

	void Awake()
	{
		if(_Player01 == null)
		{
			if(this.gameObject.name == "Team01"){
				// The object named Team01 gets the 1P character and costume; any other name gets
				// the 2P ones.
				_Player01 = (GameObject)(Instantiate(_Match.GetPreFabPlayer(PLYENV.noChara_1p,PLYENV.noCostume_1p)));
			}else{
				_Player01 = (GameObject)(Instantiate(_Match.GetPreFabPlayer(PLYENV.noChara_2p,PLYENV.noCostume_2p)));
			}
			_Player01.name = this.gameObject.name + "_Player_01";
		}
		if(_Player01Mng == null)
		{
			// The spawned prefab needs a PlayerManager, since its fields are set right away.
			_Player01Mng = (PlayerManager)(_Player01.GetComponent( typeof(PlayerManager)));
			_Player01Mng.teamID = teamID;
			_Player01Mng._IsCPU = true;
			// Only the object named Team02 ends up CPU-controlled.
			_Player01Mng._IsCPU = (this.gameObject.name == "Team02" ? true : false);
		}
	}
	void Start ()
	{
		
	}
	void Update ()
	{
	}
	
	/// <summary>
	/// プレイヤー位置とボールの向き設定
	/// </summary>
	/// <param name="side">左右(現在サービスエリアが２つになっているので)</param>
	/// <param name="is_serve">サービスフラグ（何もしてないときはウエイトモーションになるよう）</param>
	public void Ready(CourtManager.Side side, bool is_serve)
	{
		_Player01Mng.Ready(_CourtArea, side, 0, is_serve);
		_IsServer = is_serve;
		// Clears the point-scored flag for the new rally; IncPoint and IncTBPoint set it again.
		_IsGetPoint = false;
	}
	public PlayerManager GetPlayer( int side)
	{
		// Returns null when the player is not on the requested side, so callers must check the
		// result.
		if(Player01Mng.CourtSide == side){
			return Player01Mng;
		}else{
			return null;
		}
	}
	public void IncPoint()
	{ 
		_Point++;
		// Caps at PointMax, e.g. with PointMax 4 a score of 4 stays at 4, yet _IsGetPoint is still
		// set.
		_Point = (_Point > _Match.PointMax ? _Match.PointMax : _Point);
		_IsGetPoint = true;
	}
	public void IncGame()
	{
		_Game[NowSet]++;
		// Allows one game past GameMax, e.g. GameMax 6 lets the count reach 7 but not 8.
		_Game[NowSet] = (_Game[NowSet] > (_Match.GameMax + 1) ? (_Match.GameMax + 1) : _Game[NowSet]);
	}
	public void IncSet()
	{
		_Set++;
		// Once WinSetMax is reached, further calls leave the count there.
		_Set = (_Set >= _Match.WinSetMax ? _Match.WinSetMax : _Set);
	}
	public void IncTBPoint()
	{
		// Unlike IncPoint, tie-break points have no cap.
		_TBPoint++;
		_IsGetPoint = true;
	}
	public void IncNowSet()
	{
		_NowSet++;
	}
	public void Show()
	{
		if( Player01 != null)
		{
			Player01.SetActive(true);
		}
		if( _Player01Mng != null)
		{
			_Player01Mng.Show();
		}
	}
	public void Hide()
	{
		if( Player01 != null)
		{
			Player01.SetActive(false);
		}
		if( _Player01Mng != null)
		{
			_Player01Mng.Hide();
		}
	}
	/// <summary>
	/// アイコン表示
	/// </summary>
	public void ShowIcon(Icon icon)
	{
		// IconGood is only the starting value; every Icon member maps to its own effect below.
		EffectManager.PlayerID id = EffectManager.PlayerID.IconGood;
		switch(icon){
			case Icon.Good:			id = EffectManager.PlayerID.IconGood; break;
			case Icon.Bad:			id = EffectManager.PlayerID.IconBad; break;
			case Icon.Wait:			id = EffectManager.PlayerID.IconWait; break;
			case Icon.GoodHit:		id = EffectManager.PlayerID.IconGoodHit; break;
			case Icon.VeryGoodHit:	id = EffectManager.PlayerID.IconVeryGoodHit; break;
		}
		if( Player01Mng != null)
		{
			Player01Mng.PlayEffect(id);
		}
	}
	/// <summary>
	/// アイコン隠す
	/// </summary>
	public void HideIcon()
	{
		if( Player01Mng != null)
		{
			// Stops all five icon effects, whichever one is showing.
			Player01Mng.StopEffect(EffectManager.PlayerID.IconGood);
			Player01Mng.StopEffect(EffectManager.PlayerID.IconBad);
			Player01Mng.StopEffect(EffectManager.PlayerID.IconWait);
			Player01Mng.StopEffect(EffectManager.PlayerID.IconGoodHit);
			Player01Mng.StopEffect(EffectManager.PlayerID.IconVeryGoodHit);
		}
	}

	public void PlayWinMotion()
	{
		if( Player01Mng != null)
		{
			Player01Mng.PlayWinMotion();
		}
	}
	public void PlayLoseMotion()
	{
		if( Player01Mng != null)
		{
			Player01Mng.PlayLoseMotion();
		}
	}
}
