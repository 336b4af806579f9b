// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LocationInfo
	{
		public double timestamp { get { throw new NotImplementedException(); } set { } }
		public float latitude { get { throw new NotImplementedException(); } set { } }
		public float longitude { get { throw new NotImplementedException(); } set { } }
	}
}
