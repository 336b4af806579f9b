// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Color
	{
		public Color(float r, float g, float b, float a) : this() { }
		public static Color gray { get { throw new NotImplementedException(); } set { } }
		public static Color green { get { throw new NotImplementedException(); } set { } }
		public static Color red { get { throw new NotImplementedException(); } set { } }
		public static Color yellow { get { throw new NotImplementedException(); } set { } }
		public float a;
	}
}
