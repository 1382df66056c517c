// Scene builder: the tournament's end (S_Congratulation: eight blank character models, hidden until Awake shows
// the player's, and the button back to the main menu).
using UnityEngine;

static class CongratulationScene
{
	[Scene("Congratulation")]
	public static void Congratulation()
	{
		S_Congratulation s = Build.Add<S_Congratulation>("UI Root");
		for (int i = 0; i < s.goChara.Length; i++)
		{
			s.goChara[i] = Build.Make("Chara" + i.ToString("D2"), s.transform);
			s.goChara[i].SetActive(false);
		}
		Build.Button("TouchNext", s, s.transform);
	}
}
