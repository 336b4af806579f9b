// Stand-in for NGUI's UITweener (as changed locally: ResetAndStop): the base of tweens that run over time.
using UnityEngine;

/// <summary>
/// Moves a factor from 0 to 1 (forward) or back to 0 (reverse) over duration seconds, after delay
/// seconds, in real time when ignoreTimeScale is set (the default) and in game time otherwise, and
/// hands each value to OnUpdate. The tween runs while it is enabled; it is reported finished on a
/// later frame than the Play call: onFinished is called, then callWhenFinished is sent to
/// eventReceiver, and the tween disables itself (unless a handler played it again).
/// </summary>
public class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);

	public OnFinished onFinished;
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public bool ignoreTimeScale = true;
	public GameObject eventReceiver;
	public string callWhenFinished;

	private float mFactor;
	private int mDirection = 1;
	private float mDelayLeft;
	private bool mJustStarted = true;
	private float mLastRealtime;

	/// <summary>The way the tween plays or last played.</summary>
	public AnimationOrTween.Direction direction
	{
		get { return mDirection > 0 ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse; }
	}

	/// <summary>Plays the tween from where it is towards its end (forward) or its start.</summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		mDelayLeft = delay;
		mJustStarted = true;
		enabled = true;
	}

	/// <summary>Puts the tween back at its start, to play forward.</summary>
	public void Reset()
	{
		mDirection = 1;
		mFactor = 0f;
		Sample(mFactor, false);
	}

	/// <summary>Puts the tween back at its start and stops it, with no finishing reported.</summary>
	public void ResetAndStop()
	{
		Reset();
		mDelayLeft = 0f;
		mJustStarted = true;
		enabled = false;
	}

	private void OnEnable()
	{
		mLastRealtime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = ignoreTimeScale ? now - mLastRealtime : Time.deltaTime;
		mLastRealtime = now;

		// The frame that starts the tween only shows its current value, so finishing is always
		// reported on a later frame than the Play call.
		if (mJustStarted)
		{
			mJustStarted = false;
			Sample(mFactor, false);
			return;
		}

		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f)
			{
				return;
			}
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor = duration > 0f ? mFactor + mDirection * delta / duration : (mDirection > 0 ? 1f : 0f);

		if ((mDirection > 0 && mFactor >= 1f) || (mDirection < 0 && mFactor <= 0f))
		{
			mFactor = mDirection > 0 ? 1f : 0f;
			Sample(mFactor, true);
			enabled = false;
			if (onFinished != null)
			{
				onFinished(this);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>Shows the tween at the given factor.</summary>
	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	/// <summary>Applies the value at factor (0 to 1) to what the tween drives.</summary>
	protected virtual void OnUpdate(float factor, bool isFinished)
	{
	}
}
