// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		public T GetComponent<T>() { throw new NotImplementedException(); }
		public T GetComponentInChildren<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { throw new NotImplementedException(); }
		public Animation animation { get; set; }
		public AudioSource audio { get; set; }
		public Camera camera { get; set; }
		public Collider collider { get; set; }
		public GameObject gameObject { get; set; }
		public Renderer renderer { get; set; }
		public Rigidbody rigidbody { get; set; }
		public Transform transform { get; set; }
	}
}
