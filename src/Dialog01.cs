using UnityEngine;

/// <summary>
/// A dialog made by DialogManager.DialogShow: its text and its buttons. Each button closes the
/// dialog's panel and lets DialogManager open the next pending announcement; when none is left
/// the backdrop goes too.
/// </summary>
public class Dialog01 : MonoBehaviour
{
	public UILabel	label;

	public void SetString( string text )
	{
		label.text = text;
	}

	public void TouchOK()
	{
		Close( Dialog_Button.OK );
	}

	public void TouchYes()
	{
		Close( Dialog_Button.YES );
	}

	public void TouchNo()
	{
		Close( Dialog_Button.NO );
	}

	public void TouchClose()
	{
		Close( Dialog_Button.CLOSE );
	}

	void Close( Dialog_Button button )
	{
		DialogManager dialog = MonoBehaviourSingleton<DialogManager>.I;
		dialog.PrevButton = button;
		// the panel "panel_Dialog" made for this dialog
		Destroy( transform.parent.gameObject );
		if( dialog.NextDialog() ){
			dialog.DialogSatate = Dialog_ID.NONE;
			dialog.bBlack = false;
			GameObject goBlack = GameObject.Find( "black" );
			if( goBlack != null ){
				Destroy( goBlack );
			}
		}
	}
}
