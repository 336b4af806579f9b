// Stand-in for Unity's Renderer: draws nothing; keeps enabled, materials and lightmap settings, and tells its object when a camera starts or stops seeing it.
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// What would draw an object. material gives this renderer its own copy of the shared material
	/// on first use, as Unity does. bounds is the box of a collider on the same object, else an empty
	/// box at the object's position. Its object gets OnBecameVisible and OnBecameInvisible (disabled
	/// scripts too) when the first camera starts, or the last one stops, seeing it.
	/// </summary>
	public class Renderer : Component
	{
		bool _enabled = true;
		bool OwnMaterial;
		bool Seen;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public Material[] sharedMaterials { get; set; } = new Material[0];

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set
			{
				if (sharedMaterials.Length == 0)
				{
					sharedMaterials = new Material[1];
				}
				sharedMaterials[0] = value;
				OwnMaterial = false;
			}
		}

		/// <summary>This renderer's own material (a copy of the shared one, made on first use).</summary>
		public Material material
		{
			get
			{
				if (!OwnMaterial || sharedMaterial == null)
				{
					Material source = sharedMaterial;
					sharedMaterial = source != null ? new Material(source) : new Material();
					OwnMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				OwnMaterial = true;
			}
		}

		public int lightmapIndex { get; set; } = -1;

		public Vector4 lightmapTilingOffset { get; set; }

		/// <summary>World box of what is drawn.</summary>
		public Bounds bounds
		{
			get
			{
				Collider collider = GetComponent<Collider>();
				return collider != null ? collider.bounds : new Bounds(transform.position, new Vector3(0, 0, 0));
			}
		}

		/// <summary>
		/// After each frame: an enabled renderer of an active object is seen when the centre of its bounds
		/// is on the screen of an enabled camera, between its near plane and its far plane (or its layer's
		/// cull distance, where one is set).
		/// </summary>
		internal static void UpdateVisibility()
		{
			Camera[] cameras = Camera.allCameras;
			foreach (GameObject go in AllGameObjects.ToArray())
			{
				foreach (Renderer renderer in go.components.OfType<Renderer>().ToArray())
				{
					bool seen = go.activeInHierarchy && renderer.enabled && cameras.Any(c => c.Sees(renderer.bounds.center, go.layer));
					if (seen != renderer.Seen)
					{
						renderer.Seen = seen;
						go.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
}
