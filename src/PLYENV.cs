using UnityEngine;

/// <summary>
/// What the menus chose for the coming match (mode, characters, costumes, court, rules) and the
/// tournament's progress; kept in statics so it lives across scenes.
/// </summary>
public static class PLYENV
{
	public enum Mode
	{
		NONE,
		Free,
		Tournament,
		Rally,
		Quick,
	}

	// CPU strength: the same numbers as settingClass.
	public enum DifficultId
	{
		Rookie,
		Celeb,
		Master,
	}

	public static Mode	noMode = Mode.NONE;
	public static int	noChara_1p = 0;
	public static int	noChara_2p = 1;
	public static int	noCostume_1p = 0;
	public static int	noCostume_2p = 0;
	public static int	noCourt = 0;
	public static int	settingClass = 0;
	public static int	noGame = 2;
	public static int	noSet = 1;
	public static int	noWinSet = 1;

	public static int	noTournamentWin = 0;
	public static int[]	noTournamentVSChara = { -1, -1, -1 };	// 倒した相手（-1:なし）

	public static int	numGetPoint = 0;
	public static int	numLostPoint = 0;

	public static void ClearTournamentVSChara()
	{
		for( int i = 0; i < noTournamentVSChara.Length; i++ ){
			noTournamentVSChara[i] = -1;
		}
	}

	// true when chara was already beaten in this tournament
	public static bool CheckTournamentVSChara( int chara )
	{
		return System.Array.IndexOf( noTournamentVSChara, chara ) >= 0;
	}

	// true when content cn can already be used: the release bit of the character, court or
	// costume it stands for is set (the same mapping S_Contents_GoogleIOS.BuyContents writes)
	public static bool isReleased( int cn )
	{
		if( cn < 0 ){
			return false;
		}
		int idx = DT_Contents.ContentsToOther[cn];
		if( cn < 6 ){
			return SaveLoad.IsCharaRelease( (GameDefine.CharaID)idx );
		}
		if( cn < 14 ){
			return SaveLoad.IsCourtRelease( (GameDefine.CourtID)idx );
		}
		return SaveLoad.IsCostumeRelease( idx );
	}

	// most special-shot stocks a player can hold
	public static int GetStock()
	{
		return 3;
	}
}
