// Scene builders: the boot scene (what the engine's player loads first) and the title screen.
using System;
using UnityEngine;

static class BootScenes
{
	// The first scene: AuthMain, and the managers that live across scenes on one object.
	[Scene("Boot")]
	public static void Boot()
	{
		Build.Add<AuthMain>("AuthMain");
		Managers();
	}

	// The managers that live across scenes, on one object (the debug scenes make them too).
	public static void Managers()
	{
		GameObject go = Build.Make("Manager");
		go.AddComponent<SceneManager>();
		go.AddComponent<FadeManager>();
		SoundManager sound = go.AddComponent<SoundManager>();
		sound.m_ClipBGM = Clips<SNDID.BGM>("BGM", 10, 60f);
		sound.m_ClipBGM_Intro = new AudioClip[sound.m_ClipBGM.Length];
		sound.m_ClipSE = Clips<SNDID.SE>("SE", 11, 0.5f);
		sound.m_ClipVOICE = Clips<SNDID.SYS_VOICE>("SYS_VOICE", 40, 1f);
		sound.m_ClipCharVOICE = new AudioClip[72];
		for (int i = 0; i < sound.m_ClipCharVOICE.Length; i++)
			sound.m_ClipCharVOICE[i] = Build.Clip("CHR_VOICE." + (i / 9) + "." + (SNDID.CHR_VOICE)(i % 9), 1f);
		MissionManager mission = go.AddComponent<MissionManager>();
		mission.texMissionData = Resources.Load("MissionData") as TextAsset;
		mission.texEquipData = Resources.Load("EquipData") as TextAsset;
		go.AddComponent<PointManager>();
		DialogManager dialog = go.AddComponent<DialogManager>();
		Dialogs.Make(dialog);
	}

	static AudioClip[] Clips<T>(string kind, int count, float length) where T : struct, Enum
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = Build.Clip(kind + "." + Enum.GetName(typeof(T), i), length);
		return clips;
	}

	[Scene("Title")]
	public static void Title()
	{
		S_Title title = Build.Add<S_Title>("UI Root");
		Build.Sprite("logo", title.transform, "title_logo");
		Build.Button("TouchStart", title, title.transform);
		Build.Button("TouchQuick", title, title.transform);
		Build.Button("TouchSousa", title, title.transform);
	}
}
