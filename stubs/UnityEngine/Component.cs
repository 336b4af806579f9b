// Stand-in for Unity's Component: the link to its GameObject, component look-ups, messages and the Unity 3/4 shortcuts.
namespace UnityEngine
{
	/// <summary>
	/// A part attached to a GameObject.
	/// </summary>
	public class Component : Object
	{
		/// <summary>The GameObject this component belongs to.</summary>
		internal GameObject go;

		/// <summary>Awake has run (the object was active once since the component was added).</summary>
		internal bool awoken;

		/// <summary>Waiting for the end of an EngineHost.Build or Instantiate to wake.</summary>
		internal bool pendingWake;

		public GameObject gameObject
		{
			get { CheckAlive(); return go; }
		}

		public Transform transform
		{
			get { CheckAlive(); return go.transform; }
		}

		/// <summary>The name of the GameObject.</summary>
		public override string name
		{
			get { return go != null ? go.name : base.name; }
			set
			{
				if (go != null)
					go.name = value;
				else
					base.name = value;
			}
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		/// <summary>Called once, when the component first finds its object active (where scripts get Awake).</summary>
		internal virtual void OnEngineAwake()
		{
		}

		/// <summary>Called on a copy made by Instantiate after its fields were copied from the original.</summary>
		internal virtual void OnCloned(Component original)
		{
		}

		/// <summary>The object became active in the hierarchy (or the component was added to an active object).</summary>
		internal virtual void Wake()
		{
			if (awoken || pendingWake || destroyed)
				return;
			awoken = true;
			OnEngineAwake();
		}

		/// <summary>Awake has run and the component is still alive.</summary>
		internal bool IsAwake
		{
			get { return awoken && !destroyed; }
		}

		/// <summary>The object became inactive in the hierarchy, or the component is being destroyed.</summary>
		internal virtual void Sleep()
		{
		}

		/// <summary>Sends OnDestroy (scripts that were awake).</summary>
		internal virtual void SendDestroy()
		{
		}

		/// <summary>Marks the component destroyed and detaches it from the engine's lists.</summary>
		internal virtual void Remove()
		{
			destroyed = true;
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			if (this is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Sleep();
			SendDestroy();
			Remove();
			go.components.Remove(this);
		}
	}
}
