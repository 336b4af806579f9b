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

		public Vector3 center { get { return boxCenter; } set { boxCenter = value; } }
		public Vector3 size { get { return boxExtents * 2f; } set { boxExtents = value * 0.5f; } }
		public Vector3 extents { get { return boxExtents; } set { boxExtents = value; } }
		public Vector3 min { get { return boxCenter - boxExtents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return boxCenter + boxExtents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			boxExtents = (max - min) * 0.5f;
			boxCenter = min + boxExtents;
		}

		/// <summary>True when point lies inside or on the box.</summary>
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		/// <summary>Grows the box to hold point.</summary>
		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.min);
			Encapsulate(bounds.max);
		}

		/// <summary>True when the two boxes overlap or touch.</summary>
		public bool Intersects(Bounds bounds)
		{
			Vector3 lo = min, hi = max, otherLo = bounds.min, otherHi = bounds.max;
			return lo.x <= otherHi.x && hi.x >= otherLo.x && lo.y <= otherHi.y && hi.y >= otherLo.y && lo.z <= otherHi.z && hi.z >= otherLo.z;
		}

		public override string ToString()
		{
			return "Center: " + boxCenter + ", Extents: " + boxExtents;
		}
	}
}
