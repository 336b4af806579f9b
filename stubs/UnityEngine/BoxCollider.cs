// Stand-in for Unity's BoxCollider: a box of a given centre and size in the object's local space.
namespace UnityEngine
{
	/// <summary>
	/// A box collider; the host gives every placeholder shape one of these, sized like the shape.
	/// </summary>
	public class BoxCollider : Collider
	{
		/// <summary>Centre of the box in local space.</summary>
		public Vector3 center = new Vector3(0, 0, 0);

		/// <summary>Size of the box in local space.</summary>
		public Vector3 size = new Vector3(1, 1, 1);

		internal override Vector3 LocalCenter
		{
			get { return center; }
		}

		internal override Vector3 LocalSize
		{
			get { return size; }
		}
	}
}
