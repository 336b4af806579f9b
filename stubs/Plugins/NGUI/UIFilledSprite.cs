// Stand-in for NGUI 2.x's UIFilledSprite: a sprite drawn only up to a fill amount (bars, countdown circles).
using UnityEngine;

/// <summary>
/// A sprite drawn filled from 0 (nothing) to 1 (whole).
/// </summary>
public class UIFilledSprite : UISprite
{
	private float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
