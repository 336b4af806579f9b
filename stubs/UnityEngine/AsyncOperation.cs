// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; set; }
		public float progress { get; set; }
	}
}
