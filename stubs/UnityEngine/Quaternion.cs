// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Quaternion
	{
		public static Quaternion Euler(Vector3 euler) { throw new NotImplementedException(); }
		public static Quaternion Lerp(Quaternion from, Quaternion to, float t) { throw new NotImplementedException(); }
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) { throw new NotImplementedException(); }
		public static Vector3 operator *(Quaternion rotation, Vector3 point) { throw new NotImplementedException(); }
		public static Quaternion identity { get { throw new NotImplementedException(); } set { } }
	}
}
