using UnityEngine;

public static class DT_Costume
{
	// TP that releases costume i+1 (save bit i); costume 0 is always usable
	public static int[] Point = { 600, 2000, 3500, 5000 };
}
