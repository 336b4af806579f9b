// Stand-in for Unity's TextureFormat: pixel layouts of a Texture2D (Unity's numbers).
namespace UnityEngine
{
	/// <summary>How a texture stores its pixels; RGB24 has no alpha.</summary>
	public enum TextureFormat
	{
		RGB24 = 3
	}
}
