// Stand-in for Unity's FogMode: how fog thickens with distance (Unity's numbers).
namespace UnityEngine
{
	/// <summary>Fog falloff.</summary>
	public enum FogMode
	{
		ExponentialSquared = 3
	}
}
