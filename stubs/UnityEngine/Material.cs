// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color GetColor(string propertyName) { throw new NotImplementedException(); }
		public Vector2 GetTextureOffset(string propertyName) { throw new NotImplementedException(); }
		public Vector2 GetTextureScale(string propertyName) { throw new NotImplementedException(); }
		public void SetColor(string propertyName, Color color) { throw new NotImplementedException(); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { throw new NotImplementedException(); }
		public void SetTextureScale(string propertyName, Vector2 scale) { throw new NotImplementedException(); }
	}
}
