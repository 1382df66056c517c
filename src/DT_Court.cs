using UnityEngine;

public static class DT_Court
{
	// TP that releases court i; -1: never by points (courts 2..5 come with the month)
	public static int[] Point = { 0, 0, -1, -1, -1, -1, 1000, 2500, 4000, 7000 };

	// ball speed and bounce shown on the court select (levels 1..5)
	public static int[] speed = { 3, 2, 3, 4, 2, 4, 5, 3, 2, 4 };
	public static int[] bound = { 3, 4, 2, 3, 2, 4, 2, 5, 5, 1 };

	// court released in each month (January..December): one season court for each quarter
	public static int[] monthRelease = { 5, 5, 2, 2, 2, 3, 3, 3, 4, 4, 4, 5 };
}
