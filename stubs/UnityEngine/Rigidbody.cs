// Stand-in for Unity's Rigidbody: marks the body whose colliders raise trigger events (no simulation).
namespace UnityEngine
{
	/// <summary>
	/// A body moved by its transform (kinematic); its colliders, on its object or its children, take
	/// part in trigger overlaps. Nothing is simulated.
	/// </summary>
	public class Rigidbody : Component
	{
		/// <summary>Kept for the scene's settings; bodies are always moved by their transform here.</summary>
		public bool isKinematic { get; set; }
	}
}
