// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public Vector2(float x, float y) : this() { }
		public static bool operator !=(Vector2 lhs, Vector2 rhs) { throw new NotImplementedException(); }
		public static Vector2 operator *(Vector2 a, float d) { throw new NotImplementedException(); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { throw new NotImplementedException(); }
		public static implicit operator Vector2(Vector3 v) { throw new NotImplementedException(); }
		public static implicit operator Vector3(Vector2 v) { throw new NotImplementedException(); }
		public static Vector2 zero { get { throw new NotImplementedException(); } set { } }
		public float x;
		public float y;
		public float magnitude { get { throw new NotImplementedException(); } set { } }
		public static bool operator ==(Vector2 lhs, Vector2 rhs) { throw new NotImplementedException(); }
	}
}
