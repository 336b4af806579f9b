// Stand-in for Unity's WaitForEndOfFrame: a coroutine yielding it goes on at the end of the frame, after OnGUI.
namespace UnityEngine
{
	/// <summary>Makes a coroutine wait until the end of the current frame.</summary>
	public class WaitForEndOfFrame : YieldInstruction
	{
		public WaitForEndOfFrame()
		{
		}
	}
}
