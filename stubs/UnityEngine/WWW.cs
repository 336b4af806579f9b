// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWW
	{
		public WWW(string url) { }
		public WWW(string url, WWWForm form) { }
		public AudioClip audioClip { get; set; }
		public byte[] bytes { get; set; }
		public string error { get; set; }
		public string text { get; set; }
	}
}
