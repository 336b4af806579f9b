// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 normal { get { throw new NotImplementedException(); } set { } }
		public Vector3 point { get { throw new NotImplementedException(); } set { } }
		public float distance { get { throw new NotImplementedException(); } set { } }
		public Transform transform { get { throw new NotImplementedException(); } set { } }
	}
}
