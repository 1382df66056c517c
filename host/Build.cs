// Helpers for the scene builders (host/Scenes): objects, buttons bound to methods, toggles, silent clips, prefabs.
using System;
using System.Reflection;
using UnityEngine;

// Marks `public static void X()` as the builder of scene NAME.
[AttributeUsage(AttributeTargets.Method)]
public sealed class SceneAttribute : Attribute
{
	public string Name { get; }
	public SceneAttribute(string name) { Name = name; }
}

public static class Build
{
	public static GameObject Make(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component => Make(name, parent).AddComponent<T>();

	// A child named methodName whose UIButton calls target.methodName().
	public static UIButton Button(string methodName, MonoBehaviour target, Transform parent)
	{
		Type t = target.GetType();
		while (t != null && t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null) t = t.BaseType;
		if (t == null) throw new ArgumentException(target.GetType().Name + " has no method " + methodName);
		UIButton b = Add<UIButton>(methodName, parent);
		b.onClick.Add(new EventDelegate(target, methodName));
		return b;
	}

	public static UIToggle Toggle(string name, int group, Transform parent)
	{
		UIToggle t = Add<UIToggle>(name, parent);
		t.group = group;
		return t;
	}

	public static UISprite Sprite(string name, Transform parent, string spriteName = "")
	{
		UISprite s = Add<UISprite>(name, parent);
		s.spriteName = spriteName;
		return s;
	}

	public static AudioClip Clip(string name, float length) => new AudioClip(name, length);

	// A template root: out of the scene (no Awake, Update or Find) until Instantiate clones it.
	public static GameObject Prefab(string name)
	{
		GameObject go = Make(name);
		EngineHost.MakePrefab(go);
		return go;
	}
}
