// Stand-in for Unity's WaitForSeconds: a coroutine yielding it goes on after that many seconds of scaled time.
namespace UnityEngine
{
	/// <summary>Makes a coroutine wait the given seconds of scaled game time.</summary>
	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
