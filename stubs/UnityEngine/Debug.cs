// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Break() { throw new NotImplementedException(); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { throw new NotImplementedException(); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { throw new NotImplementedException(); }
		public static void Log(object message) { throw new NotImplementedException(); }
		public static void LogError(object message) { throw new NotImplementedException(); }
		public static void LogWarning(object message) { throw new NotImplementedException(); }
	}
}
