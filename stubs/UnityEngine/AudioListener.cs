// Stand-in for Unity's AudioListener: holds the global volume.
namespace UnityEngine
{
	/// <summary>The ears of the scene; only the global volume is kept.</summary>
	public class AudioListener : Behaviour
	{
		/// <summary>Global volume, 0 to 1.</summary>
		public static float volume = 1f;
	}
}
