using UnityEngine;

public static class MatchConfig
{
	public enum TeamID {
		Player = 0,		// 自分のチーム（Team01）
	}
}
