// Stand-in for Unity's ScreenOrientation: how the device is held (Unity's numbers).
namespace UnityEngine
{
	/// <summary>Device orientation.</summary>
	public enum ScreenOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}
}
