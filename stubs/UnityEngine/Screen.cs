// Stand-in for Unity's Screen: a pretend device screen whose size, dpi and orientation the host may set.
namespace UnityEngine
{
	/// <summary>The screen: 800x480 pixels at 240 dpi, landscape, unless the host sets other values.</summary>
	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
		public static float dpi = 240f;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;

		/// <summary>SleepTimeout.NeverSleep or SystemSetting; only kept.</summary>
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		internal static void Reset()
		{
			width = 800;
			height = 480;
			dpi = 240f;
			orientation = ScreenOrientation.LandscapeLeft;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}
}
