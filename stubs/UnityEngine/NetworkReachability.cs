// Stand-in for Unity's NetworkReachability: how the device reaches the internet (set by the host).
namespace UnityEngine
{
	/// <summary>How the internet can be reached.</summary>
	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}
}
