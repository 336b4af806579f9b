// Stand-in for Unity's GameObject: components, activation (self and hierarchy), tags, Find and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// A named object in the scene: holds a Transform and other components, and can be active or not.
	/// </summary>
	public class GameObject : Object
	{
		/// <summary>The components in the order they were added; the Transform first.</summary>
		internal readonly List<Component> components = new List<Component>();

		/// <summary>activeSelf.</summary>
		internal bool activeSelfFlag = true;

		/// <summary>Whether the components were last told (woken or put to sleep) that the object is active in the hierarchy.</summary>
		internal bool wasActive = true;

		internal bool dontDestroyOnLoad;

		/// <summary>DestroyNow has begun: activation changes no longer wake or put to sleep.</summary>
		internal bool destroying;

		Transform ownTransform;

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			ownTransform = new Transform();
			Attach(ownTransform);
			AllGameObjects.Add(this);
		}

		public string tag { get; set; }

		public int layer { get; set; }

		public Transform transform
		{
			get { return ownTransform; }
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool activeSelf
		{
			get { return activeSelfFlag; }
		}

		/// <summary>Active itself and all its parents.</summary>
		public bool activeInHierarchy
		{
			get
			{
				for (var t = ownTransform; t != null; t = t.parent)
					if (!t.go.activeSelfFlag)
						return false;
				return !destroyed;
			}
		}

		/// <summary>The Unity 3 property: reads as activeInHierarchy, sets as SetActive.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			CheckAlive();
			if (activeSelfFlag == value)
				return;
			activeSelfFlag = value;
			RefreshActive();
		}

		/// <summary>Sets activeSelf on this object and all its children.</summary>
		public void SetActiveRecursively(bool state)
		{
			CheckAlive();
			foreach (var go in Subtree())
				go.activeSelfFlag = state;
			RefreshActive();
		}

		/// <summary>
		/// Wakes (Awake, OnEnable) or puts to sleep (OnDisable, coroutines stopped) the components of this object and its
		/// children whose activeInHierarchy changed. Transform calls it after a change of parent.
		/// </summary>
		internal void RefreshActive()
		{
			foreach (var go in Subtree())
			{
				bool now = go.activeInHierarchy;
				if (now == go.wasActive || go.destroyed || go.destroying)
					continue;
				go.wasActive = now;
				foreach (var c in go.components.ToArray())
				{
					if (now)
						c.Wake();
					else
						c.Sleep();
				}
			}
		}

		/// <summary>This object and all its descendants, parents before children.</summary>
		internal List<GameObject> Subtree()
		{
			var list = new List<GameObject>();
			CollectSubtree(list);
			return list;
		}

		void CollectSubtree(List<GameObject> list)
		{
			list.Add(this);
			for (int i = 0; i < ownTransform.childCount; i++)
				ownTransform.GetChild(i).gameObject.CollectSubtree(list);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.Trim('/').Split(new[] { '/' }, 2);
				foreach (var root in AllGameObjects.ToArray())
				{
					if (root.transform.parent != null || root.name != parts[0])
						continue;
					var t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
					if (t != null && t.go.activeInHierarchy)
						return t.go;
				}
				return null;
			}
			return AllGameObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag)
		{
			return AllGameObjects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a component; it gets Awake and OnEnable now if the object is active (after the build, inside EngineHost.Build).</summary>
		public Component AddComponent(Type componentType)
		{
			CheckAlive();
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (EngineHost.Deferring)
				EngineHost.DeferWake(c);
			else if (activeInHierarchy)
				c.Wake();
			return c;
		}

		void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			var mb = c as MonoBehaviour;
			if (mb != null)
				MonoBehaviour.All.Add(mb);
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		/// <summary>Components on this object and its children, depth first; inactive objects only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Subtree().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Deliver(new[] { this }, methodName, false, null, options, "SendMessage");
		}

		/// <summary>Calls the method on every script of this object (if active); a parameterless method gets no value.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Deliver(new[] { this }, methodName, true, value, options, "SendMessage");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Deliver(Subtree(), methodName, false, null, options, "BroadcastMessage");
		}

		/// <summary>Calls the method on every script of this object and its active children.</summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Deliver(Subtree(), methodName, true, parameter, options, "BroadcastMessage");
		}

		static void Deliver(IEnumerable<GameObject> targets, string methodName, bool hasValue, object value, SendMessageOptions options, string kind)
		{
			bool received = false;
			foreach (var go in targets.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (var c in go.components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed)
						received |= MonoBehaviour.CallMessage(mb, methodName, hasValue, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError(kind + " " + methodName + " has no receiver!");
		}

		internal override void DestroyNow()
		{
			if (destroyed || destroying)
				return;
			var all = Subtree();
			foreach (var go in all)
				go.destroying = true;
			foreach (var go in all)
				foreach (var c in go.components.ToArray())
					c.Sleep();
			foreach (var go in all)
				foreach (var c in go.components.ToArray())
					c.SendDestroy();
			if (ownTransform.parent != null)
				ownTransform.parent = null;
			foreach (var go in all)
			{
				foreach (var c in go.components)
					c.Remove();
				go.components.Clear();
				go.destroyed = true;
				AllGameObjects.Remove(go);
			}
		}
	}
}
