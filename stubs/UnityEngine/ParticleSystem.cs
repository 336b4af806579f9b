// Stand-in for Unity's ParticleSystem: emits nothing; knows whether it plays.
namespace UnityEngine
{
	/// <summary>A particle effect; Play and Stop set isPlaying.</summary>
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop(bool withChildren)
		{
			isPlaying = false;
			if (withChildren)
			{
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
				{
					child.isPlaying = false;
				}
			}
		}
	}
}
