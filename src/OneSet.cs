/*
 * Shows both sides' game counts for one set by switching each sprite to a numbered name and
 * resizing it to fit.
 */
using UnityEngine;

public class OneSet : MonoBehaviour
{
	public UISprite[] spGame = new UISprite[2];
	
	public void UpdateSprite( int game1p, int game2p)
	{
		spGame[0].spriteName = "num_game_point" + game1p.ToString();
		spGame[0].MakePixelPerfect();

		spGame[1].spriteName = "num_game_point" + game2p.ToString();
		spGame[1].MakePixelPerfect();
	}
}
