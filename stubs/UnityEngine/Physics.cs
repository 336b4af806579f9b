// Stand-in for Unity's Physics: exact ray casts against the box colliders, and the trigger overlaps.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Ray casts against enabled colliders of active objects (triggers included, as in Unity 4; a
	/// ray that starts inside a box does not hit it), and the trigger events between a rigidbody's
	/// colliders and other colliders, worked out each physics step.
	/// </summary>
	public static class Physics
	{
		/// <summary>Layer 2, "Ignore Raycast".</summary>
		public const int IgnoreRaycastLayer = 1 << 2;

		/// <summary>Every layer but "Ignore Raycast".</summary>
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		/// <summary>Trigger pairs that overlapped at the last step.</summary>
		static HashSet<ColliderPair> Touching = new HashSet<ColliderPair>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			float length = direction.magnitude;
			if (length < 1e-12f)
			{
				return false;
			}
			Vector3 dir = direction / length;
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				float t;
				Vector3 normal;
				if (RayBox(c, origin, dir, out t, out normal) && t <= distance && (!found || t < hitInfo.distance))
				{
					found = true;
					hitInfo = new RaycastHit { point = origin + dir * t, normal = normal, distance = t, collider = c };
				}
			}
			return found;
		}

		/// <summary>Enabled colliders on active objects.</summary>
		static List<Collider> LiveColliders()
		{
			List<Collider> result = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.IsLive)
				{
					result.Add(c);
				}
			}
			return result;
		}

		/// <summary>
		/// Slab test of a unit-direction ray against the collider's oriented box. Gives the entry
		/// distance and the entered face's normal; a ray starting inside the box misses.
		/// </summary>
		static bool RayBox(Collider c, Vector3 origin, Vector3 dir, out float entry, out Vector3 normal)
		{
			Vector3 center, half;
			Vector3[] axes;
			c.GetWorldBox(out center, out axes, out half);
			Vector3 offset = origin - center;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			normal = new Vector3(0, 0, 0);
			entry = 0;
			for (int i = 0; i < 3; i++)
			{
				float h = i == 0 ? half.x : i == 1 ? half.y : half.z;
				float o = Vector3.Dot(offset, axes[i]);
				float d = Vector3.Dot(dir, axes[i]);
				if (Math.Abs(d) < 1e-9f)
				{
					if (Math.Abs(o) > h)
					{
						return false;
					}
					continue;
				}
				float t1 = (-h - o) / d;
				float t2 = (h - o) / d;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > near)
				{
					near = t1;
					normal = d > 0 ? -axes[i] : axes[i];
				}
				far = Math.Min(far, t2);
				if (near > far)
				{
					return false;
				}
			}
			if (near < 0 || float.IsNegativeInfinity(near))
			{
				return false;
			}
			entry = near;
			return true;
		}

		/// <summary>
		/// One physics step: finds the overlapping pairs of colliders where one side belongs to a
		/// rigidbody and one side is a trigger, and sends OnTriggerEnter, OnTriggerStay or
		/// OnTriggerExit (the other collider as argument) to both objects, and to a rigidbody's object
		/// when it is a parent of the collider. A pair whose collider is gone or disabled is dropped
		/// without an exit, as in Unity.
		/// </summary>
		internal static void Step()
		{
			List<Collider> live = LiveColliders();
			Rigidbody[] bodies = new Rigidbody[live.Count];
			for (int i = 0; i < live.Count; i++)
			{
				bodies[i] = live[i].attachedRigidbody;
			}
			HashSet<ColliderPair> now = new HashSet<ColliderPair>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					// Both on the same body (or on none) never trigger each other.
					if ((live[i].isTrigger || live[j].isTrigger) && !ReferenceEquals(bodies[i], bodies[j]) && Overlap(live[i], live[j]))
					{
						now.Add(new ColliderPair(live[i], live[j]));
					}
				}
			}
			List<KeyValuePair<ColliderPair, string>> events = new List<KeyValuePair<ColliderPair, string>>();
			foreach (ColliderPair pair in Touching)
			{
				if (!now.Contains(pair) && pair.A.IsLive && pair.B.IsLive)
				{
					events.Add(new KeyValuePair<ColliderPair, string>(pair, "OnTriggerExit"));
				}
			}
			foreach (ColliderPair pair in now)
			{
				events.Add(new KeyValuePair<ColliderPair, string>(pair, Touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter"));
			}
			Touching = now;
			foreach (KeyValuePair<ColliderPair, string> e in events)
			{
				Send(e.Key.A, e.Key.B, e.Value);
				Send(e.Key.B, e.Key.A, e.Value);
			}
		}

		/// <summary>Forgets every overlap (engine reset).</summary>
		internal static void Reset()
		{
			Touching = new HashSet<ColliderPair>();
		}

		static void Send(Collider self, Collider other, string message)
		{
			if (self == null || other == null)
			{
				return;
			}
			GameObject target = self.gameObject;
			target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != target && self != null && other != null)
			{
				body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>Separating-axis test of two oriented boxes.</summary>
		static bool Overlap(Collider a, Collider b)
		{
			Vector3 ca, ha, cb, hb;
			Vector3[] aa, ab;
			a.GetWorldBox(out ca, out aa, out ha);
			b.GetWorldBox(out cb, out ab, out hb);
			Vector3 d = cb - ca;
			List<Vector3> tests = new List<Vector3>(15);
			tests.AddRange(aa);
			tests.AddRange(ab);
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					Vector3 axis = Cross(aa[i], ab[j]);
					if (axis.magnitude > 1e-6f)
					{
						tests.Add(axis);
					}
				}
			}
			foreach (Vector3 axis in tests)
			{
				float distance = Math.Abs(Vector3.Dot(d, axis));
				if (distance > Radius(aa, ha, axis) + Radius(ab, hb, axis) + 1e-6f)
				{
					return false;
				}
			}
			return true;
		}

		static float Radius(Vector3[] axes, Vector3 half, Vector3 axis)
		{
			return half.x * Math.Abs(Vector3.Dot(axes[0], axis)) + half.y * Math.Abs(Vector3.Dot(axes[1], axis)) + half.z * Math.Abs(Vector3.Dot(axes[2], axis));
		}

		static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		/// <summary>An unordered pair of colliders, compared by reference.</summary>
		struct ColliderPair : IEquatable<ColliderPair>
		{
			public readonly Collider A;
			public readonly Collider B;

			public ColliderPair(Collider a, Collider b)
			{
				A = a;
				B = b;
			}

			public bool Equals(ColliderPair other)
			{
				return ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B) || ReferenceEquals(A, other.B) && ReferenceEquals(B, other.A);
			}

			public override bool Equals(object obj)
			{
				return obj is ColliderPair && Equals((ColliderPair)obj);
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
			}
		}
	}
}
