// SKELETON (generated; to be replaced): stand-in for NGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);
	public OnFinished onFinished;
	public float delay;
	public float duration;
	public int tweenGroup;
	public void Play(bool forward) { throw new NotImplementedException(); }
	public void ResetAndStop() { throw new NotImplementedException(); }
}
