// Stand-in for Unity's AudioClip: a silent clip with a name and a length.
namespace UnityEngine
{
	/// <summary>A sound clip; only its name and length in seconds exist here.</summary>
	public class AudioClip : Object
	{
		public AudioClip()
		{
		}

		/// <summary>A silent clip of the given length in seconds (for the host's scenes).</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		/// <summary>Length in seconds.</summary>
		public float length { get; set; }
	}
}
