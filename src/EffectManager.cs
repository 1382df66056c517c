/*
 * Hands out effect prefabs by enum, indexing _PrefabPlayer with PlayerID and _PrefabBall with
 * BallID, so each array must be ordered like its enum.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour
{
	public enum PlayerID
	{
		Dive,
		IconGood,
		IconBad,
		IconWait,
		IconGoodHit,
		IconVeryGoodHit,
		Charge_Sp,
		Shadow,
		Win,

		/// <summary>
		/// Count of entries, not an effect; the array needs at least this many elements.
		/// </summary>
		Max,
	};
	public GameObject[] _PrefabPlayer;

	public enum BallID
	{
		Impact_Normal,
		Impact_Good,
		Impact_VeryGood,
		Impact_Special,
		HitNet,
		Bound,
		TargetMark_Normal,
		TargetMark_Smash,
		Shadow,
		
		Max,
	};
	public GameObject[] _PrefabBall;

	public GameObject GetPrefab( PlayerID id )
	{
		return _PrefabPlayer[ (int)id ];
	}

	public GameObject GetPrefab( BallID id )
	{
		return _PrefabBall[ (int)id ];
	}

	void Update()
	{
	}
}
