// Stand-in for Unity's ThreadPriority: the priority of background level loading.
namespace UnityEngine
{
	/// <summary>Priority of background loading (Application.backgroundLoadingPriority).</summary>
	public enum ThreadPriority
	{
		Normal = 2,
		High = 4
	}
}
