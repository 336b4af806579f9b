// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public void CrossFade(string animation, float fadeLength) { throw new NotImplementedException(); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { throw new NotImplementedException(); }
		public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
		public bool Play() { throw new NotImplementedException(); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { throw new NotImplementedException(); }
		public void Rewind() { throw new NotImplementedException(); }
		public void Sample() { throw new NotImplementedException(); }
		public void Stop() { throw new NotImplementedException(); }
		public AnimationClip clip { get; set; }
		public AnimationState this[string name] { get { throw new NotImplementedException(); } }
	}
}
