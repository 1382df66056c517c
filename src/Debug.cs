using UnityEngine;
using System;
 
/// <summary>
/// エディタ実行時だけログを有効にする
/// </summary>
public static class Debug
{
#if UNITY_EDITOR
    public static void Log(object message){ UnityEngine.Debug.Log(message); }
    public static void LogWarning(object message){ UnityEngine.Debug.LogWarning(message); }
    public static void LogWarning(object message, UnityEngine.Object context){ UnityEngine.Debug.LogWarning(message, context); }
    public static void LogError(object message){ UnityEngine.Debug.LogError(message); }
    public static void LogError(object message, UnityEngine.Object context){ UnityEngine.Debug.LogError(message, context); }
    
	public static void DrawLine(Vector3 start, Vector3 end, Color color) { UnityEngine.Debug.DrawLine(start, end, color); }
#else
    public static void Log(object message){  }
    public static void LogWarning(object message){  }
    public static void LogWarning(object message, UnityEngine.Object context){  }
    public static void LogError(object message){  }
    public static void LogError(object message, UnityEngine.Object context){  }
    
	public static void DrawLine(Vector3 start, Vector3 end, Color color) {  }
	
#endif
}
