// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;

namespace UnityEngine
{
	public class TrackedReference { }
	public class YieldInstruction { }
	public class Coroutine : YieldInstruction { }
	public class ScriptableObject : Object { }
	public class GUILayoutOption { }
	public delegate void LogCallback(string condition, string stackTrace, LogType type);
}
