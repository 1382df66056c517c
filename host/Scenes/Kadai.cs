// Scene builder: the missions screen "Kadai" (S_Kadai; a spring panel holding the rewards list, TaskRoot type 0
// with Task rows, and 1000 to the right the missions list, TaskRoot type 1 with TaskTitle rows).
using UnityEngine;

static class KadaiScene
{
	[Scene("Kadai")]
	public static void Kadai()
	{
		S_Kadai kadai = Build.Add<S_Kadai>("UI Root");
		Transform t = kadai.transform;
		kadai.springPanel = Build.Add<SpringPanel>("Panel", t);
		kadai.springPanel.enabled = false;
		kadai.rootEquip = List("Equip", kadai.springPanel.transform, 0, Row<Task>("Task"));
		List("Mission", kadai.springPanel.transform, 1, Row<TaskTitle>("TaskTitle")).transform.localPosition = Vector3.right * 1000;
		kadai.labelMax = Build.Add<UILabel>("labelMax", t);
		kadai.labelClear = Build.Add<UILabel>("labelClear", t);
		UIButton next = Build.Button("touchNext", kadai, t);
		kadai.spNextButton = next.gameObject.AddComponent<UISprite>();
		kadai.spNew = Build.Sprite("New", next.transform, "icon_new");
		Build.Button("TouchBack", kadai, t);
	}

	static TaskRoot List(string name, Transform parent, int type, GameObject row)
	{
		TaskRoot root = Build.Add<TaskRoot>(name, parent);
		root.type = type;
		CreateElements elements = root.gameObject.AddComponent<CreateElements>();
		elements.prfElement = row;
		elements.intervalX = 100;
		return root;
	}

	// A row template: number, title, condition, frame and NEW; a reward row is also a button and a toggle (group 0).
	static GameObject Row<T>(string name) where T : MonoBehaviour
	{
		GameObject go = Build.Prefab(name);
		Transform t = go.transform;
		T row = go.AddComponent<T>();
		UILabel no = Build.Add<UILabel>("No", t), title = Build.Add<UILabel>("Title", t), condition = Build.Add<UILabel>("Condition", t);
		UISprite frame = Build.Sprite("Frame", t, "flame_off"), isNew = Build.Sprite("New", t, "icon_new");
		if (row is Task task)
		{
			(task.labelNo, task.labelTitle, task.labelCondition, task.spFlame, task.spNew) = (no, title, condition, frame, isNew);
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(task, "TouchTask"));
			go.AddComponent<UIToggle>();
		}
		else if (row is TaskTitle mission)
			(mission.labelNo, mission.labelTitle, mission.labelCondition, mission.spFlame, mission.spNew) = (no, title, condition, frame, isNew);
		return go;
	}
}
