// Stand-in for Unity's GUILayout: the automatic-layout OnGUI controls, recorded like GUI's (no layout).
using System;

namespace UnityEngine
{
	/// <summary>OnGUI controls without positions; they show and click as in GUI. Layout groups do nothing.</summary>
	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Show(text);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Show(text);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.Click(text);
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			return GUI.Toggle(value, text);
		}

		/// <summary>Returns the value (or the one the host set for this slider's label), kept within the slider's range.</summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			value = GUI.Slide(value);
			return Math.Max(Math.Min(leftValue, rightValue), Math.Min(Math.Max(leftValue, rightValue), value));
		}

		public static void Space(float pixels)
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption ExpandWidth(bool expand)
		{
			return new GUILayoutOption();
		}
	}
}
