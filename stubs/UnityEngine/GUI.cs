// Stand-in for Unity's immediate-mode GUI: records what OnGUI shows and answers the buttons the host presses.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// OnGUI controls. Nothing is drawn: each control adds its text to the frame's list (EngineHost.GuiTexts),
	/// and a button or toggle whose text the host pressed (EngineHost.PressGuiButton) reports a click in
	/// the next frame, unless GUI.enabled is false.
	/// </summary>
	public static class GUI
	{
		/// <summary>Texts pressed by the host for the coming frame.</summary>
		internal static List<string> Pressed = new List<string>();

		/// <summary>Values set by the host for the coming frame, by the label shown before the slider.</summary>
		internal static Dictionary<string, float> SliderValues = new Dictionary<string, float>();
		internal static List<string> LastFrameTexts = new List<string>();
		static List<string> FrameTexts = new List<string>();
		static GUISkin _skin;

		public static Color color = new Color(1f, 1f, 1f, 1f);

		/// <summary>False greys out the controls that follow: their clicks are ignored.</summary>
		public static bool enabled = true;

		/// <summary>The skin in use; a default one when none is set.</summary>
		public static GUISkin skin
		{
			get
			{
				if (_skin == null)
				{
					_skin = new GUISkin();
				}
				return _skin;
			}
			set { _skin = value; }
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			Show(text);
		}

		public static bool Button(Rect position, string text)
		{
			return Click(text);
		}

		/// <summary>Shows the text and returns it unchanged (no typing into OnGUI fields).</summary>
		public static string TextField(Rect position, string text)
		{
			Show(text);
			return text;
		}

		/// <summary>Adds a shown text to this frame's list; empty texts are not listed.</summary>
		internal static void Show(string text)
		{
			if (!string.IsNullOrEmpty(text))
			{
				FrameTexts.Add(text);
			}
		}

		/// <summary>Shows a button and tells whether the host pressed it for this frame.</summary>
		internal static bool Click(string text)
		{
			Show("[" + text + "]");
			return enabled && Pressed.Remove(text);
		}

		/// <summary>A toggle flips when the host pressed its text.</summary>
		internal static bool Toggle(bool value, string text)
		{
			Show((value ? "[x] " : "[ ] ") + text);
			return enabled && Pressed.Remove(text) ? !value : value;
		}

		/// <summary>A slider takes the value that the host set for the text shown just before it (its label).</summary>
		internal static float Slide(float value)
		{
			string label = FrameTexts.Count > 0 ? FrameTexts[FrameTexts.Count - 1] : string.Empty;
			float set;
			return enabled && SliderValues.TryGetValue(label, out set) && SliderValues.Remove(label) ? set : value;
		}

		/// <summary>End of frame: this frame's texts become EngineHost.GuiTexts; unused presses and slider values lapse.</summary>
		internal static void EndFrame()
		{
			LastFrameTexts = FrameTexts;
			FrameTexts = new List<string>();
			Pressed.Clear();
			SliderValues.Clear();
		}

		internal static void Reset()
		{
			Pressed.Clear();
			SliderValues.Clear();
			LastFrameTexts = new List<string>();
			FrameTexts = new List<string>();
			_skin = null;
			color = new Color(1f, 1f, 1f, 1f);
			enabled = true;
		}
	}
}
