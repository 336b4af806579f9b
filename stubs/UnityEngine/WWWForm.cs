// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWWForm
	{
		public WWWForm() { }
		public void AddField(string fieldName, string value) { throw new NotImplementedException(); }
	}
}
