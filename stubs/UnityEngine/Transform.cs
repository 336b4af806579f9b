// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		public Transform GetChild(int index) { throw new NotImplementedException(); }
		public Vector3 InverseTransformDirection(Vector3 direction) { throw new NotImplementedException(); }
		public void LookAt(Transform target) { throw new NotImplementedException(); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { throw new NotImplementedException(); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo) { throw new NotImplementedException(); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { throw new NotImplementedException(); }
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { throw new NotImplementedException(); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle) { throw new NotImplementedException(); }
		public Vector3 TransformDirection(Vector3 direction) { throw new NotImplementedException(); }
		public Vector3 TransformDirection(float x, float y, float z) { throw new NotImplementedException(); }
		public void Translate(Vector3 translation, Space relativeTo) { throw new NotImplementedException(); }
		public void Translate(float x, float y, float z) { throw new NotImplementedException(); }
		public void Translate(float x, float y, float z, Space relativeTo) { throw new NotImplementedException(); }
		public Quaternion localRotation { get; set; }
		public Quaternion rotation { get; set; }
		public Transform parent { get; set; }
		public Vector3 eulerAngles { get; set; }
		public Vector3 forward { get; set; }
		public Vector3 localEulerAngles { get; set; }
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; }
		public Vector3 position { get; set; }
		public Vector3 right { get; set; }
		public Vector3 up { get; set; }
		public Transform root { get; set; }
		public int childCount { get; set; }
	}
}
