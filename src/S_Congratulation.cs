/*
 * Shows the model of the player's character with the congratulation music, and Next returns to the
 * main menu.
 */
using UnityEngine;

public class S_Congratulation : MonoBehaviour
{
	public GameObject[]	goChara = new GameObject[(int)GameDefine.CharaID.CharaMax];

	void Awake()
	{
		// goChara is indexed by character ID.
		goChara[ PLYENV.noChara_1p ].SetActive( true );
	}

	void Start()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlayBGM( 0, SNDID.BGM.CONGLATULATION, 1.0f, true );
	}
	
	public void TouchNext()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE( SNDID.SE.SHOT, 1.0f, false );
		MonoBehaviourSingleton<SceneManager>.I.ChangeScene( "MainMenu", true );
	}
}
