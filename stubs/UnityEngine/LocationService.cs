// Stand-in for Unity's LocationService: GPS that reports the position the host sets (EngineHost.SetLocation).
namespace UnityEngine
{
	/// <summary>
	/// Input.location. Start goes to Initializing; at the end of that frame it is Running with the
	/// host's position as lastData, or Failed when the host set none. Enabled by the user only once
	/// the host allows it (EngineHost.SetLocation or EngineHost.LocationEnabled).
	/// </summary>
	public class LocationService
	{
		public bool isEnabledByUser
		{
			get { return EngineHost.LocationEnabled; }
		}

		public LocationServiceStatus status { get; private set; }

		public LocationInfo lastData { get; private set; }

		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
		{
			status = isEnabledByUser ? LocationServiceStatus.Initializing : LocationServiceStatus.Failed;
		}

		public void Stop()
		{
			status = LocationServiceStatus.Stopped;
		}

		/// <summary>End of frame: a starting service gets its fix; a running one follows the host's position.</summary>
		internal void Update(LocationInfo? fix)
		{
			if (status == LocationServiceStatus.Initializing)
			{
				status = fix.HasValue ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
			}
			if (status == LocationServiceStatus.Running && fix.HasValue)
			{
				lastData = fix.Value;
			}
		}
	}
}
