// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		public static bool GetKey(KeyCode key) { throw new NotImplementedException(); }
		public static bool GetKeyDown(KeyCode key) { throw new NotImplementedException(); }
		public static LocationService location { get { throw new NotImplementedException(); } set { } }
		public static Touch[] touches { get { throw new NotImplementedException(); } set { } }
		public static int touchCount { get { throw new NotImplementedException(); } set { } }
	}
}
