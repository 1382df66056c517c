/*
 * Tracks achievement-style missions and unlockable rewards, both parsed from tab-separated text
 * assets on the first Awake. Each mission row becomes a MissionBehaviour subclass chosen by its
 * type column, and that subclass parses the rest of its row in SetContents. Game code calls
 * MissionUtility statics, which forward to manager loops that cast every mission of the matching
 * type. When a mission reports a new clear, the loop adds a point, increments the saved announce
 * count and raises a dialog flag. UpdateClearNum turns the cleared count into reward unlocks, and
 * progress moves through SaveLoad.savedata.
 */
using UnityEngine;
using System;

public class MissionTime : MissionBehaviour 
{
	/// <summary>
	/// Hour threshold, taken from the first tab-separated field of the contents.
	/// </summary>
	int hTime;

	public MissionTime()
	{
	}

	// 初期化
	public override void SetContents(string content)
	{
		typeMission = MissionType.TIME;

		// The contents are what is left of the row after the type, title and description. The
		// number must be followed by a tab, because an IndexOf result of -1 makes Substring throw.
		int idx = content.IndexOf("\t");
		this.hTime = Int32.Parse(content.Substring(0,idx));
	}
	/// <summary>
	/// Returns true only on the call that first clears the mission, and false once it is cleared,
	/// so the manager rewards it once. With hTime 5: hour 4 gives false, 5 gives true, and 6 gives
	/// false.
	/// </summary>
	public bool CheckClear(int hour)
	{
		if(isClear) return false;

		isClear = hour >= hTime;
		isNew = isClear;
		return isClear;
	}
}

public class MissionPlayMonth : MissionBehaviour 
{
	int noMonth;

	public MissionPlayMonth()
	{
	}
	
	// 初期化
	public override void SetContents(string content)
	{
		typeMission = MissionType.MONTH;
		
		int idx = content.IndexOf("\t");
		this.noMonth= Int32.Parse(content.Substring(0,idx));
	}
	/// <summary>
	/// The manager passes DateTime.Now.Month, so noMonth must be between 1 and 12 for this mission
	/// ever to clear.
	/// </summary>
	public bool CheckClear(int month)
	{
		if(isClear) return false;
		
		isClear = month == noMonth;
		isNew = isClear;
		return isClear;
	}
}

// コート指定のミッション
public class MissionCountCourt : MissionBehaviour 
{
	GameDefine.CourtID 	idCourt;	// 使用するコートの番号
	int					numNorma;	// 規定回数
	int					numCount;	// カウンタ

	public MissionCountCourt()
	{
	}

	// 初期化
	public override void SetContents(string content)
	{
		typeMission = MissionType.COUNT_COURT;

		int idx = content.IndexOf("\t");
		// Only the court id is used from the contents. The goal is fixed below rather than read
		// from the data.
		this.idCourt 	= (GameDefine.CourtID)Int32.Parse(content.Substring(0,idx));
		content = content.Substring(idx+1);

		this.numNorma 	= 10;				// 回数は固定
		this.numCount = 0;
	}

	// クリアチェック
	public bool AddCount(GameDefine.CourtID idxCourt, int value = 1)
	{
		// Plays on another court, plays after the mission has cleared and plays in Rally mode are
		// all ignored.
		if(idxCourt != this.idCourt)			return false;
		if(isClear)								return false;
		if(PLYENV.noMode == PLYENV.Mode.Rally)	return false;

		numCount += value;
		// Example: numCount 9 plus value 1 gives 10, which is at least 10, so the mission clears
		// and returns true on this call only.
		isClear = numCount >= numNorma;
		isNew = isClear;
		return isClear;
	}

	// データ変換
	public override int ConvertToData()
	{
		// The running count is the saved value, so partial progress survives save and load.
		// ConvertFromData restores it.
		return numCount;
	}
	public override void ConvertFromData(int data)
	{
		numCount = data;
	}

	// 初期化
	public override void Init()
	{
		base.Init();
		// base.Init resets the shared flags, and the counter is reset here as well.
		numCount = 0;
	}
}

// 特定のコートで自由にプレーしてクリアするもの
public class MissionPlayBasicCourt : MissionBehaviour 
{
	int bClear = 0;			// ビットフラグ
	/// <summary>
	/// 0x3f sets the six low bits, one for each court id from 0 to 5.
	/// </summary>
	int maskClear = 0x0003f;	// コートの数

	public MissionPlayBasicCourt()
	{
	}

	// 初期化
	public override void SetContents(string content)
	{
		typeMission = MissionType.PLAY_BASIC_COURT;
	}

	// 特定の番号の試合が終了したら呼出し
	public bool SetClear(GameDefine.CourtID idxCourt)
	{
		if(isClear)	return false;

		// Ids outside 0 to 5 produce a zero mask and change nothing, and replaying a court sets a
		// bit that is already set. Example: after courts 0 to 4, bClear is 0x1f. Court 5 makes it
		// 0x3f, the XOR with maskClear is 0, and the mission clears.
		int mask = maskClear & (1<<(int)idxCourt);
		bClear |= mask;
		isClear = (bClear ^ maskClear) == 0;
		isNew = isClear;
		return isClear;
	}

	// データ変換
	public override int ConvertToData() 		
	{
		// The whole bit set is the saved value, so courts played before a reload still count.
		return bClear;
	}
	public override void ConvertFromData(int data) 
	{
		bClear = data;
	}

	// 初期化
	public override void Init()
	{
		base.Init();
		bClear = 0;
	}
}

// 画面の特定ポイントを押したら発生
public class MissionUnique : MissionBehaviour
{
	IDX_M_Unique idUnique;

	public MissionUnique()
	{
	}

	// 初期化
	public override void SetContents(string content)
	{
		typeMission = MissionType.UNIQUE;
		
		int idx = content.IndexOf("\t");
		// SetClear clears this mission only when the reported id equals this one. Any other id
		// leaves it uncleared.
		this.idUnique = (IDX_M_Unique)Int32.Parse(content.Substring(0,idx));
	}
	public bool SetClear(IDX_M_Unique typeUnique)
	{
		if(isClear) return false;
		
		isClear= idUnique == typeUnique;
		isNew = isClear;
		return isClear;
	}
}

// そのほかのミッションをすべてクリアすると発生
public class MissionAllClear : MissionBehaviour 
{
	public MissionAllClear()
	{
	}

	// 初期化
	public override void SetContents(string content)
	{
		typeMission = MissionType.ALL_CLEAR;
	}

	// 最終クリアチェック
	public bool CheckClear()
	{
		if(isClear) return false;

		// Uses Instance, which searches the scene when nothing is cached, rather than I.
		MissionManager	mnr = MonoBehaviourSingleton<MissionManager>.Instance;
		mnr.UpdateClearNum();
		// The early return above means this mission is still uncleared. So numMission-1 cleared
		// means every other mission is done: with 20 missions, 19 cleared gives a clear.
		// UpdateClearNum can also unlock rewards as a side effect.
		isClear = mnr.numClear == mnr.numMission-1;			// 最後のミッションは除外する
		isNew = isClear;
		return isClear;
	}
}

// 報酬用クラス
public class EquipData
{
	public int 		numClear = 0;				// 発生する条件になるクリアの数
	public string 	nameTitle = string.Empty;	// 名前
	public string 	sContent = string.Empty;	// 説明
	public bool		isClear = false;
	public bool		isNew = false;

	public EquipData()
	{
	}
	public bool CheckClear(int clear)
	{
		if(isClear) return false;

		// Unlocks once the cleared-mission count reaches numClear. With numClear 3: clear 2 gives
		// false, 3 gives true, and a later 4 gives false because it is already cleared.
		isClear = numClear <= clear;
		isNew = isClear;
		return isClear;
	}
	public void Init()
	{
		isClear = false;
		isNew = false;
	}
}

// マネージャー
public class MissionManager : MonoBehaviourSingleton<MissionManager> 
{
	public int 					numMission;		// ミッションの数
	public int 					numEquip;		// 報酬の数
	public int					numClear;		// クリアした数
	public MissionBehaviour[]	mission;		// ミッションのデータ
	public TextAsset 			texMissionData;	// ミッションのテキストデータ
	public TextAsset 			texEquipData;	// 報酬のテキストデータ
	public EquipData[]		 	equip;			// 報酬のデータ
	public int					bEquipFlag;		// 報酬の獲得フラグ

	// コンストラクタ
	public MissionManager()
	{
	}

	// シングルトン用
	protected override void Awake () 
	{
	    // Records whether an instance was registered before base.Awake runs. Only the first
	    // manager builds the tables; a duplicate is destroyed in base.Awake and returns here.
	    bool ins = I == null;
		
		base.Awake ();
		
	    if(!ins)
	        return;

		// ミッションデータ読み込み
		CreateMission();
		CreateEquip();
	}

	// ミッションテーブル作成
	public void CreateMission()
	{
		// Layout: the first line holds the row count, followed by CRLF-separated rows of type,
		// title, description and a remainder, separated by tabs.
		string text = texMissionData.text;

		// 行数
		int idx = text.IndexOf("\r\n");
		this.numMission 	= Int32.Parse(text.Substring(0,idx));
		text = text.Substring(idx+2);

		// ミッションデータを生成
		mission = new MissionBehaviour[numMission];

		// １件ずつ処理
		for(int i=0;i<numMission;++i)
		{
			// 行末を探す
			idx = text.IndexOf("\r\n");		// 改行
			// A final row with no trailing CRLF is taken whole.
			string str = (idx != -1)? text.Substring(0,idx) : text;
			text = text.Substring(idx+2);	// 次行先頭の位置をキープ

			// タイプ
			idx = str.IndexOf("\t");
			// The type must match one of the switch cases below. Otherwise mission[i] stays null
			// and the assignment after the switch throws.
			MissionType	type= (MissionType)Int32.Parse(str.Substring(0,idx));
			str = str.Substring(idx+1);
			// 称号名
			idx = str.IndexOf("\t");
			string nameTitle = (str.Substring(0,idx));
			str = str.Substring(idx+1);
			// 説明文章
			idx = str.IndexOf("\t");
			string content = (str.Substring(0,idx));
			str = str.Substring(idx+1);

			// インスタンスを生成
			switch(type)
			{
			case MissionType.UNIQUE:			// ユニーク
				mission[i] = new MissionUnique();
				break;
			case MissionType.TOURNAMENT:		// トーナメントクリア
				mission[i] = new MissionTournament();
				break;
			case MissionType.FREEPLAY:			// フリープレーでのクリア
				mission[i] = new MissionFreePlay();
				break;
			case MissionType.COUNT:				// 条件指定カウンタ
				mission[i] = new MissionCount();
				break;
			case MissionType.TIME:				// 時間指定
				mission[i] = new MissionTime();
				break;
			case MissionType.MONTH:				// 月指定
				mission[i] = new MissionPlayMonth();
				break;
			case MissionType.COUNT_COURT:		// 指定されたコートを使った回数
				mission[i] = new MissionCountCourt();
				break;
			case MissionType.PLAY_BASIC_COURT:	// 指定されたコートいくつかを使ってクリアする。
				mission[i] = new MissionPlayBasicCourt();
				break;
			case MissionType.ALL_CLEAR:			// 全ミッションクリア
				mission[i] = new MissionAllClear();
				break;
			}
			
			mission[i].nameTitle = nameTitle;	// 称号名
			mission[i].sContent= content;		// 説明文章
			// SetContents receives only the text after the third tab.
			mission[i].SetContents(str);		// コンテンツ
		}
	}

	// 報酬テーブル作成
	public void CreateEquip()
	{
		// Rows hold title, description and required clear count, separated by tabs. The last field
		// is parsed whole, so it must hold just the number.
		string text = texEquipData.text;
		
		// 行数
		int idx = text.IndexOf("\r\n");
		this.numEquip = Int32.Parse(text.Substring(0,idx));
		text = text.Substring(idx+2);
		
		// ミッションデータを生成
		equip = new EquipData[numEquip];
		
		// １件ずつ処理
		for(int i=0;i<numEquip;++i)
		{
			// 行末を探す
			idx = text.IndexOf("\r\n");		// 改行
			string str = (idx != -1)? text.Substring(0,idx) : text;
			text = text.Substring(idx+2);	// 次行先頭の位置をキープ
			
			// 称号名
			idx = str.IndexOf("\t");
			string nameTitle = (str.Substring(0,idx));
			str = str.Substring(idx+1);
			// 説明文章
			idx = str.IndexOf("\t");
			string content = (str.Substring(0,idx));
			str = str.Substring(idx+1);
			// 発生するのに必要なクリア数
			int clear = Int32.Parse(str);

			equip[i] = new EquipData();
			equip[i].nameTitle = nameTitle;	// 称号名
			equip[i].sContent= content;		// 説明文章
			equip[i].numClear = clear;		// 発生条件になっているクリアの数
		}
	}

	/*--------------------------------------------------------------------------------
	 	指定したモードがクリアされている
		@param idxClass		: 難易度
		@param idxChara		: キャラの番号
	 * -------------------------------------------------------------------------------*/
	public void TournamentClear(int idxClass, GameDefine.CharaID idxChara)
	{
		// Every tournament mission is offered the clear, so several can clear in one call. Each
		// one adds a point, an announce count and a dialog flag.
		for(int i=0;i<this.numMission;++i)
		{
			if(this.mission[i].typeMission != MissionType.TOURNAMENT)	continue;
			// クリアチェック
			if(((MissionTournament)this.mission[i]).SetClear(idxClass,idxChara))
			{
				MonoBehaviourSingleton<PointManager>.I.AddPoint(PointManager.POINT_TYPE.MISSION_CLEAR, 1);
				SaveLoad.savedata.numClearAnnounce += 1;

				// 通知Dialogにメッセージをセット
				MonoBehaviourSingleton<DialogManager>.I.SetFlag(Dialog_ID.MISSION_CLEAR);
			}
		}
	}

	/*--------------------------------------------------------------------------------
	 	指定したモードがクリアされている
		@param idxClass		: 難易度
		@param idxChara		: キャラの番号
	 * -------------------------------------------------------------------------------*/
	public void FreePlayClear(int idxClass, GameDefine.CharaID idxChara)
	{
		for(int i=0;i<this.numMission;++i)
		{
			if(this.mission[i].typeMission != MissionType.FREEPLAY)	continue;
			if(((MissionFreePlay)this.mission[i]).SetClear(idxClass,idxChara))
			{
				MonoBehaviourSingleton<PointManager>.I.AddPoint(PointManager.POINT_TYPE.MISSION_CLEAR, 1);
				SaveLoad.savedata.numClearAnnounce += 1;

				// 通知Dialogにメッセージをセット
				MonoBehaviourSingleton<DialogManager>.I.SetFlag(Dialog_ID.MISSION_CLEAR);
			}
		}
	}

	/*--------------------------------------------------------------------------------
	 	カウンタ
	 * -------------------------------------------------------------------------------*/
	public void AddCount(CountType idxCount, int value = 1)
	{
		// Follows the same per-mission pattern as TournamentClear, but for counter missions.
		for(int i=0;i<this.numMission;++i)
		{
			if(this.mission[i].typeMission != MissionType.COUNT)	continue;
			if(((MissionCount)this.mission[i]).AddCount(idxCount,value))
			{
				MonoBehaviourSingleton<PointManager>.I.AddPoint(PointManager.POINT_TYPE.MISSION_CLEAR, 1);
				SaveLoad.savedata.numClearAnnounce += 1;

				// 通知Dialogにメッセージをセット
				MonoBehaviourSingleton<DialogManager>.I.SetFlag(Dialog_ID.MISSION_CLEAR);
			}
		}
	}
	public void CheckPlayTime()
	{
		for(int i=0;i<this.numMission;++i)
		{
			if(this.mission[i].typeMission == MissionType.TIME)
			{
				// The argument must convert implicitly to int, so this is integer division into
				// whole hours: 7199 seconds gives 1.
				if(((MissionTime)this.mission[i]).CheckClear(SaveLoad.savedata.totalPlayTime/3600))
				{
					MonoBehaviourSingleton<PointManager>.I.AddPoint(PointManager.POINT_TYPE.MISSION_CLEAR, 1);
					SaveLoad.savedata.numClearAnnounce += 1;

					// 通知Dialogにメッセージをセット
					MonoBehaviourSingleton<DialogManager>.I.SetFlag(Dialog_ID.MISSION_CLEAR);
				}
			}
			if(this.mission[i].typeMission == MissionType.MONTH)
			{
				// Month missions are checked in the same pass, so one call can clear both kinds.
				if(((MissionPlayMonth)this.mission[i]).CheckClear(DateTime.Now.Month))
				{
					MonoBehaviourSingleton<PointManager>.I.AddPoint(PointManager.POINT_TYPE.MISSION_CLEAR, 1);
					SaveLoad.savedata.numClearAnnounce += 1;

					// 通知Dialogにメッセージをセット
					MonoBehaviourSingleton<DialogManager>.I.SetFlag(Dialog_ID.MISSION_CLEAR);
				}
			}
		}
	}

	// コートのカウントアップ
	public void CountCaurt(GameDefine.CourtID idxCourt)
	{
		// One court event feeds both the per-court counters and the court bit-set missions.
		for(int i=0;i<this.numMission;++i)
		{
			if(this.mission[i].typeMission == MissionType.COUNT_COURT)
			{
				if(((MissionCountCourt)this.mission[i]).AddCount(idxCourt,1))
				{
					MonoBehaviourSingleton<PointManager>.I.AddPoint(PointManager.POINT_TYPE.MISSION_CLEAR, 1);
					SaveLoad.savedata.numClearAnnounce += 1;

					// 通知Dialogにメッセージをセット
					MonoBehaviourSingleton<DialogManager>.I.SetFlag(Dialog_ID.MISSION_CLEAR);
				}
			}
			if(this.mission[i].typeMission == MissionType.PLAY_BASIC_COURT)
			{
				if(((MissionPlayBasicCourt)this.mission[i]).SetClear(idxCourt))
				{
					MonoBehaviourSingleton<PointManager>.I.AddPoint(PointManager.POINT_TYPE.MISSION_CLEAR, 1);
					SaveLoad.savedata.numClearAnnounce += 1;
					
					// 通知Dialogにメッセージをセット
					MonoBehaviourSingleton<DialogManager>.I.SetFlag(Dialog_ID.MISSION_CLEAR);
				}
			}
		}
	}
	// ユニークミッションのフラグをセット
	public void ClearUnique(IDX_M_Unique idxUnique)
	{
		for(int i=0;i<this.numMission;i++)
		{
			if(this.mission[i].typeMission != MissionType.UNIQUE)	continue;
			if(((MissionUnique)this.mission[i]).SetClear(idxUnique))
			{
				MonoBehaviourSingleton<PointManager>.I.AddPoint(PointManager.POINT_TYPE.MISSION_CLEAR, 1);
				SaveLoad.savedata.numClearAnnounce += 1;

				// 通知Dialogにメッセージをセット
				MonoBehaviourSingleton<DialogManager>.I.SetFlag(Dialog_ID.MISSION_CLEAR);
			}
		}
	}

	// 全ミッションクリア
	public void AllClearCheck()
	{
		for(int i=0;i<this.numMission;i++)
		{
			if(this.mission[i].typeMission != MissionType.ALL_CLEAR)	continue;
			if(((MissionAllClear)this.mission[i]).CheckClear())
			{
				MonoBehaviourSingleton<PointManager>.I.AddPoint(PointManager.POINT_TYPE.MISSION_CLEAR, 1);
				SaveLoad.savedata.numClearAnnounce += 1;

				// 通知Dialogにメッセージをセット
				MonoBehaviourSingleton<DialogManager>.I.SetFlag(Dialog_ID.MISSION_CLEAR);
			}
		}
	}

	// クリアしたミッションの数を更新
	public void UpdateClearNum()
	{
		// The count is rebuilt from the isClear flags rather than incremented, so repeated calls
		// give the same number.
		int sum = 0;
		for(int i=0;i<this.numMission;++i)
		{
			if(this.mission[i].isClear)
			{
				sum ++;
			}
		}
		this.numClear = sum;

		// 称号が発生したときはＤｌｇにフラグを立てる
		for(int i=0;i<this.numEquip;++i)
		{
			// Only rewards unlocked by this call return true, so each unlock raises EFFECT_RELEASE
			// once.
			if(this.equip[i].CheckClear(this.numClear))
			{
				// 通知Dialogにメッセージをセット
				MonoBehaviourSingleton<DialogManager>.I.SetFlag(Dialog_ID.EFFECT_RELEASE);
			}
		}
	}
	// 見たらNEWは外す
	public void RemoveNewMission()
	{
		for(int i=0;i<this.numMission;++i)
		{
			// Clears the NEW marks on missions only; rewards use RemoveNewEquip.
			this.mission[i].isNew = false;
		}
	}
	public void RemoveNewEquip()
	{
		for(int i=0;i<this.numEquip;++i)
		{
			this.equip[i].isNew = false;
		}
	}

	void Update () 
	{
	}

	// データ生成
	public void ToSaveData()
	{
		// ミッションデータ
		if (SaveLoad.savedata.sMissionData == null)
			SaveLoad.savedata.sMissionData = new int[numMission];
		if (SaveLoad.savedata.bMissionClear == null)
			SaveLoad.savedata.bMissionClear= new bool[numMission];
		if (SaveLoad.savedata.bMissionNew == null)
			SaveLoad.savedata.bMissionNew= new bool[numMission];

		// Save arrays are created only when null, so existing arrays are reused and must be at
		// least numMission long.
		for(int i=0;i<this.numMission;i++)
		{
			SaveLoad.savedata.sMissionData[i]= this.mission[i].ConvertToData();
			SaveLoad.savedata.bMissionClear[i]= this.mission[i].isClear;
			SaveLoad.savedata.bMissionNew[i]= this.mission[i].isNew;
		}

		// 報酬データ
		if (SaveLoad.savedata.bEquipClear == null)
			SaveLoad.savedata.bEquipClear= new bool[numEquip];
		if (SaveLoad.savedata.bEquipNew == null)
			SaveLoad.savedata.bEquipNew = new bool[numEquip];

		for(int i=0;i<this.numEquip;i++)
		{
			SaveLoad.savedata.bEquipClear[i]= this.equip[i].isClear;
			SaveLoad.savedata.bEquipNew[i]= this.equip[i].isNew;
		}
		// The reward ownership bits are copied as a single int.
		SaveLoad.savedata.byEquip = this.bEquipFlag;
	}
	// データから取得する
	public void FromSaveData()
	{
		// The save arrays must exist and be at least as long as the tables, or the indexing below
		// throws.
		for(int i=0;i<this.numMission;i++)
		{
			this.mission[i].ConvertFromData(SaveLoad.savedata.sMissionData[i]);
			this.mission[i].isClear = SaveLoad.savedata.bMissionClear[i];
			this.mission[i].isNew = SaveLoad.savedata.bMissionNew[i];
		}
		for(int i=0;i<this.numEquip;i++)
		{
			this.equip[i].isClear = SaveLoad.savedata.bEquipClear[i];
			this.equip[i].isNew = SaveLoad.savedata.bEquipNew[i];
		}
		this.bEquipFlag = SaveLoad.savedata.byEquip;
	}

	// 初期化
	public void Init()
	{
		// Returns every mission and reward to its fresh state and clears all ownership bits.
		for(int i=0;i<this.numMission;i++)
		{
			this.mission[i].Init();
		}
		for(int i=0;i<this.numEquip;i++)
		{
			this.equip[i].Init();
		}
		this.bEquipFlag = 0;
	}

	// IsEquip
	public bool IsEquip(int no)
	{
		// Tests one bit: no 3 checks 0x8.
		return ((this.bEquipFlag & (1<<no)) != 0);
	}

	// NEWを見つける
	public bool FindNew()
	{
		// Scans missions only, so a new reward alone does not make this return true.
		bool ret = false;
		for(int i=0;i<this.numMission;i++)
		{
			if(this.mission[i].isNew)
			{
				ret = true;
				break;
			}
		}
		return ret;
	}
}


// 外部公開用ユーティリティ
public class MissionUtility
{
	// トーナメントクリア
	public static void TournamentClear(int idxClass, GameDefine.CharaID idxChara)
	{
		if(MonoBehaviourSingleton<MissionManager>.I == null)	return;
		MonoBehaviourSingleton<MissionManager>.I.TournamentClear(idxClass,idxChara);
	}
	// フリープレーでのクリア用
	public static void FreePlayClear(int idxClass, GameDefine.CharaID idxChara)
	{
		if(MonoBehaviourSingleton<MissionManager>.I == null)	return;
		MonoBehaviourSingleton<MissionManager>.I.FreePlayClear(idxClass,idxChara);
	}
	// カウンタ
	public static void AddCount(CountType idxCount, int value = 1)
	{
		if(MonoBehaviourSingleton<MissionManager>.I == null)	return;
		MonoBehaviourSingleton<MissionManager>.I.AddCount(idxCount,value);
	}
	// 時間チェック
	public static void CheckPlayTime()
	{
		if(MonoBehaviourSingleton<MissionManager>.I == null)	return;
		MonoBehaviourSingleton<MissionManager>.I.CheckPlayTime();
	}
	// コートを利用した
	public static void CountCaurt(GameDefine.CourtID idxCourt)
	{
		if(MonoBehaviourSingleton<MissionManager>.I == null)	return;
		MonoBehaviourSingleton<MissionManager>.I.CountCaurt(idxCourt);
	}
	// ユニーク
	public static void ClearUnique(IDX_M_Unique idxUnique)
	{
		if(MonoBehaviourSingleton<MissionManager>.I == null)	return;
		MonoBehaviourSingleton<MissionManager>.I.ClearUnique(idxUnique);
	}
}
