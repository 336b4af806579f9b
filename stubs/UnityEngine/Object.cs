// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public static implicit operator bool(Object o) { throw new NotImplementedException(); }
		public static void Destroy(Object obj) { throw new NotImplementedException(); }
		public static void DestroyImmediate(Object obj) { throw new NotImplementedException(); }
		public static Object[] FindObjectsOfType(Type type) { throw new NotImplementedException(); }
		public static Object Instantiate(Object original) { throw new NotImplementedException(); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { throw new NotImplementedException(); }
		public string ToString() { throw new NotImplementedException(); }
		public string name { get; set; }
	}
}
