// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material material { get; set; }
		public Material sharedMaterial { get; set; }
		public Material[] sharedMaterials { get; set; }
		public Vector4 lightmapTilingOffset { get; set; }
		public bool enabled { get; set; }
		public int lightmapIndex { get; set; }
		public Bounds bounds { get; set; }
	}
}
