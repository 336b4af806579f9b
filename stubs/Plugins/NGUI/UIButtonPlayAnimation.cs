// Stand-in for NGUI's UIButtonPlayAnimation (as changed locally: Sample): a button that plays an animation.
using UnityEngine;

/// <summary>
/// On click plays clipName (or the default clip) of target in playDirection and, when the clip has run,
/// calls onFinished. Sample jumps the clip to its end (direction 1) or its start without playing it.
/// </summary>
public class UIButtonPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;
	public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
	public ActiveAnimation.OnFinished onFinished;

	private void OnClick()
	{
		if (!enabled || target == null)
		{
			return;
		}
		ActiveAnimation anim = ActiveAnimation.Play(target, clipName, playDirection);
		if (anim != null)
		{
			anim.onFinished = AnimationFinished;
		}
	}

	private void AnimationFinished(ActiveAnimation anim)
	{
		if (onFinished != null)
		{
			onFinished(anim);
		}
	}

	/// <summary>Shows the clip at its end (direction 1) or its start (any other value).</summary>
	public void Sample(int direction)
	{
		if (target == null)
		{
			return;
		}
		string name = !string.IsNullOrEmpty(clipName) ? clipName : (target.clip != null ? target.clip.name : null);
		AnimationState state = name != null ? target[name] : null;
		if (state == null)
		{
			return;
		}
		state.time = direction == 1 ? state.length : 0f;
		state.enabled = true;
		target.Sample();
		state.enabled = false;
	}
}
