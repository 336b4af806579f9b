// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public void Play() { throw new NotImplementedException(); }
		public void Stop(bool withChildren) { throw new NotImplementedException(); }
	}
}
