// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector3
	{
		public Vector3(float x, float y, float z) : this() { }
		public static float Distance(Vector3 a, Vector3 b) { throw new NotImplementedException(); }
		public static float Dot(Vector3 lhs, Vector3 rhs) { throw new NotImplementedException(); }
		public static Vector3 Lerp(Vector3 from, Vector3 to, float t) { throw new NotImplementedException(); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { throw new NotImplementedException(); }
		public static Vector3 operator /(Vector3 a, float d) { throw new NotImplementedException(); }
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { throw new NotImplementedException(); }
		public static Vector3 operator *(Vector3 a, float d) { throw new NotImplementedException(); }
		public static Vector3 operator *(float d, Vector3 a) { throw new NotImplementedException(); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { throw new NotImplementedException(); }
		public static Vector3 operator -(Vector3 a) { throw new NotImplementedException(); }
		public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent, ref Vector3 binormal) { throw new NotImplementedException(); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { throw new NotImplementedException(); }
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) { throw new NotImplementedException(); }
		public static Vector3 back { get { throw new NotImplementedException(); } set { } }
		public static Vector3 down { get { throw new NotImplementedException(); } set { } }
		public static Vector3 forward { get { throw new NotImplementedException(); } set { } }
		public static Vector3 left { get { throw new NotImplementedException(); } set { } }
		public static Vector3 right { get { throw new NotImplementedException(); } set { } }
		public static Vector3 up { get { throw new NotImplementedException(); } set { } }
		public static Vector3 zero { get { throw new NotImplementedException(); } set { } }
		public float x;
		public float y;
		public float z;
		public Vector3 normalized { get { throw new NotImplementedException(); } set { } }
		public float magnitude { get { throw new NotImplementedException(); } set { } }
		public static bool operator ==(Vector3 lhs, Vector3 rhs) { throw new NotImplementedException(); }
	}
}
