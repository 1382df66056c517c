/*
 * Settings screen with three toggle groups for CPU strength, game count and sets to win. Start
 * loads the saved values into the toggles, and TouchDecide writes them back and saves. Toggle i
 * maps to strength i, noGame (i+1)*2 and noWinSet i+1, so Start reverses this with noGame/2-1; for
 * example, four games selects toggle 1.
 */
using UnityEngine;

public class S_GameSetting : MonoBehaviour
{
	public UIToggle[] toggleClass=new UIToggle[3];
	public UIToggle[] toggleGame=new UIToggle[3];
	public UIToggle[] toggleSet=new UIToggle[3];

	void Start()
	{
		SaveLoad.Load();
		//難易度
		toggleClass[SaveLoad.settings.noCPUStrength].value=true;
		//ゲーム数
		toggleGame[SaveLoad.settings.noGame/2-1].value=true;
		//勝ち数
		toggleSet[SaveLoad.settings.noWinSet-1].value=true;
	}
	
	//戻るボタンを押した時
	public void TouchBack()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.CANCEL);
		MonoBehaviourSingleton<SceneManager>.I.ChangeScene("MainMenu");
	}

	//決定ボタンを押した時
	public void TouchDecide()
	{
		SetSettings();
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
		MonoBehaviourSingleton<SceneManager>.I.ChangeScene("MainMenu");
	}

	//設定情報を更新
	public void SetSettings()
	{
		UIToggle ui;
		ui=UIToggle.GetActiveToggle(1);
		// If no toggle in the group matches the active one, the saved value is left unchanged.
		for(int i=0; i<3; i++)
		{
			if(toggleClass[i]==ui)
			{
				SaveLoad.settings.noCPUStrength=i;
				break;
			}
		}
		ui=UIToggle.GetActiveToggle(2);
		for(int i=0; i<3; i++)
		{
			if(toggleGame[i]==ui)
			{
				SaveLoad.settings.noGame=(i+1)*2;
				break;
			}
		}
		ui=UIToggle.GetActiveToggle(3);
		for(int i=0; i<3; i++)
		{
			if(toggleSet[i]==ui)
			{
				SaveLoad.settings.noWinSet=i+1;
				break;
			}
		}
		SaveLoad.Save();
	}

	public void TouchSetting()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.CURSOL);
	}
}
