// Stand-in for Unity's WrapMode: what an animation does at the end of its clip.
namespace UnityEngine
{
	/// <summary>End-of-clip behaviour; Default stops and rewinds.</summary>
	public enum WrapMode
	{
		Default = 0,
		Loop = 2
	}
}
