// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static int systemMemorySize { get { throw new NotImplementedException(); } set { } }
		public static string deviceModel { get { throw new NotImplementedException(); } set { } }
		public static string operatingSystem { get { throw new NotImplementedException(); } set { } }
	}
}
