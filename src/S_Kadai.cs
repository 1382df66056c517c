/*
 * Two page screen on a spring panel. The next button switches between the page at 0 and the page
 * at -1000, with different label contents on each. The first page shows numEquip and numClear/10,
 * and the second shows numMission and numClear. Update holds MOVE until the panel stops, then sets
 * the state to the target page.
 */
using UnityEngine;

public class S_Kadai : MonoBehaviour
{
	//状態
	enum STATE
	{
		START,
		TITLE,
		EFFECT,
		MOVE,
	}
	/// <summary>
	/// Starts as START, the enum default, and Update moves it to TITLE.
	/// </summary>
	STATE state;

	//移動のクラス
	public SpringPanel		springPanel;
	public UISprite			spNextButton;		//次へのボタン

	public TaskRoot			rootEquip;
	public UILabel			labelMax;
	public UILabel			labelClear;

	public UISprite			spNew;

	// Use this for initialization
	void Start()
	{
		labelMax.text=MonoBehaviourSingleton<MissionManager>.I.numEquip.ToString();
		labelClear.text=(MonoBehaviourSingleton<MissionManager>.I.numClear/10).ToString();
		spNew.gameObject.SetActive(MonoBehaviourSingleton<MissionManager>.I.FindNew());
	}

	/// <summary>
	/// The page being shown or moved to; touchNext leaves it and moves to the other page.
	/// </summary>
	STATE	stNext=STATE.TITLE;
	//戻るボタン
	public void TouchBack()
	{
		// RemoveNewEquip and rootEquip.SetEquip run before the scene changes.
		MonoBehaviourSingleton<MissionManager>.I.RemoveNewEquip();
		rootEquip.SetEquip();
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.CANCEL);
		MonoBehaviourSingleton<SceneManager>.I.ChangeScene("MainMenu");
	}
	//次へボタン
	public void touchNext()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SLIDE01);
		// The new marker is hidden on the first page move and is not shown again on this screen.
		spNew.gameObject.SetActive(false);
		//次の状態に遷移
		switch(stNext)
		{
			case STATE.TITLE:
				springPanel.target=Vector3.left*1000;
				springPanel.enabled=true;
				stNext=STATE.EFFECT;
				state=STATE.MOVE;
				MonoBehaviourSingleton<MissionManager>.I.RemoveNewMission();
				spNextButton.spriteName="button_kouka";
				labelMax.text=MonoBehaviourSingleton<MissionManager>.I.numMission.ToString();
				labelClear.text=MonoBehaviourSingleton<MissionManager>.I.numClear.ToString();
				break;

			case STATE.EFFECT:
				springPanel.target=Vector3.zero;
				springPanel.enabled=true;
				stNext=STATE.TITLE;
				state=STATE.MOVE;
				spNextButton.spriteName="button_shogo";
				labelMax.text=MonoBehaviourSingleton<MissionManager>.I.numEquip.ToString();
				labelClear.text=(MonoBehaviourSingleton<MissionManager>.I.numClear/10).ToString();
				break;
			default:
				break;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		switch(state)
		{
			case STATE.START:
				//初期値
				state=STATE.TITLE;
				break;
			case STATE.TITLE:
				spNextButton.spriteName="button_shogo";
				break;
			case STATE.EFFECT:
				spNextButton.spriteName="button_kouka";
				break;
			case STATE.MOVE:
				if(stNext==STATE.TITLE)
				{
					spNextButton.spriteName="button_shogo";
				}
				else
				{
					spNextButton.spriteName="button_kouka";
				}
				// The move ends when springPanel.enabled turns false; only then does the state
				// become the page in stNext.
				if(!springPanel.enabled)
				{
					state=stNext;
				}
				break;

		}
	}
}
