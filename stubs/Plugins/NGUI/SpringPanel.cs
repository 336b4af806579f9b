// Stand-in for NGUI's SpringPanel: springs a draggable panel to a position.
using System;
using UnityEngine;

/// <summary>
/// Moves its object (a clipped panel) towards target in real time, faster for a higher strength,
/// shifting the clipping the other way, and switches itself off on arrival.
/// </summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	private float mLastRealtime;

	/// <summary>Starts the SpringPanel on go (added when missing) towards pos.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	private void OnEnable()
	{
		mLastRealtime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = now - mLastRealtime;
		mLastRealtime = now;

		Vector3 current = transform.localPosition;
		Vector3 next = Vector3.Lerp(current, target, 1f - (float)Math.Exp(-strength * delta));
		if ((next - target).magnitude < 0.01f)
		{
			next = target;
			enabled = false;
		}
		UIDraggablePanel.MoveRelative(transform, next - current);
	}
}
