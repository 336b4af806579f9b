// Stand-in for Unity's LocationServiceStatus: the GPS service's state.
namespace UnityEngine
{
	/// <summary>State of Input.location.</summary>
	public enum LocationServiceStatus
	{
		Stopped = 0,
		Initializing = 1,
		Running = 2,
		Failed = 3
	}
}
