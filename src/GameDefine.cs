/*
 * Defines the character, costume and court ID ranges and tests unlocks against bit fields in
 * SaveLoad.savedata, where bit n marks ID n as released. Costumes are the exception: ID 0 is
 * always available and ID n uses bit n-1. The random pickers draw with Random.Range, whose int
 * upper bound is exclusive. The unlock variants redraw until the draw is unlocked.
 */
using UnityEngine;

public class GameDefine
{
	public enum CharaID
	{
		Chara01,
		Chara02,
		Chara03,
		Chara04,
		Chara05,
		Chara06,
		Chara07,
		Chara08,

		CharaMax
	};

	public enum CostumeID
	{
		Costume01,
		Costume02,
		Costume03,
		Costume04,
		Costume05,

		CostumeMax
	};

	public enum CourtID
	{
		Court01,
		Court02,
		Court03,
		Court04,
		Court05,
		Court06,
		Court07,
		Court08,
		Court09,
		Court10,

		CourtMax
	};

	public static bool IsUnlockChara( CharaID id )
	{
		return IsUnlockChara( (int)id );
	}

	public static bool IsUnlockChara( int id )
	{
		int flags = SaveLoad.savedata.byCharaRelease;

		// For example, id 3 tests 1<<3 = 8.
		if( ( flags & ( 1 << id ) ) == 0 )
		{
			return false;
		}

		return true;
	}

	public static int GetRandomCharaID()
	{
		return Random.Range( 0, (int)CharaID.CharaMax );
	}

	/// <summary>
	/// Redraws until the result differs from chara_id. An argument outside 0 to 7 never matches, so
	/// the first draw is returned.
	/// </summary>
	public static int GetRandomCharaID( int chara_id )
	{
		int ram;

		for ( ram = Random.Range( 0, (int)CharaID.CharaMax );
			  ram == chara_id;
			  ram = Random.Range( 0, (int)CharaID.CharaMax ) ) ;

		return ram;
	}

	/// <summary>
	/// The loop has no limit, so at least one character bit must be set for it to return.
	/// </summary>
	public static int GetRandomUnlockCharaID()
	{
		int id = GetRandomCharaID();

		while( true )
		{
			if( IsUnlockChara( id ) == true )
			{
				break;
			}

			id = GetRandomCharaID();
		}

		return id;
	}

	public static bool IsUnlockCostume( CharaID id )
	{
		return IsUnlockCostume( (int)id );
	}

	public static bool IsUnlockCostume( int id )
	{
		if( id == 0 )
		{
			return true;
		}

		int flags = SaveLoad.savedata.byCostumeRelease;

		// For example, costume 3 checks bit 2, mask 4.
		if( ( flags & ( 1 << ( id - 1 ) ) ) == 0 )
		{
			return false;
		}

		return true;
	}

	public static int GetRandomCostumeID()
	{
		return Random.Range( 0, (int)CostumeID.CostumeMax );
	}

	/// <summary>
	/// This loop always ends because costume 0 counts as unlocked.
	/// </summary>
	public static int GetRandomUnlockCostumeID()
	{
		int id = GetRandomCostumeID();

		while( true )
		{
			if( IsUnlockCostume( id ) == true )
			{
				break;
			}

			id = GetRandomCostumeID();
		}

		return id;
	}

	public static bool IsUnlockCourt( CourtID id )
	{
		return IsUnlockCourt( (int)id );
	}

	public static bool IsUnlockCourt( int id )
	{
		int flags = SaveLoad.savedata.byCourtRelease;

		if( ( flags & ( 1 << id ) ) == 0 )
		{
			return false;
		}

		return true;
	}
	public static int GetRandomCourtID()
	{
		return Random.Range( 0, (int)CourtID.CourtMax );
	}

	/// <summary>
	/// Like the character picker, this needs at least one court bit set in order to return.
	/// </summary>
	public static int GetRandomUnlockCourtID()
	{
		int id = GetRandomCourtID();

		while( true )
		{
			if( IsUnlockCourt( id ) == true )
			{
				break;
			}

			id = GetRandomCourtID();
		}

		return id;
	}
}
