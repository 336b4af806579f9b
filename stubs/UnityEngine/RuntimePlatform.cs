// Stand-in for Unity's RuntimePlatform: the platform the game runs on (here always Android).
namespace UnityEngine
{
	/// <summary>The platforms the scripts check for.</summary>
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}
}
