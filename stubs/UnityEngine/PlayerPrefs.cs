// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public static void DeleteAll() { throw new NotImplementedException(); }
		public static void DeleteKey(string key) { throw new NotImplementedException(); }
		public static float GetFloat(string key) { throw new NotImplementedException(); }
		public static int GetInt(string key) { throw new NotImplementedException(); }
		public static int GetInt(string key, int defaultValue) { throw new NotImplementedException(); }
		public static string GetString(string key) { throw new NotImplementedException(); }
		public static bool HasKey(string key) { throw new NotImplementedException(); }
		public static void SetFloat(string key, float value) { throw new NotImplementedException(); }
		public static void SetInt(string key, int value) { throw new NotImplementedException(); }
		public static void SetString(string key, string value) { throw new NotImplementedException(); }
	}
}
