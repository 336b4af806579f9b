// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public void CancelInvoke() { throw new NotImplementedException(); }
		public void CancelInvoke(string methodName) { throw new NotImplementedException(); }
		public void Invoke(string methodName, float time) { throw new NotImplementedException(); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { throw new NotImplementedException(); }
		public bool IsInvoking(string methodName) { throw new NotImplementedException(); }
		public Coroutine StartCoroutine(IEnumerator routine) { throw new NotImplementedException(); }
		public void StopAllCoroutines() { throw new NotImplementedException(); }
		public void StopCoroutine(string methodName) { throw new NotImplementedException(); }
	}
}
