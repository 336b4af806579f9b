// Stand-in for Unity's Camera: renders nothing; keeps its settings and projects points over the Screen size.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// A perspective camera. Nothing is drawn; it keeps its settings and maps between world and screen
	/// points with a plain perspective projection over Screen.width x Screen.height.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		public float nearClipPlane { get; set; } = 0.3f;

		public float farClipPlane { get; set; } = 1000f;

		public float depth { get; set; }

		/// <summary>Per-layer cull distances (0 = the far plane).</summary>
		public float[] layerCullDistances { get; set; } = new float[32];

		/// <summary>The Unity 3 name of fieldOfView.</summary>
		public float fov
		{
			get { return fieldOfView; }
			set { fieldOfView = value; }
		}

		/// <summary>Width over height of the screen.</summary>
		public float aspect
		{
			get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
		}

		/// <summary>The enabled cameras of active objects, by depth.</summary>
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera camera = (Camera)o;
					if (camera.enabled)
					{
						cameras.Add(camera);
					}
				}
				// OrderBy is stable, so equal depths keep the scene's order.
				return cameras.OrderBy(c => c.depth).ToArray();
			}
		}

		/// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera camera in allCameras)
				{
					if (camera.gameObject.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}

		/// <summary>The Unity 3 name of main.</summary>
		public static Camera mainCamera
		{
			get { return main; }
		}

		/// <summary>Screen pixels (origin bottom-left) of a world point; z is its depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformDirection(position - transform.position);
			float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			float x = local.x / (local.z * tan * aspect);
			float y = local.y / (local.z * tan);
			return new Vector3((x + 1f) / 2f * Screen.width, (y + 1f) / 2f * Screen.height, local.z);
		}

		/// <summary>Whether a point of that layer is on the screen, between the near plane and the far plane or the layer's cull distance.</summary>
		internal bool Sees(Vector3 position, int layer)
		{
			Vector3 point = WorldToScreenPoint(position);
			float far = layerCullDistances[layer] > 0 ? layerCullDistances[layer] : farClipPlane;
			return point.z >= nearClipPlane && point.z <= far && point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height;
		}

		/// <summary>The world point at screen pixels (x, y) and depth z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			float x = (position.x / Screen.width * 2f - 1f) * position.z * tan * aspect;
			float y = (position.y / Screen.height * 2f - 1f) * position.z * tan;
			return transform.position + transform.TransformDirection(new Vector3(x, y, position.z));
		}
	}
}
