// Stand-in for Unity's AudioClip: a silent clip with a name and a length.
namespace UnityEngine
{
	/// <summary>A sound clip; only its name and length in seconds exist here.</summary>
	public class AudioClip : Object
	{
		/// <summary>Length in seconds.</summary>
		public float length { get; set; }
	}
}
