// Stand-in for Unity's AsyncOperation: a level load that finishes over a few frames with rising progress.
namespace UnityEngine
{
	/// <summary>The progress of an asynchronous level load; a coroutine yielding it goes on once it is done.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public float progress { get; internal set; }
	}
}
