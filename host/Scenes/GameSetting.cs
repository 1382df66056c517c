// Scene builder: the game settings screen (CPU class, games a set, sets to win; one toggle group each).
using UnityEngine;

static class GameSettingScene
{
	[Scene("GameSetting")]
	public static void GameSetting()
	{
		S_GameSetting setting = Build.Add<S_GameSetting>("UI Root");
		Transform root = setting.transform;
		setting.toggleClass = Group(setting, 1, "Beginner", "Intermediate", "Advanced");
		setting.toggleGame = Group(setting, 2, "Game2", "Game4", "Game6");
		setting.toggleSet = Group(setting, 3, "Set1", "Set2", "Set3");
		Build.Button("TouchDecide", setting, root);
		Build.Button("TouchBack", setting, root);
	}

	// Toggles of one group, each a button calling TouchSetting, its sprite set "btn_NAME_on/_off" by SelectButton.
	static UIToggle[] Group(S_GameSetting setting, int group, params string[] names)
	{
		UIToggle[] toggles = new UIToggle[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			UIToggle t = toggles[i] = Build.Toggle(names[i], group, setting.transform);
			t.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(setting, "TouchSetting"));
			SelectButton select = t.gameObject.AddComponent<SelectButton>();
			select.noGroup = group;
			select.mySprite = t.gameObject.AddComponent<UISprite>();
			select.nameSprite = "btn_" + names[i];
		}
		return toggles;
	}
}
