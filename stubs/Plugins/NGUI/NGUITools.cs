// Stand-in for NGUI's NGUITools: helpers to add children, switch objects on and off and message every object.
using UnityEngine;

/// <summary>
/// Static helpers the UI scripts use.
/// </summary>
public static class NGUITools
{
	/// <summary>Instantiates prefab under parent, at its origin, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Sends funcName to every live object (no receiver needed).</summary>
	public static void Broadcast(string funcName)
	{
		foreach (Object obj in Object.FindObjectsOfType(typeof(GameObject)))
		{
			GameObject go = (GameObject)obj;
			if (go != null)
			{
				go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>Activates or deactivates go and everything under it.</summary>
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActiveRecursively(state);
	}

	/// <summary>Activates or deactivates everything under go; go itself keeps its state.</summary>
	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			SetActive(t.GetChild(i).gameObject, state);
		}
	}

	/// <summary>True when go and every object above it are active.</summary>
	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}
}
