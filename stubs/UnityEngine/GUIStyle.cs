// Stand-in for Unity's GUIStyle: a named look for OnGUI controls (nothing is drawn).
namespace UnityEngine
{
	/// <summary>The look of an OnGUI control; only its name is kept.</summary>
	public class GUIStyle
	{
		internal GUIStyle(string name)
		{
			this.name = name;
		}

		public string name { get; set; }
	}
}
