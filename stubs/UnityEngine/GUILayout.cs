// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) { throw new NotImplementedException(); }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { throw new NotImplementedException(); }
		public static bool Button(string text, params GUILayoutOption[] options) { throw new NotImplementedException(); }
		public static void EndHorizontal() { throw new NotImplementedException(); }
		public static void EndScrollView() { throw new NotImplementedException(); }
		public static GUILayoutOption ExpandWidth(bool expand) { throw new NotImplementedException(); }
		public static GUILayoutOption Height(float height) { throw new NotImplementedException(); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { throw new NotImplementedException(); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { throw new NotImplementedException(); }
		public static void Label(string text, params GUILayoutOption[] options) { throw new NotImplementedException(); }
		public static void Space(float pixels) { throw new NotImplementedException(); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { throw new NotImplementedException(); }
		public static GUILayoutOption Width(float width) { throw new NotImplementedException(); }
	}
}
