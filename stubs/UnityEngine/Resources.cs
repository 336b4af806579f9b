// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { throw new NotImplementedException(); }
		public static Object Load(string path, Type systemTypeInstance) { throw new NotImplementedException(); }
	}
}
