// Stand-in for NGUI's ActiveAnimation: plays an Animation clip one way and reports when it has run.
using UnityEngine;

/// <summary>
/// Plays a clip of the Animation on its object forward (from its start) or in reverse (from its end),
/// and once the clip's length has passed in game time calls onFinished, on a later frame than Play.
/// </summary>
public class ActiveAnimation : MonoBehaviour
{
	public delegate void OnFinished(ActiveAnimation anim);

	public OnFinished onFinished;

	private bool mPlaying;
	private float mTimeLeft;

	/// <summary>
	/// Plays clipName (or the default clip) of anim in the given direction, through the ActiveAnimation
	/// on anim's object (added when missing); null when there is no such clip.
	/// </summary>
	public static ActiveAnimation Play(Animation anim, string clipName, AnimationOrTween.Direction playDirection)
	{
		string name = !string.IsNullOrEmpty(clipName) ? clipName : (anim.clip != null ? anim.clip.name : null);
		if (name == null || anim[name] == null)
		{
			return null;
		}

		anim.CrossFade(name, 0f);
		AnimationState state = anim[name];
		bool forward = playDirection == AnimationOrTween.Direction.Forward;
		state.speed = forward ? 1f : -1f;
		state.time = forward ? 0f : state.length;

		ActiveAnimation active = anim.GetComponent<ActiveAnimation>();
		if (active == null)
		{
			active = anim.gameObject.AddComponent<ActiveAnimation>();
		}
		active.onFinished = null;
		active.mTimeLeft = state.length;
		active.mPlaying = true;
		active.enabled = true;
		return active;
	}

	private void Update()
	{
		if (!mPlaying)
		{
			return;
		}
		mTimeLeft -= Time.deltaTime;
		if (mTimeLeft > 0f)
		{
			return;
		}
		mPlaying = false;
		if (onFinished != null)
		{
			onFinished(this);
		}
	}
}
