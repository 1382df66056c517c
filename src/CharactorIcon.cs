using UnityEngine;

public class CharactorIcon : MonoBehaviour
{
	public int		noChara;
	public UISprite	spIcon;

	void Start()
	{
		spIcon.spriteName = "icon_chara" + noChara.ToString( "D2" );
	}
}
