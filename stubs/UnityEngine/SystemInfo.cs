// Stand-in for Unity's SystemInfo: describes the pretend device (the host may change the values).
namespace UnityEngine
{
	/// <summary>The device the game thinks it runs on.</summary>
	public static class SystemInfo
	{
		public static string deviceModel = "Headless stand-in";
		public static string operatingSystem = "Android OS (stand-in)";

		/// <summary>Memory in megabytes.</summary>
		public static int systemMemorySize = 1024;
	}
}
