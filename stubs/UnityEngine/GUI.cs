// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static void Box(Rect position, string text, GUIStyle style) { throw new NotImplementedException(); }
		public static bool Button(Rect position, string text) { throw new NotImplementedException(); }
		public static string TextField(Rect position, string text) { throw new NotImplementedException(); }
		public static Color color { get { throw new NotImplementedException(); } set { } }
		public static GUISkin skin { get { throw new NotImplementedException(); } set { } }
		public static bool enabled { get { throw new NotImplementedException(); } set { } }
	}
}
