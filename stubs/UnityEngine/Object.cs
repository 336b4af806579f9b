// Stand-in for Unity's Object: names, null-on-destroy comparison, Destroy, Instantiate (deep copy), FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything the engine owns. A destroyed object compares equal to null and converts to false.
	/// </summary>
	public class Object
	{
		/// <summary>Every GameObject not yet destroyed, in creation order.</summary>
		internal static readonly List<GameObject> AllGameObjects = new List<GameObject>();

		/// <summary>Objects that Destroy will remove at the end of a frame, with the time they are due.</summary>
		internal static readonly List<KeyValuePair<Object, float>> PendingDestroys = new List<KeyValuePair<Object, float>>();

		string objectName;

		/// <summary>Set once the object has been destroyed.</summary>
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, null))
				return ReferenceEquals(b, null) || b.destroyed;
			if (ReferenceEquals(b, null))
				return a.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return destroyed;
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		/// <summary>Throws as Unity does when a destroyed object is used.</summary>
		internal void CheckAlive()
		{
			if (destroyed)
				throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
		}

		/// <summary>Removes the object at the end of the current frame.</summary>
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		/// <summary>Removes the object at the end of the first frame at least t seconds (scaled) from now.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (!obj)
				return;
			PendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!obj)
				return;
			obj.DestroyNow();
		}

		/// <summary>Destroys the object now, sending OnDisable and OnDestroy.</summary>
		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		/// <summary>Keeps the object (its root GameObject) alive through Application.LoadLevel.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null)
				go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		/// <summary>All components (or GameObjects) of the type on active GameObjects; the array has the element type asked for.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in AllGameObjects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (var c in go.components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			var result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
			found.CopyTo(result);
			return result;
		}

		public static Object FindObjectOfType(Type type)
		{
			var all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object Instantiate(Object original)
		{
			var go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null)
				return Instantiate(original, Vector3.zero, Quaternion.identity);
			return Instantiate(original, go.transform.position, go.transform.rotation);
		}

		/// <summary>
		/// Copies a GameObject tree (or the tree of a component, returning the copied component) with its components and
		/// their fields; references to objects inside the tree point at the copies. Other objects are copied field by field.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			var sourceGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (sourceGo == null)
			{
				var copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<Object, Object>();
			GameObject root;
			EngineHost.BeginDefer();
			try
			{
				root = CloneTree(sourceGo, null, map);
				root.name = sourceGo.name + "(Clone)";
				root.transform.position = position;
				root.transform.rotation = rotation;
				foreach (var pair in map.ToArray())
				{
					var src = pair.Key as Component;
					if (src != null && !(src is Transform))
						CopyFields(src, (Component)pair.Value, map);
				}
			}
			finally
			{
				EngineHost.EndDefer();
			}
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name);
			copy.activeSelfFlag = source.activeSelfFlag;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
			{
				copy.transform.parent = parent;
				copy.transform.localPosition = source.transform.localPosition;
				copy.transform.localRotation = source.transform.localRotation;
			}
			copy.transform.localScale = source.transform.localScale;
			foreach (var c in source.components.ToArray())
				if (!(c is Transform))
					map[c] = copy.AddComponent(c.GetType());
			var children = new List<Transform>();
			for (int i = 0; i < source.transform.childCount; i++)
				children.Add(source.transform.GetChild(i));
			foreach (var child in children)
				CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>Shallow-copies the instance fields declared below the engine's base classes; arrays and lists are copied.</summary>
		static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
		{
			var b = source as Behaviour;
			if (b != null)
				((Behaviour)target).enabledFlag = b.enabledFlag;
			for (var t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					f.SetValue(target, Remap(f.GetValue(source), map));
				}
			}
			target.OnCloned(source);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			var o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			var array = value as Array;
			if (array != null)
			{
				var copy = (Array)array.Clone();
				if (!array.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in (IList)value)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
