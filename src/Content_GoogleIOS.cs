using UnityEngine;

/// <summary>
/// One store element (content noContent); its object carries the UIToggle (group 1) that selects
/// it.
/// </summary>
public class Content_GoogleIOS : MonoBehaviour
{
	public int		noContent;
	public UISprite	spIcon;
	public UISprite	spState;
	public UILabel	labelState;

	// 購入済みにする
	public void SetBuy()
	{
		Draw( true );
	}

	public void Refresh()
	{
		Draw( SaveLoad.IsContentsBuy( noContent ) );
	}

	void Draw( bool isBuy )
	{
		spIcon.spriteName = "contents" + noContent.ToString( "D2" );
		if( isBuy ){
			spState.spriteName = "contents_buy";
			labelState.text = "購入済み";
		}else if( PLYENV.isReleased( noContent ) ){
			spState.spriteName = "contents_release";
			labelState.text = "解放済み";
		}else{
			spState.spriteName = "contents_lock";
			labelState.text = "未解放";
		}
	}
}
