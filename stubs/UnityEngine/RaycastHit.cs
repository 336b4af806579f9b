// Stand-in for Unity's RaycastHit: what a ray hit (default: nothing, transform null).
namespace UnityEngine
{
	/// <summary>The result of Physics.Raycast.</summary>
	public struct RaycastHit
	{
		/// <summary>World point where the ray entered the collider.</summary>
		public Vector3 point { get; set; }

		/// <summary>Normal of the face that was hit.</summary>
		public Vector3 normal { get; set; }

		/// <summary>Distance from the ray origin to the point.</summary>
		public float distance { get; set; }

		/// <summary>The collider that was hit.</summary>
		public Collider collider { get; set; }

		/// <summary>The hit collider's transform, or null for no hit.</summary>
		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}

	}
}
