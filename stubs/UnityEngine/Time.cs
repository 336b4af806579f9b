// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float fixedDeltaTime { get { throw new NotImplementedException(); } set { } }
		public static float timeScale { get { throw new NotImplementedException(); } set { } }
		public static float deltaTime { get { throw new NotImplementedException(); } set { } }
		public static float realtimeSinceStartup { get { throw new NotImplementedException(); } set { } }
		public static float time { get { throw new NotImplementedException(); } set { } }
		public static float timeSinceLevelLoad { get { throw new NotImplementedException(); } set { } }
	}
}
