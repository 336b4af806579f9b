// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		public GameObject(string name) { }
		public static GameObject Find(string name) { throw new NotImplementedException(); }
		public static GameObject FindGameObjectWithTag(string tag) { throw new NotImplementedException(); }
		public static GameObject FindWithTag(string tag) { throw new NotImplementedException(); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { throw new NotImplementedException(); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { throw new NotImplementedException(); }
		public T GetComponent<T>() { throw new NotImplementedException(); }
		public T GetComponentInChildren<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { throw new NotImplementedException(); }
		public void SendMessage(string methodName, SendMessageOptions options) { throw new NotImplementedException(); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { throw new NotImplementedException(); }
		public void SetActiveRecursively(bool state) { throw new NotImplementedException(); }
		public bool active { get; set; }
		public int layer { get; set; }
		public Animation animation { get; set; }
		public Renderer renderer { get; set; }
		public Transform transform { get; set; }
	}
}
