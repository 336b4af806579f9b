/*
 * On OnClick, plays startClip on the Target animation, either cross-faded forward or run backward
 * from its end, then queues queuedClip to loop after it; Target is looked up by tag when not
 * assigned.
 */
using UnityEngine;

public class PlayAnimations : FoxBase {

	public string TargetTag = "IntroCam";
	public Animation Target;
	public string startClip;
	public bool playReverse;
	public string queuedClip;
	public float fadeTime;

    private void Start()
    {
        if (Target == null)
        {
            Target = GameObject.FindWithTag(TargetTag).animation;
        }
    }

    void OnClick()
    {
        if (!playReverse)
        {
            Target[startClip].speed = 1;
            Target.CrossFade(startClip, fadeTime);
            PlayQueued();
        }
        else
        {
            var queued = Target.animation.PlayQueued(startClip,QueueMode.PlayNow);
            queued.speed = -1;
            // With speed -1, starting 0.01 s before the clip's end makes it play back toward time
            // zero.
            queued.time = queued.length - 0.01f;
            PlayQueued();
        }
    }

    private void PlayQueued()
    {
        if (!string.IsNullOrEmpty(queuedClip))
        {
            Target[queuedClip].wrapMode = WrapMode.Loop;
            Target.CrossFadeQueued(queuedClip, fadeTime);
        }
    }
}
