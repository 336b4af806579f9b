// Stand-in for the Android plug-ins' native side: their callbacks arrive on a later frame, through one hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hidden object the plug-in stand-ins answer through, on a frame after the call, as the native side's
/// messages would. Made on first use, it lives across levels; the plug-ins keep their session state on its
/// components, so an engine reset ends them.
/// </summary>
internal class PluginCallbacks : MonoBehaviour
{
	static GameObject nativeSide;

	readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();

	/// <summary>The plug-in component of the given type on the hidden object, made if missing.</summary>
	internal static T Get<T>() where T : Component
	{
		if (!nativeSide)
		{
			nativeSide = new GameObject("AndroidPlugins");
			DontDestroyOnLoad(nativeSide);
		}
		T component = nativeSide.GetComponent<T>();
		return component != null ? component : nativeSide.AddComponent<T>();
	}

	/// <summary>Runs the callback on a later frame.</summary>
	internal static void Later(Action callback)
	{
		Get<PluginCallbacks>().pending.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup, callback));
	}

	void Update()
	{
		// Only callbacks queued before this frame run; one that throws leaves the rest for the next frame.
		float now = Time.realtimeSinceStartup;
		while (pending.Count > 0 && pending[0].Key < now)
		{
			Action callback = pending[0].Value;
			pending.RemoveAt(0);
			callback();
		}
	}
}
