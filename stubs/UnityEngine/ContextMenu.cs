// Stand-in for Unity's ContextMenu attribute: an editor menu entry, nothing at run time.
using System;

namespace UnityEngine
{
	/// <summary>Adds a method to the editor's context menu; no effect at run time.</summary>
	public class ContextMenu : Attribute
	{
		public ContextMenu(string name)
		{
		}
	}
}
