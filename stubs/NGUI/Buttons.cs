// Stand-in for the NGUI widget kit: our own small working replacement of UIButton, UIToggle (groups with one
// active toggle each) and EventDelegate (a method by name on a target).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
	public void Execute()
	{
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null) { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null); return; }
		}
		throw new MissingMethodException(target.GetType().Name, methodName);
	}
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) d?.Execute();
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool _isEnabled = true;
	public bool isEnabled { get => enabled && _isEnabled; set => _isEnabled = value; }
}

public class UIToggle : MonoBehaviour
{
	public int group;
	[SerializeField] bool _value;
	public bool value
	{
		get => _value;
		set
		{
			if (_value == value) return;
			_value = value;
			if (value && group != 0)
				foreach (UIToggle t in UnityEngine.Object.FindObjectsOfType(typeof(UIToggle)))
					if (t != this && t.group == group && t.enabled) t.value = false;
		}
	}
	public static UIToggle GetActiveToggle(int group) =>
		UnityEngine.Object.FindObjectsOfType(typeof(UIToggle)).Cast<UIToggle>().FirstOrDefault(t => t.group == group && t.enabled && t.value);
}
