// Stand-in for Unity's Rect: a 2D rectangle (x, y is its minimum corner) for screen and GUI areas.
namespace UnityEngine
{
	/// <summary>
	/// A rectangle given by its minimum corner and size.
	/// </summary>
	public struct Rect
	{
		float left;
		float top;
		float w;
		float h;

		public Rect(float left, float top, float width, float height)
		{
			this.left = left;
			this.top = top;
			w = width;
			h = height;
		}

		public float y { get { return top; } }
		public float width { get { return w; } }
		public float height { get { return h; } }
		public float xMin { get { return left; } }
		public float yMin { get { return top; } }
		public float xMax { get { return left + w; } }
		public float yMax { get { return top + h; } }

		/// <summary>True when point lies in the rectangle (minimum edges included, maximum edges not).</summary>
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", left, top, w, h);
		}
	}
}
