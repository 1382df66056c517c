/*
 * Shows the saved point total in labelTP, and Back returns to the main menu.
 */
using UnityEngine;

public class S_Contents : MonoBehaviour {
    public UILabel	labelTP;
	public void TouchBack()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE( SNDID.SE.CANCEL, 1.0f, false );
		MonoBehaviourSingleton<SceneManager>.I.ChangeScene( "MainMenu", true );
	}

	public void Start()
	{
		labelTP.text = SaveLoad.savedata.numPoint.ToString();
	}
}
