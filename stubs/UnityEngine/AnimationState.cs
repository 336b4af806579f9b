// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationState : TrackedReference
	{
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		public float normalizedSpeed { get; set; }
		public float normalizedTime { get; set; }
		public float speed { get; set; }
		public float time { get; set; }
		public float length { get; set; }
	}
}
