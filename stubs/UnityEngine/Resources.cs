// Stand-in for Unity's Resources: the assets in the Resources folders are the blank placeholders the host registers by path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Loads assets from the Resources folders: what EngineHost.RegisterAsset put at the path, else null.</summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object asset;
			return Assets.TryGetValue(path, out asset) ? asset : null;
		}

		/// <summary>The asset at the path if it is of the type; for a component type, that component of the prefab.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			GameObject prefab = asset as GameObject;
			if (prefab != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return prefab.components.FirstOrDefault(systemTypeInstance.IsInstanceOfType);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}
}
