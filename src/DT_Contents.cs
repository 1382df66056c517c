using UnityEngine;

/// <summary>
/// Contents (store elements, save bits of byContentsRelease/byContentsBuy): 0..5 characters
/// 1,2,3,5,6,7; 6..9 the month courts 2..5; 10..13 courts 6..9; 14..17 costumes 1..4 (save bits
/// 0..3). -1: free from the start, no content.
/// </summary>
public static class DT_Contents
{
	public static int[] CharaToContens		= { -1, 0, 1, 2, -1, 3, 4, 5 };
	public static int[] CourtToContens		= { -1, -1, 6, 7, 8, 9, 10, 11, 12, 13 };
	public static int[] CostumeToContents	= { 14, 15, 16, 17 };

	// content -> character, court, or costume save bit
	public static int[] ContentsToOther		= { 1, 2, 3, 5, 6, 7, 2, 3, 4, 5, 6, 7, 8, 9, 0, 1, 2, 3 };
}
