// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		public TouchPhase phase { get { throw new NotImplementedException(); } set { } }
		public Vector2 position { get { throw new NotImplementedException(); } set { } }
		public int fingerId { get { throw new NotImplementedException(); } set { } }
	}
}
