// Stand-in for the Android DisplayMetrics helper: the screen's dots per inch.
using UnityEngine;

/// <summary>The screen's horizontal and vertical dots per inch (both Screen.dpi here).</summary>
public class DisplayMetricsAndroid
{
	public static float XDPI
	{
		get { return Screen.dpi; }
	}

	public static float YDPI
	{
		get { return Screen.dpi; }
	}
}
