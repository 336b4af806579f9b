// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		public static ScreenOrientation orientation { get { throw new NotImplementedException(); } set { } }
		public static int sleepTimeout { get { throw new NotImplementedException(); } set { } }
		public static float dpi { get { throw new NotImplementedException(); } set { } }
		public static int height { get { throw new NotImplementedException(); } set { } }
		public static int width { get { throw new NotImplementedException(); } set { } }
	}
}
