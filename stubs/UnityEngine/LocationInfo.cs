// Stand-in for Unity's LocationInfo: a GPS fix (the position the host sets).
namespace UnityEngine
{
	/// <summary>A position fix; timestamp is 0 for no fix.</summary>
	public struct LocationInfo
	{
		public float latitude { get; set; }

		public float longitude { get; set; }

		/// <summary>Seconds (realtimeSinceStartup) when the fix was taken.</summary>
		public double timestamp { get; set; }
	}
}
