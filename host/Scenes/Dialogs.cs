// Scene builders: DialogManager's prefabs (the dialog root, the backdrop "black" and prfDialog[0..5]; [6] and [7],
// the SP store's dialogs, are shown by nothing).
using UnityEngine;

static class Dialogs
{
	public static void Make(DialogManager manager)
	{
		manager.prfDialogRoot = Build.Prefab("DialogRoot");
		manager.prfBlack = Build.Prefab("black");
		Build.Sprite("sprite", manager.prfBlack.transform, "black");
		// The order here fixes each prefab's index: 0 Notice, 1 Help, 2 MyData, 3 HelpPlay, 4
		// Message, 5 YesNo; inserting an entry shifts every later one.
		manager.prfDialog = new GameObject[] {
			Dialog("Notice", "TouchOK"),
			Dialog("Help", "TouchClose"),
			MyData(),
			Dialog("HelpPlay", "TouchClose"),
			Dialog("Message", "TouchOK"),
			Dialog("YesNo", "TouchYes", "TouchNo"),
		};
	}

	/// <summary>
	/// Each button is bound to the Dialog01 method of its name, and Build.Button throws
	/// ArgumentException when Dialog01 lacks it; the frame sprite is dialog_ plus the name.
	/// </summary>
	static GameObject Dialog(string name, params string[] buttons)
	{
		GameObject go = Build.Prefab(name);
		Build.Sprite("frame", go.transform, "dialog_" + name);
		Dialog01 dialog = go.AddComponent<Dialog01>();
		dialog.label = Build.Add<UILabel>("label", go.transform);
		foreach (string button in buttons)
			Build.Button(button, dialog, go.transform);
		return go;
	}

	static GameObject MyData()
	{
		// Built on the plain dialog, so the template carries Dialog01, its label and TouchClose
		// besides MyData; labelWin and labelLose must already hold three entries.
		GameObject go = Dialog("MyData", "TouchClose");
		MyData data = go.AddComponent<MyData>();
		Transform t = go.transform;
		data.labelPlayTime = Build.Add<UILabel>("PlayTime", t);
		data.labelMaxRally = Build.Add<UILabel>("MaxRally", t);
		data.labelMaxCombo = Build.Add<UILabel>("MaxCombo", t);
		data.labelMaxSpeed = Build.Add<UILabel>("MaxSpeed", t);
		for (int i = 0; i < 3; i++) {
			data.labelWin[i] = Build.Add<UILabel>("Win" + i, t);
			data.labelLose[i] = Build.Add<UILabel>("Lose" + i, t);
		}
		data.labelGetScore = Build.Add<UILabel>("GetScore", t);
		data.labelLostScore = Build.Add<UILabel>("LostScore", t);
		data.labelPoint = Build.Add<UILabel>("Point", t);
		return go;
	}
}
