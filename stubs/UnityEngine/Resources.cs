// Stand-in for Unity's Resources: there are no asset files, so nothing is found.
using System;

namespace UnityEngine
{
	/// <summary>Loads assets from the Resources folders; the stand-in has none and returns null.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			return null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			return null;
		}
	}
}
