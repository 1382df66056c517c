// Scene builders: the debug screens no menu reaches (SoundTest, Screenshot, TestBallEffect, S_Contents), started
// with `dotnet run --project host -- SCENE`; S_Contents also carries the widget helpers SpriteFlicker and SynchroColor.
using UnityEngine;

static class DebugScenes
{
	[Scene("SoundTest")]
	public static void SoundTest()
	{
		BootScenes.Managers();
		Build.Add<SoundTest>("SoundTest");
	}

	[Scene("Screenshot")]
	public static void Screenshot() => Build.Add<Screenshot>("Screenshot");

	// The ball effect it carries: a template with a particle system, as EffectPlayManager drives.
	[Scene("TestBallEffect")]
	public static void TestBallEffect()
	{
		GameObject effect = Build.Prefab("BallEffect");
		Build.Add<ParticleSystem>("particle", effect.transform);
		Build.Make("TestBall").AddComponent<TestBallEffect>()._PrefabEffect = effect;
	}

	[Scene("S_Contents")]
	public static void Contents()
	{
		BootScenes.Managers();
		// The title's Start loads the save (and the missions), as when the game reaches this screen.
		Build.Add<S_Title>("Title");
		S_Contents contents = Build.Add<S_Contents>("UI Root");
		Transform root = contents.transform;
		contents.labelTP = Build.Add<UILabel>("TP", root);
		Build.Button("TouchBack", contents, root);
		Build.Add<SpriteFlicker>("Flicker", root).gameObject.AddComponent<UITexture>();
		UISprite frame = Build.Sprite("Frame", root, "frame");
		frame.color = new Color(1f, 0.5f, 0f);
		Build.Add<SynchroColor>("Icon", frame.transform).gameObject.AddComponent<UISprite>().spriteName = "icon";
	}
}
