// Stand-in for Unity's StaticBatchingUtility: batching is a draw optimisation, so Combine leaves the objects as they are.
namespace UnityEngine
{
	/// <summary>Static batching; nothing to combine without a renderer.</summary>
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot)
		{
		}
	}
}
