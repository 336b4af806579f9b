// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main { get { throw new NotImplementedException(); } set { } }
		public static Camera mainCamera { get { throw new NotImplementedException(); } set { } }
		public static Camera[] allCameras { get { throw new NotImplementedException(); } set { } }
		public Vector3 ScreenToWorldPoint(Vector3 position) { throw new NotImplementedException(); }
		public Vector3 WorldToScreenPoint(Vector3 position) { throw new NotImplementedException(); }
		public float farClipPlane { get; set; }
		public float fieldOfView { get; set; }
		public float fov { get; set; }
		public float nearClipPlane { get; set; }
		public float[] layerCullDistances { get; set; }
	}
}
