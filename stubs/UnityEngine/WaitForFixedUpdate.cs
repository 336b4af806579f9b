// Stand-in for Unity's WaitForFixedUpdate: a coroutine yielding it goes on after the next fixed (physics) step.
namespace UnityEngine
{
	/// <summary>Makes a coroutine wait for the next fixed step.</summary>
	public class WaitForFixedUpdate : YieldInstruction
	{
		public WaitForFixedUpdate()
		{
		}
	}
}
