// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class LocationService
	{
		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { throw new NotImplementedException(); }
		public void Stop() { throw new NotImplementedException(); }
		public LocationInfo lastData { get; set; }
		public LocationServiceStatus status { get; set; }
		public bool isEnabledByUser { get; set; }
	}
}
