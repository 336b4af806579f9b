// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		public static implicit operator int(LayerMask mask) { throw new NotImplementedException(); }
		public static string LayerToName(int layer) { throw new NotImplementedException(); }
		public int value { get { throw new NotImplementedException(); } set { } }
	}
}
