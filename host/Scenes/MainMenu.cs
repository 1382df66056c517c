// Scene builder: the main menu (S_MainMenu under "UI Root": four NEW badges, ten buttons).
using UnityEngine;

static class MainMenuScene
{
	[Scene("MainMenu")]
	public static void MainMenu()
	{
		S_MainMenu menu = Build.Add<S_MainMenu>("UI Root");
		Transform t = menu.transform;
		menu.spSpecialNew = Badge("spSpecialNew", t);
		menu.spRecordNew = Badge("spRecordNew", t);
		menu.spMissionNew = Badge("spMissionNew", t);
		menu.spSousaNew = Badge("spSousaNew", t);
		foreach (string b in new[] { "TouchFreePlay", "TouchTournament", "TouchRally", "TouchQuick", "TouchKadai",
			"TouchContents", "TouchSetting", "TouchHelp", "TouchSousa", "TouchMyData" })
			Build.Button(b, menu, t);
	}

	// Hidden until S_MainMenu.Update shows it from the save's flags.
	static UISprite Badge(string name, Transform parent)
	{
		UISprite s = Build.Sprite(name, parent, "icon_new");
		s.gameObject.SetActive(false);
		return s;
	}
}
