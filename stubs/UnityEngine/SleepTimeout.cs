// Stand-in for Unity's SleepTimeout: the values for Screen.sleepTimeout.
namespace UnityEngine
{
	/// <summary>Screen.sleepTimeout values.</summary>
	public class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
