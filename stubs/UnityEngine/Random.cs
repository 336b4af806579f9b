// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Random
	{
		public static float Range(float min, float max) { throw new NotImplementedException(); }
		public static int Range(int min, int max) { throw new NotImplementedException(); }
		public static Vector3 insideUnitSphere { get { throw new NotImplementedException(); } set { } }
	}
}
