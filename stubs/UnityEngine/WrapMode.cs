// Stand-in for Unity's WrapMode: what an animation does at the end of its clip.
namespace UnityEngine
{
	/// <summary>End-of-clip behaviour; Default and Once stop and rewind.</summary>
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}
}
