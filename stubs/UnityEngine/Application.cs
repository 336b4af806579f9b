// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		public static void LoadLevel(int index) { throw new NotImplementedException(); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { throw new NotImplementedException(); }
		public static AsyncOperation LoadLevelAsync(int index) { throw new NotImplementedException(); }
		public static void OpenURL(string url) { throw new NotImplementedException(); }
		public static void Quit() { throw new NotImplementedException(); }
		public static void RegisterLogCallback(LogCallback handler) { throw new NotImplementedException(); }
		public static ThreadPriority backgroundLoadingPriority { get { throw new NotImplementedException(); } set { } }
		public static NetworkReachability internetReachability { get { throw new NotImplementedException(); } set { } }
		public static RuntimePlatform platform { get { throw new NotImplementedException(); } set { } }
		public static bool isEditor { get { throw new NotImplementedException(); } set { } }
		public static bool isLoadingLevel { get { throw new NotImplementedException(); } set { } }
		public static bool isPlaying { get { throw new NotImplementedException(); } set { } }
		public static bool isWebPlayer { get { throw new NotImplementedException(); } set { } }
		public static string persistentDataPath { get { throw new NotImplementedException(); } set { } }
	}
}
