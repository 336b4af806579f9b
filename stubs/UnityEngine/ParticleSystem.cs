// Stand-in for Unity's ParticleSystem: emits nothing.
namespace UnityEngine
{
	/// <summary>A particle effect; Play and Stop have nothing to start or stop.</summary>
	public class ParticleSystem : Component
	{
		public void Play()
		{
		}

		public void Stop(bool withChildren)
		{
		}
	}
}
