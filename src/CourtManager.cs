/*
 * Loads every court parameter record when the component wakes, keeps the one chosen by _CourtID,
 * flips its Z bounce range, and spawns the court prefab as a child. The ball* properties read and
 * write that chosen entry, so they only hold loaded values after Awake has run. Static tables give
 * default player positions, rotations, serve spots and serve targets, indexed by area, then side,
 * then slot. Each half of the court is split into a 3x3 grid, and GetDivisionPosition returns a
 * cell's center on whichever half a source point lies.
 */
using UnityEngine;
using System;

public class CourtManager : MonoBehaviour {

	/// <summary>
	/// Awake fills this with one entry per record the loader reports; only the entry at _CourtID is
	/// used afterwards.
	/// </summary>
	private CourtParam[] _CourtPrmTbl = null;	// NOTE: 容量の大きい配列をスタックに積みたくなかったから。
	/// <summary>
	/// Holds the selected entry with its Z bounds already flipped in Awake; every ball* property
	/// goes through it.
	/// </summary>
	private CourtParam _CourtPrm;

	// コートプレハブ.
	public GameObject _PrefabModel = null;

	public GameObject _StartCam = null;
	public GameObject _EndCam = null;

	private GameObject _Model = null;
	private CourtParamLoader _CourtParamLoader = new CourtParamLoader();
	/// <summary>
	/// Must hold a valid table index before Awake runs, because Awake indexes the table with it.
	/// </summary>
	public int _CourtID = -1;


	public enum Area{
		None = -1,
		Area01,				// カメラがコートショートサイド側にあります	
		Area02,				// カメラがコートロングサイド側にあります
	}

	public enum Side{
		None = -1,
		Fore,				// 前衛
		Back,				// 後衛
	}

	public float ballAreaX_Min
	{
		set{_CourtPrm.ball_area_x_min = value;}
		get{return _CourtPrm.ball_area_x_min;}
	}

	public float ballAreaX_Max
	{
		set{_CourtPrm.ball_area_x_max = value;}
		get{return _CourtPrm.ball_area_x_max;}
	}

	/// <summary>
	/// Returns the flipped value. A loaded range of 2 to 10 reads back as min -10 and max -2.
	/// </summary>
	public float ballAreaZ_Min
	{
		set{_CourtPrm.ball_area_z_min = value;}
		get{return _CourtPrm.ball_area_z_min;}
	}

	public float ballAreaZ_Max
	{
		set{_CourtPrm.ball_area_z_max = value;}
		get{return _CourtPrm.ball_area_z_max;}
	}

	public float ballBoundSp
	{
		set{_CourtPrm.ball_bound_sp = value;}
		get{return _CourtPrm.ball_bound_sp;}
	}

	public float ballBoundUp
	{
		set{_CourtPrm.ball_bound_up = value;}
		get{return _CourtPrm.ball_bound_up;}
	}

	#region NEW!!
	// コートアウト
	public static float courtOutWidthS = 8.429999f;			// シングルス時のコートアウトライン
	public static float courtOutWidthD = 11.17f;			// ダブルス時のコートアウトライン
	// レシーブラインラインの最大値
	public static float receiveLRMAX_S = 3.6149998f;		// シングルス使用時の最大値X
	/// <summary>
	/// The doubles limit adds 1.37 to the singles limit: 3.615 + 1.37 ≈ 4.985.
	/// </summary>
	public static float receiveLRMAX_D = receiveLRMAX_S + 1.37f;	// ダブルス使用時の最大値X


	/// <summary>
	/// GetDefaultPos indexes this as [area][side][pos], and pos is 0 or 1. Each Area02 point is the
	/// matching Area01 point with x and z negated.
	/// </summary>
	private static Vector3[][][] defaultPos = new Vector3[][][]{
		// area01
		new Vector3[][]{
			// side_fore
			new Vector3[]{
				new Vector3( 2.5f, 0f,  12f),		// position_center
				new Vector3(-2.5f, 0f,   8f),		// position_left
			},
			// side_back
			new Vector3[]{
				new Vector3(-2.5f, 0f,  12f),		// position_center
				new Vector3( 2.5f, 0f,   8f),		// position_left
			},
		},
		// area02
		new Vector3[][]{
			// side_fore
			new Vector3[]{
				new Vector3(-2.5f, 0f, -12f),		// position_center
				new Vector3( 2.5f, 0f,  -8f),		// position_left
			},
			// side_back
			new Vector3[]{
				new Vector3( 2.5f, 0f, -12f),		// position_center
				new Vector3(-2.5f, 0f,  -8f),		// position_left
			},
		}
	};

	/// <summary>
	/// Holds one rotation per area: area 0 turns 180 degrees about Y and area 1 does not turn.
	/// </summary>
	private static Vector3[] defaultRot = new Vector3[]{
		new Vector3(0f,180, 0),
		new Vector3(0, 0f, 0),
	};

	/// <summary>
	/// Indexed as [area][side]; the area 1 points are the area 0 points with x and z negated.
	/// </summary>
	private static Vector3[][] ServePos = new Vector3[][]{
		new Vector3[]{
			new Vector3(2f, 0f, 12f),
			new Vector3(-2f, 0f, 12f),
		},
		new Vector3[]{
			new Vector3(-2f, 0f, -12f),
			new Vector3(2f, 0f, -12f),	
		}
	};

	/// <summary>
	/// Each side holds three targets on the half opposite that area's serve spots: z is -5 for area
	/// 0 and 5 for area 1.
	/// </summary>
	private static Vector3[][][] ServeTargetPos = new Vector3[][][]{
		// area01（コート後方でサーブを受ける側）
		new Vector3[][]{
			// right
			new Vector3[]{
				new Vector3(-0.5f, 0f, -5f),
				new Vector3(-2f, 0f, -5f),
				new Vector3(-3.5f, 0f, -5f),
			},
			// left
			new Vector3[]{
				new Vector3(3.5f, 0f, -5f),
				new Vector3(2f, 0f, -5f),
				new Vector3(0.5f, 0f, -5f),
			},
		},
		// area02（コート前方でサーブを受ける側）
		new Vector3[][]{
			// right
			new Vector3[]{
				new Vector3(0.5f, 0f, 5f),
				new Vector3(2f, 0f, 5f),
				new Vector3(3.5f, 0f, 5f),
			},
			// left
			new Vector3[]{
				new Vector3(-3.5f, 0f, 5f),
				new Vector3(-2f, 0f, 5f),
				new Vector3(-0.5f, 0f, 5f),
			},
		}
	};

	/// <summary>
	/// Arguments are not range-checked, so an index outside the table throws
	/// IndexOutOfRangeException.
	/// </summary>
	public Vector3 GetDefaultPos(int area,int side,int pos)
	{
		return defaultPos[area][side][pos];
	}
	public Vector3 GetDefaultRot(int area)
	{
		return defaultRot[area];
	}
	public Vector3 GetServePos(int area,int side)
	{
		return ServePos[area][side];
	}
	/// <summary>
	/// Returns the shared static array itself, so writing into the result changes it for every
	/// later caller.
	/// </summary>
	public Vector3[] GetServeTargetPos(int area,int side)
	{
		return ServeTargetPos[area][side];
	}

	#endregion




	#region ボールが落下するときの分割エリア

	public static float courtWidth = 10.97f;

	public static float courtDepth = 23.77f;

	public static int divisionWidthCount = 3;

	public static int divisionDepthCount = 3;

	public static float divisionWidth = courtWidth / divisionWidthCount;

	/// <summary>
	/// The depth covers the court length plus 3 units, split into two halves of three rows each:
	/// 26.77 / 6 ≈ 4.462 per row.
	/// </summary>
	public static float divisionDepth = (courtDepth + 3.0f) / (2.0f * divisionDepthCount);

	public static float minWidth = -(courtWidth / 2.0f);

	/// <summary>
	/// The grid spans x from -5.485 to 5.485 and z from -13.385 to 13.385.
	/// </summary>
	public static float minDepth = -((courtDepth + 3.0f) / 2.0f);

	public static float maxWidth = (courtWidth / 2.0f);

	public static float maxDepth = ((courtDepth + 3.0f) / 2.0f);

	/// <summary>
	/// Cells start at the +x,+z corner and step toward -x, then toward -z. Cell 0 covers x 1.828 to
	/// 5.485 and z 8.923 to 13.385, and the bottom row ends at z 0. A Rect's y holds the z
	/// coordinate.
	/// </summary>
	private static Rect[] nearDvisionInfo = new Rect[]
	{
		// 上段
		new Rect(maxWidth - (divisionWidth * 1), maxDepth - (divisionDepth * 1), divisionWidth, divisionDepth),
		new Rect(maxWidth - (divisionWidth * 2), maxDepth - (divisionDepth * 1), divisionWidth, divisionDepth),
		new Rect(maxWidth - (divisionWidth * 3), maxDepth - (divisionDepth * 1), divisionWidth, divisionDepth),
		// 中段
		new Rect(maxWidth - (divisionWidth * 1), maxDepth - (divisionDepth * 2), divisionWidth, divisionDepth),
		new Rect(maxWidth - (divisionWidth * 2), maxDepth - (divisionDepth * 2), divisionWidth, divisionDepth),
		new Rect(maxWidth - (divisionWidth * 3), maxDepth - (divisionDepth * 2), divisionWidth, divisionDepth),
		// 下段
		new Rect(maxWidth - (divisionWidth * 1), maxDepth - (divisionDepth * 3), divisionWidth, divisionDepth),
		new Rect(maxWidth - (divisionWidth * 2), maxDepth - (divisionDepth * 3), divisionWidth, divisionDepth),
		new Rect(maxWidth - (divisionWidth * 3), maxDepth - (divisionDepth * 3), divisionWidth, divisionDepth),
	};

	/// <summary>
	/// Mirrors the near grid from the -x,-z corner, so each index here is the point reflection of
	/// the same index there. The grid spans z from -13.385 to 0.
	/// </summary>
	private static Rect[] farDvisionInfo = new Rect[]
	{
		// 上段
		new Rect(minWidth + divisionWidth * 0, minDepth + divisionDepth * 0, divisionWidth, divisionDepth),
		new Rect(minWidth + divisionWidth * 1, minDepth + divisionDepth * 0, divisionWidth, divisionDepth),
		new Rect(minWidth + divisionWidth * 2, minDepth + divisionDepth * 0, divisionWidth, divisionDepth),
		// 中段
		new Rect(minWidth + divisionWidth * 0, minDepth + divisionDepth * 1, divisionWidth, divisionDepth),
		new Rect(minWidth + divisionWidth * 1, minDepth + divisionDepth * 1, divisionWidth, divisionDepth),
		new Rect(minWidth + divisionWidth * 2, minDepth + divisionDepth * 1, divisionWidth, divisionDepth),
		// 下段
		new Rect(minWidth + divisionWidth * 0, minDepth + divisionDepth * 2, divisionWidth, divisionDepth),
		new Rect(minWidth + divisionWidth * 1, minDepth + divisionDepth * 2, divisionWidth, divisionDepth),
		new Rect(minWidth + divisionWidth * 2, minDepth + divisionDepth * 2, divisionWidth, divisionDepth),
	};

	#endregion
	#region MonoBehaviour.

	// Use this for initialization
	void Awake ()
	{
		_CourtParamLoader.Load("Parameter/CourtParam");
		int num = _CourtParamLoader.GetDataNum();
		
		_CourtPrmTbl = new CourtParam[num];
		
		for(int i=0;i<num;i++)
		{
			// Each call fills the next slot in turn, so slots follow the order of the loader's
			// records.
			_CourtParamLoader.Read(ref _CourtPrmTbl[i]);
		}
		
		_CourtPrm = _CourtPrmTbl[_CourtID];
		
		// ボールバウンド領域のZ座標を反転させる.
		Utility.Exchange(ref _CourtPrm.ball_area_z_min,ref _CourtPrm.ball_area_z_max);
		// Negating after the exchange reflects the range across z = 0 and keeps min below max.
		// Loaded min 2 and max 10 become 10 and 2, then -10 and -2.
		_CourtPrm.ball_area_z_min *= -1;
		_CourtPrm.ball_area_z_max *= -1;

		_Model = Instantiate(_PrefabModel) as GameObject;
		// Parenting makes the model move with this object and be destroyed with it.
		_Model.transform.parent = this.gameObject.transform;
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	#endregion
	#region ボールが落下するときの分割エリアの位置情報取得.

	/// <summary>
	/// ボールが落下するときの分割エリアの位置情報取得.
	/// </summary>
	/// <param name="dst_pos">位置.</param>
	/// <param name="src_pos">位置.</param>
	/// <param name="idx">Index.</param>
	public void GetDivisionPosition(ref Vector3 dst_pos, ref Vector3 src_pos, int idx)
	{
		// The reset matters when src_pos.z is exactly 0: neither branch runs, and the result stays
		// at the origin.
		dst_pos.Set(0, 0, 0);
		if ( src_pos.z > 0)
		{
			// For idx 4 with a positive z, this gives the center of the near middle cell: x =
			// 5.485 - 7.314 + 1.828 ≈ 0, and z = 13.385 - 8.923 + 2.231 ≈ 6.692.
			dst_pos.x = nearDvisionInfo[idx].center.x;
			dst_pos.z = nearDvisionInfo[idx].center.y;
		}
		else if(src_pos.z < 0)
		{
			dst_pos.x = farDvisionInfo[idx].center.x;
			dst_pos.z = farDvisionInfo[idx].center.y;
		}
	}

	#endregion

}
