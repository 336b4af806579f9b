/*
 * Grows the object's height from nearly flat to its authored y scale each time it becomes visible.
 * Start stores the y scale as the target and flattens it; Update eases toward that target and runs
 * only while the object is visible.
 */
using UnityEngine;

public class VolumeScale : FoxBase
{
	private Transform CachedTransform { get; set; }
	private float CurrentScale { get; set; }
	private float TargetScale { get; set; }

	// Use this for initialization
	void Start ()
	{
		CachedTransform = base.transform;
		var scale = CachedTransform.localScale;
		TargetScale = scale.y;
		scale.y = 0.01f;
		CachedTransform.localScale = scale;

		base.enabled = false;
	}

	// Update is called once per frame
	void Update ()
	{
		// At 60 fps, each frame closes 5% of the remaining gap.
		CurrentScale = Mathf.Lerp(CurrentScale, TargetScale, Time.deltaTime * 3f);
		var scale = CachedTransform.localScale;
		scale.y = CurrentScale;
		CachedTransform.localScale = scale;
	}

	void OnBecameVisible()
	{
		var scale = CachedTransform.localScale;
		scale.y = 0.01f;
		CachedTransform.localScale = scale;
		CurrentScale = 0.01f;
		base.enabled = true;
	}

	void OnBecameInvisible()
	{
		base.enabled = false;
	}
}
