// SKELETON (generated; to be replaced): stand-in for NGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonPlayAnimation : MonoBehaviour
{
	public AnimationOrTween.Direction playDirection;
	public ActiveAnimation.OnFinished onFinished;
	public void Sample(int direction) { throw new NotImplementedException(); }
}
