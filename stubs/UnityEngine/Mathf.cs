// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);
		public static float Abs(float f) { throw new NotImplementedException(); }
		public static int Abs(int value) { throw new NotImplementedException(); }
		public static float Atan(float f) { throw new NotImplementedException(); }
		public static int CeilToInt(float f) { throw new NotImplementedException(); }
		public static float Clamp(float value, float min, float max) { throw new NotImplementedException(); }
		public static int Clamp(int value, int min, int max) { throw new NotImplementedException(); }
		public static float Clamp01(float value) { throw new NotImplementedException(); }
		public static float Cos(float f) { throw new NotImplementedException(); }
		public static float Floor(float f) { throw new NotImplementedException(); }
		public static float Lerp(float from, float to, float t) { throw new NotImplementedException(); }
		public static float Log(float f) { throw new NotImplementedException(); }
		public static int Max(int a, int b) { throw new NotImplementedException(); }
		public static float PingPong(float t, float length) { throw new NotImplementedException(); }
		public static float Pow(float f, float p) { throw new NotImplementedException(); }
		public static float Round(float f) { throw new NotImplementedException(); }
		public static int RoundToInt(float f) { throw new NotImplementedException(); }
		public static float Sign(float f) { throw new NotImplementedException(); }
		public static float Sin(float f) { throw new NotImplementedException(); }
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) { throw new NotImplementedException(); }
		public static float SmoothStep(float from, float to, float t) { throw new NotImplementedException(); }
		public static float Tan(float f) { throw new NotImplementedException(); }
	}
}
