// Stand-in for Unity's QueueMode: when a queued animation starts.
namespace UnityEngine
{
	/// <summary>Start after the playing animations end, or now.</summary>
	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}
}
