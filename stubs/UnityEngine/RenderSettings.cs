// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color fogColor { get { throw new NotImplementedException(); } set { } }
		public static FogMode fogMode { get { throw new NotImplementedException(); } set { } }
		public static bool fog { get { throw new NotImplementedException(); } set { } }
		public static float fogDensity { get { throw new NotImplementedException(); } set { } }
		public static float fogEndDistance { get { throw new NotImplementedException(); } set { } }
		public static float fogStartDistance { get { throw new NotImplementedException(); } set { } }
	}
}
