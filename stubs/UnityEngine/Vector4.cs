// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector4
	{
		public float w;
		public float x;
		public float y;
		public float z;
	}
}
