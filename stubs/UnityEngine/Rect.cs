// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Rect
	{
		public Rect(float left, float top, float width, float height) : this() { }
		public bool Contains(Vector2 point) { throw new NotImplementedException(); }
		public float height { get { throw new NotImplementedException(); } set { } }
		public float y { get { throw new NotImplementedException(); } set { } }
	}
}
