using UnityEngine;

/// <summary>
/// Singleton that turns game results into points and stores the running total in the save data.
/// </summary>
public class PointManager : MonoBehaviourSingleton<PointManager>
{
	/// <summary>
	/// 加点タイプ
	/// </summary>
	public enum POINT_TYPE
	{
		RALLY_COUNT,     // ラリー回数
		MAX_COMBO,       // 最大ヒット数
		SHOKYU_WIN,      // 初級戦の勝率
		SHOKYU_LOSE,     // 初級戦の負け率
		CHUKYU_WIN,      // 中級戦の勝率
		CHUKYU_LOSE,     // 中級戦の負け率
		JOKYU_WIN,       // 上級戦の勝率
		JOKYU_LOSE,      // 上級戦の負け率
		MISSION_CLEAR,   // ミッションクリア回数
	}
	
	// レート
	public readonly int[] ratePoint = new int[] {
		1,	// ラリー回数
		1,	// 最大ヒット数
		100, // 初級戦の勝率
		20,  // 初級戦の負け率
		120, // 中級戦の勝率
		25,  // 中級戦の負け率
		140, // 上級戦の勝率
		30,  // 上級戦の負け率
		100, // ミッションクリア回数
	};
	
	/// <summary>
	/// 起動時に呼び出され
	/// ゲーム開始時に保存データをインスタンスに保持する
	/// </summary>
	protected override void Awake()
	{
		// Checks the SceneManager singleton, not this class, so DontDestroyOnLoad here depends on
		// whether SceneManager already exists.
		bool isSettedInstance = (MonoBehaviourSingleton<SceneManager>.I == null);
		base.Awake();
		if (isSettedInstance)
		{
			DontDestroyOnLoad(this);
		}

	}
	
	/// <summary>
	/// ポイント追加(純粋な数値を加算)
	/// </summary>
	/// <param name='value'>値</param>
	public void AddPoint(int value)
	{
		SaveLoad.savedata.numPoint += value;
	}
	
	/// <summary>
	/// ポイント追加
	/// </summary>
	/// <param name='idxType'>加点タイプ</param>
	/// <param name='value'>値</param>
	public void AddPoint(POINT_TYPE idxType, int value)
	{
		// Adds value times the rate for the type; e.g. 3 wins in CHUKYU_WIN give 3 * 120 = 360
		// points.
		SaveLoad.savedata.numPoint += CalcPoint(idxType, value);
	}
	
	/// <summary>
	/// ポイント設定(消費などで利用)
	/// </summary>
	/// <param name='value'>値</param>
	public void SetPoint(int value)
	{
		// Overwrites the stored total, so spending is done by the caller passing the reduced
		// value.
		SaveLoad.savedata.numPoint = value;
	}
	
	/// <summary>
	/// ポイント取得
	/// </summary>
	public int GetPoint()
	{
		return SaveLoad.savedata.numPoint;
	}
	
	/// <summary>
	/// 指定されたポイントタイプと値を元に加算するポイントを計算する
	/// </summary>
	/// <param name='idxType'>加点タイプ</param>
	/// <param name='value'>値</param>
	public int CalcPoint(POINT_TYPE idxType, int value)
	{
		// ratePoint is indexed by enum order, so its entries must stay in the same order as
		// POINT_TYPE.
		return value * ratePoint[(int)idxType];
	}
}
