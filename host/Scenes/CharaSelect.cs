// Scene builders: character select (free play / rally, and tournament without the CPU strip) and court select.
using UnityEngine;

static class CharaSelectScenes
{
	[Scene("CharacterSelectFreePlay")]
	public static void FreePlay() => CharaSelect(true);

	[Scene("CharacterSelectTournament")]
	public static void Tournament() => CharaSelect(false);

	/// <summary>
	/// withCpu decides only whether the second icon strip, Panel_CPU, is built; with false (the
	/// tournament) springPanel_CPU and objCharaIcon_CPU are left unassigned here.
	/// </summary>
	static void CharaSelect(bool withCpu)
	{
		S_CharaSelect s = Build.Add<S_CharaSelect>("UI Root");
		Transform t = s.transform;
		s.spWindow = Build.Sprite("window", t, "frame_player");
		s.spNowSelect = Build.Sprite("nowSelect", t, "select_player");
		s.spCursor = Build.Sprite("cursor", t, "choice_cursor_player");
		s.spName = Build.Sprite("name", t);
		// One icon template serves both strips: its CharactorIcon is pointed at its sprite on the
		// template itself, so each strip's CreateElements gets an element that is already wired.
		GameObject icon = Icon<CharactorIcon>(out UISprite sp);
		icon.GetComponent<CharactorIcon>().spIcon = sp;
		s.springPanel = Strip("Panel", t, icon, out s.objCharaIcon);
		if (withCpu) s.springPanel_CPU = Strip("Panel_CPU", t, icon, out s.objCharaIcon_CPU);
		s.objLButton = Build.Button("TouchLButton", s, t).gameObject;
		s.objRButton = Build.Button("TouchRButton", s, t).gameObject;
		Build.Button("TouchNext", s, t);
		Build.Button("TouchBack", s, t);
		s.buttonCostume = Build.Button("TouchCostume", s, t);
		// Five costume slots, each holding eight blank models Chara00..Chara07; only Costume0
		// starts active, so for example i = 3 builds an inactive Costume3.
		s.modelChara = new CharaModelDraw[5];
		for (int i = 0; i < 5; i++)
		{
			s.modelChara[i] = Models("Costume" + i, t, "Chara", 8);
			s.modelChara[i].gameObject.SetActive(i == 0);
		}
		string[] names = { "Power", "Spin", "Move", "Control" };
		for (int i = 0; i < 4; i++)
		{
			// gaugeStatus and each gauge's goGauge are indexed but never allocated here, so the
			// scripts must already hold arrays of at least 4 and 5 entries.
			StatusGauge g = s.gaugeStatus[i] = Build.Add<StatusGauge>(names[i], t);
			// Every bar starts as gauge_on: bar0..bar4 under each of Power, Spin, Move and
			// Control.
			for (int b = 0; b < 5; b++) g.goGauge[b] = Build.Sprite("bar" + b, g.transform, "gauge_on").gameObject;
		}
	}

	[Scene("CourtSelect")]
	public static void CourtSelect()
	{
		S_CourtSelect s = Build.Add<S_CourtSelect>("UI Root");
		Transform t = s.transform;
		GameObject icon = Icon<CourtIcon>(out UISprite sp);
		icon.GetComponent<CourtIcon>().spIcon = sp;
		s.springPanel = Strip("Panel", t, icon, out s.objCourtIcon);
		s.objLButton = Build.Button("TouchLButton", s, t).gameObject;
		s.objRButton = Build.Button("TouchRButton", s, t).gameObject;
		Build.Button("TouchNext", s, t);
		Build.Button("TouchBack", s, t);
		// Ten blank court models, Court00..Court09, under one CharaModelDraw named Court.
		s.modelCourt = Models("Court", t, "Court", 10);
		s.spCourtName = Build.Sprite("name", t);
		s.spCourtSpeed = Build.Sprite("speed", t);
		s.spCourtBound = Build.Sprite("bound", t);
	}

	// The icon template: a sprite the icon script names after its number.
	static GameObject Icon<T>(out UISprite sp) where T : MonoBehaviour
	{
		GameObject go = Build.Prefab("Icon");
		sp = go.AddComponent<UISprite>();
		go.AddComponent<T>();
		return go;
	}

	// A spring panel holding the strip that makes its icons from the template.
	static SpringPanel Strip(string name, Transform parent, GameObject icon, out CreateElements strip)
	{
		SpringPanel panel = Build.Add<SpringPanel>(name, parent);
		// The panel is left disabled as built; nothing in this builder enables it.
		panel.enabled = false;
		strip = Build.Add<CreateElements>("Icons", panel.transform);
		strip.prfElement = icon;
		return panel;
	}

	// count blank models, one shown at a time by ChangeModel.
	static CharaModelDraw Models(string name, Transform parent, string model, int count)
	{
		CharaModelDraw draw = Build.Add<CharaModelDraw>(name, parent);
		draw.goModel = new GameObject[count];
		// D2 pads the index to two digits: i = 7 with model Chara gives Chara07.
		for (int i = 0; i < count; i++) draw.goModel[i] = Build.Make(model + i.ToString("D2"), draw.transform);
		return draw;
	}
}
