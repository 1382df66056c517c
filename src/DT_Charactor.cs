using UnityEngine;

public static class DT_Charactor
{
	// status gauges of character i on the character select (0..5 bars)
	public static int[] Power	= { 3, 4, 2, 3, 3, 5, 2, 4 };
	public static int[] Spin	= { 3, 2, 4, 2, 3, 2, 5, 4 };
	public static int[] Move	= { 3, 3, 3, 4, 2, 3, 2, 4 };
	public static int[] Control	= { 3, 3, 3, 3, 4, 2, 4, 3 };
}
