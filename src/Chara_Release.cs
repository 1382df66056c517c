using UnityEngine;

public static class Chara_Release
{
	// TP (total points earned) that releases character i; 0 and 4 are free from the start
	public static int[] Point = { 0, 300, 1500, 3000, 0, 4500, 6000, 8000 };
}
