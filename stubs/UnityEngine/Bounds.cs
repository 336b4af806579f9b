// Stand-in for Unity's Bounds: an axis-aligned box given by centre and size.
namespace UnityEngine
{
	/// <summary>
	/// An axis-aligned bounding box.
	/// </summary>
	public struct Bounds
	{
		Vector3 boxCenter;
		Vector3 boxExtents;

		public Bounds(Vector3 center, Vector3 size)
		{
			boxCenter = center;
			boxExtents = size * 0.5f;
		}

		public Vector3 size { get { return boxExtents * 2f; } }

		internal Vector3 center { get { return boxCenter; } }

		public override string ToString()
		{
			return "Center: " + boxCenter + ", Extents: " + boxExtents;
		}
	}
}
