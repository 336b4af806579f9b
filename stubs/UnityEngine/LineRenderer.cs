// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { throw new NotImplementedException(); }
		public void SetVertexCount(int count) { throw new NotImplementedException(); }
		public void SetWidth(float start, float end) { throw new NotImplementedException(); }
	}
}
