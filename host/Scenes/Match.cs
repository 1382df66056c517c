// Scene builder: the match. "MatchManager" with "Effect" and "Ball", "Team01" (player) and "Team02" (CPU), the
// cameras, the player, court, effect, trail and aura templates; then the overlay "PlayUI" (MatchUI).
using UnityEngine;

static class MatchScene
{
	// MTN_00_ clips of every character's model: name, seconds, wrap (the win and lose poses hold at their end).
	static readonly (string, float, WrapMode)[] Motions = {
		("SERVE_IDOL", 1f, WrapMode.Loop), ("SERVE_MOVE", 1f, WrapMode.Loop), ("SERVE_TOSS", 2f, WrapMode.Once),
		("SERVE_SHOT", 0.6f, WrapMode.Once), ("STAND_IDOL", 1f, WrapMode.Loop), ("STAND_MOVE", 1f, WrapMode.Loop),
		("FORE_SHOT", 0.6f, WrapMode.Once), ("BACK_SHOT", 0.6f, WrapMode.Once), ("SMASH_CHARGE", 1f, WrapMode.Loop),
		("SMASH_SHOT", 0.6f, WrapMode.Once), ("DIVE_FRONT", 1f, WrapMode.Once), ("WIN00", 2f, WrapMode.ClampForever),
		("LOSE00", 2f, WrapMode.ClampForever) };

	[Scene("Match")]
	public static void Match()
	{
		GameObject team01 = Build.Make("Team01");	// awakes first: MatchManager.Awake reads its player
		MatchManager match = Build.Add<MatchManager>("MatchManager");
		// Inspector values: the speed of Quick mode and of the reward SPEED_UP, the reward bonuses (GATTSU, FLUTTERING
		// below the 2x at which the ball stops seeing the net, HANDSOM, POTENTIAL), and how often and how far the CPU
		// of each class (Rookie, Celeb, Master) is slowed after a swing.
		match._GameSpeedQuick = 1.2f;
		match._CharaScale = 1.3f;
		match._BallScale = 1.5f;
		match._VSGaugeBonus = match._SPGaugeBonus = 1.5f;
		match._DifficultMoveRate = new Vector3(0.6f, 0.8f, 0.9f);
		match._DifficultMoveProb = new Vector3(0.5f, 0.3f, 0.1f);
		Team(team01, match, 0);
		Team(Build.Make("Team02"), match, 1);

		EffectManager effect = Build.Add<EffectManager>("Effect", match.transform);
		effect._PrefabPlayer = Effects<EffectManager.PlayerID>((int)EffectManager.PlayerID.Max, id => id == EffectManager.PlayerID.Shadow ? "Shadow"
			: id >= EffectManager.PlayerID.IconGood && id <= EffectManager.PlayerID.IconVeryGoodHit ? "Icon" : "Untagged");
		effect._PrefabBall = Effects<EffectManager.BallID>((int)EffectManager.BallID.Max, id => id == EffectManager.BallID.Shadow ? "Shadow" : "Untagged");
		match._Effect = effect.gameObject;

		BallManager ball = Build.Add<BallManager>("Ball", match.transform);
		ball._MatchMng = match;
		ball.gameObject.AddComponent<SphereCollider>().radius = 0.11f;
		ball._PrefabTrail = new GameObject[ball._PrefabTrail.Length + 1];	// and the very-good topspin's (TopSpin_B)
		for (int i = 0; i < ball._PrefabTrail.Length; i++)
			ball._PrefabTrail[i] = Build.Prefab("Trail" + i).AddComponent<TrailRenderer>().gameObject;
		ball._PrefabAura = Aura("Aura");
		ball._PrefabAura_B = Aura("Aura_B");
		match._Ball = ball.gameObject;

		// The match camera looks from behind the -z half toward +z (yaw exactly 0); SetupCamera turns it.
		match._Camera = Cam("MainCamera", null).gameObject;
		match._Camera.AddComponent<CameraManager>();
		match._Camera.transform.position = new Vector3(0, 6, -20);
		match._Camera.transform.rotation = Quaternion.Euler(15, 0, 0);
		match._ChangeCourtCam = Cam("ChangeCourtCamera", null).gameObject.AddComponent<DemoCamera2Manager>().gameObject;
		match._SpShotCam = Cam("SpShotCamera", null).gameObject.AddComponent<DemoCamera2Manager>().gameObject;

		GameObject[] players = new GameObject[8];
		for (int i = 0; i < players.Length; i++) players[i] = Player(i);
		match._PrefabPlayer = match._PrefabPlayerCostume01 = match._PrefabPlayerCostume02 =
			match._PrefabPlayerCostume03 = match._PrefabPlayerCostume04 = players;

		// The court model with the net: a trigger at z = 0 as high and wide as the net.
		GameObject model = Build.Prefab("CourtModel");
		BoxCollider net = Build.Make("Net", model.transform).AddComponent<BoxCollider>();
		net.isTrigger = true;
		net.center = new Vector3(0, 0.46f, 0);
		net.size = new Vector3(12.8f, 0.92f, 0.1f);
		match._PrefabCourt = new GameObject[10];
		for (int i = 0; i < 10; i++)
		{
			CourtManager court = Build.Prefab("Court" + i.ToString("D2")).AddComponent<CourtManager>();
			court._CourtID = i;
			court._PrefabModel = model;
			court._StartCam = Cam("StartCam", court.transform).gameObject.AddComponent<DemoCameraManager>().gameObject;
			court._EndCam = Cam("EndCam", court.transform).gameObject.AddComponent<DemoCameraManager>().gameObject;
			match._PrefabCourt[i] = court.gameObject;
		}

		MatchUI.Build();
	}

	static void Team(GameObject go, MatchManager match, int id)
	{
		TeamManager team = go.AddComponent<TeamManager>();
		team._Match = match;
		team.teamID = id;
		if (id == 0) match._Team01 = go; else match._Team02 = go;
	}

	static Camera Cam(string name, Transform parent) => Build.Add<Camera>(name, parent);

	// One template per id; the tagged ones are the shadow (scaled under its owner) and the icons (placed each frame).
	static GameObject[] Effects<T>(int count, System.Func<T, string> tag) where T : struct, System.Enum
	{
		GameObject[] prefabs = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			T id = (T)(object)i;
			prefabs[i] = Build.Prefab(id.ToString());
			prefabs[i].tag = tag(id);
			if (prefabs[i].tag == "Icon") prefabs[i].transform.position = new Vector3(0, 2.4f, 0);
		}
		return prefabs;
	}

	// The ball's aura: the seven particle parts BallManager sizes, and the three parts it switches on.
	static GameObject Aura(string name)
	{
		GameObject aura = Build.Prefab(name);
		foreach (string part in new[] { "fireFlash", "demoEffectSmoke", "demoEffectBurningSmoke", "fireMid", "sparks", "innerFire", "smoke" })
			Build.Add<ParticleSystem>(part, aura.transform);
		foreach (string part in new[] { "fireFlash_SP", "smash", "sp" })
			Build.Make(part, aura.transform);
		return aura;
	}

	// A character: PlayerManager with its AiManager, the model's motions, and the hand that holds the ball (raised, where
	// the toss lets it go: a serve is never hit from below that).
	static GameObject Player(int chara)
	{
		GameObject go = Build.Prefab("Player" + chara.ToString("D2"));
		PlayerManager player = go.AddComponent<PlayerManager>();
		player._CharaID = chara;
		player._AiMng = go.AddComponent<AiManager>();
		player._AiMng.player = player;
		player._Model = Build.Make("Model", go.transform);
		Animation anim = player._Model.AddComponent<Animation>();
		anim.playAutomatically = false;
		foreach ((string name, float length, WrapMode wrap) in Motions)
			anim.AddClip("MTN_00_" + name, length, wrap);
		player._BallNode = Build.Make("BallNode", go.transform);
		player._BallNode.transform.localPosition = new Vector3(0.3f, 2.0f, 0.3f);
		return go;
	}
}
