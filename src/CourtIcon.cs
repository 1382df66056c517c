using UnityEngine;

public class CourtIcon : MonoBehaviour
{
	public int		noCourt;
	public UISprite	spIcon;

	void Start()
	{
		spIcon.spriteName = "icon_court" + noCourt.ToString( "D2" );
	}
}
