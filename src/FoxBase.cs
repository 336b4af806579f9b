using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Base behaviour of the game's scripts: scene-wide lookups of objects and lookups of components
/// in this object's hierarchy.
/// </summary>
public class FoxBase : MonoBehaviour
{
	/// <summary>
	/// The first active object of the type in the scene, or null; the singletons' Current uses it.
	/// </summary>
	public static T GetObject<T>() where T : Object
	{
		return FindObjectOfType(typeof(T)) as T;
	}

	/// <summary>
	/// Every active object of the type in the scene.
	/// </summary>
	public static T[] GetObjects<T>() where T : Object
	{
		return Array.ConvertAll<Object, T>(FindObjectsOfType(typeof(T)), found => (T)found);
	}

	/// <summary>
	/// The components of the type on this object and its active children.
	/// </summary>
	public List<T> GetComponentList<T>()
	{
		return GetComponentList<T>(false);
	}

	/// <summary>
	/// The components of the type on this object and its children, inactive ones included if asked.
	/// </summary>
	public List<T> GetComponentList<T>(bool includeInactive)
	{
		return new List<T>(GetComponentsInChildren<T>(includeInactive));
	}

	/// <summary>
	/// The first component of the type on this object or on one of its parents, or null.
	/// </summary>
	public T GetComponentInTree<T>() where T : Component
	{
		for (Transform current = transform; current != null; current = current.parent)
		{
			T found = current.GetComponent<T>();
			if (found != null)
			{
				return found;
			}
		}

		return null;
	}
}
