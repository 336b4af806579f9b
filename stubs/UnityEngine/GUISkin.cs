// Stand-in for Unity's GUISkin: a set of named GUIStyles.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Named styles for OnGUI; asking for a style that is not there adds it.</summary>
	public class GUISkin : ScriptableObject
	{
		List<GUIStyle> Styles = new List<GUIStyle>();

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style = Styles.Find(s => s.name == styleName);
			if (style == null)
			{
				style = new GUIStyle(styleName);
				Styles.Add(style);
			}
			return style;
		}
	}
}
