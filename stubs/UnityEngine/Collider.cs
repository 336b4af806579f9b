// Stand-in for Unity's Collider: an oriented box in world space (every collider kind is a box here).
using System;

namespace UnityEngine
{
	/// <summary>
	/// A collision shape on a GameObject. Rays and trigger overlaps test it as the box given by
	/// LocalCenter and LocalSize, placed by the transform (position, rotation, accumulated scale).
	/// </summary>
	public class Collider : Component
	{
		bool _enabled = true;

		/// <summary>Disabled colliders are not hit by rays and do not trigger.</summary>
		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>A trigger collider reports overlaps (OnTrigger*) instead of blocking.</summary>
		public bool isTrigger { get; set; }

		/// <summary>The rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		/// <summary>World axis-aligned box around the collider.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 center, half;
				Vector3[] axes;
				GetWorldBox(out center, out axes, out half);
				Vector3 extent = new Vector3(0, 0, 0);
				for (int i = 0; i < 3; i++)
				{
					float h = i == 0 ? half.x : i == 1 ? half.y : half.z;
					extent.x += Math.Abs(axes[i].x) * h;
					extent.y += Math.Abs(axes[i].y) * h;
					extent.z += Math.Abs(axes[i].z) * h;
				}
				return new Bounds(center, extent * 2f);
			}
		}

		/// <summary>Centre of the box in local space (a BoxCollider's center).</summary>
		internal virtual Vector3 LocalCenter
		{
			get { return new Vector3(0, 0, 0); }
		}

		/// <summary>Size of the box in local space (a BoxCollider's size).</summary>
		internal virtual Vector3 LocalSize
		{
			get { return new Vector3(1, 1, 1); }
		}

		/// <summary>True when rays and overlaps see this collider now.</summary>
		internal bool IsLive
		{
			get { return this != null && _enabled && gameObject.activeInHierarchy; }
		}

		/// <summary>The box in world space: centre, its three unit axes and its half sizes along them.</summary>
		internal void GetWorldBox(out Vector3 center, out Vector3[] axes, out Vector3 half)
		{
			Transform t = transform;
			Vector3 scale = new Vector3(1, 1, 1);
			for (Transform p = t; p != null; p = p.parent)
			{
				Vector3 s = p.localScale;
				scale = new Vector3(scale.x * s.x, scale.y * s.y, scale.z * s.z);
			}
			axes = new Vector3[] { t.right, t.up, t.forward };
			Vector3 c = LocalCenter;
			center = t.position + axes[0] * (c.x * scale.x) + axes[1] * (c.y * scale.y) + axes[2] * (c.z * scale.z);
			Vector3 size = LocalSize;
			half = new Vector3(Math.Abs(size.x * scale.x) / 2f, Math.Abs(size.y * scale.y) / 2f, Math.Abs(size.z * scale.z) / 2f);
		}
	}
}
