// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
		public void Apply() { throw new NotImplementedException(); }
		public byte[] EncodeToPNG() { throw new NotImplementedException(); }
		public Color GetPixelBilinear(float u, float v) { throw new NotImplementedException(); }
		public Color[] GetPixels(int miplevel) { throw new NotImplementedException(); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { throw new NotImplementedException(); }
		public void SetPixels(Color[] colors, int miplevel) { throw new NotImplementedException(); }
		public TextureFormat format { get; set; }
	}
}
