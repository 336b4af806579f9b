// Stand-in for Unity's AddComponentMenu attribute: an editor menu entry, nothing at run time.
using System;

namespace UnityEngine
{
	/// <summary>Names the editor menu entry of a script; no effect at run time.</summary>
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
