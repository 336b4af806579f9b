// Stand-in for Unity's Texture: an image's size.
namespace UnityEngine
{
	/// <summary>The base of textures: width and height in pixels.</summary>
	public class Texture : Object
	{
		public int width { get; set; }

		public int height { get; set; }
	}
}
