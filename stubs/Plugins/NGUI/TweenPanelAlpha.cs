// Stand-in for the locally added NGUI TweenPanelAlpha: tweens the alpha of a whole panel (page fades).

/// <summary>
/// Tweens the alpha of the panel on its object (its UIPanelAlpha if it has one, else its UIPanel) from
/// from (start) to to (end). A play towards a visible alpha activates the object's children as soon as
/// the alpha is above zero; a tween that ends at zero deactivates them.
/// </summary>
public class TweenPanelAlpha : UITweener
{
	public float from;
	public float to = 1f;

	private bool mChildrenShown;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float value = from + (to - from) * factor;

		UIPanelAlpha panelAlpha = GetComponent<UIPanelAlpha>();
		UIPanel panel = GetComponent<UIPanel>();
		if (panelAlpha != null)
		{
			panelAlpha.alpha = value;
		}
		else if (panel != null)
		{
			panel.alpha = value;
		}

		float target = direction == AnimationOrTween.Direction.Forward ? to : from;
		if (target <= 0f || value <= 0f)
		{
			mChildrenShown = false;
		}
		else if (!mChildrenShown)
		{
			mChildrenShown = true;
			NGUITools.SetActiveChildren(gameObject, true);
		}
		if (isFinished && value <= 0f)
		{
			NGUITools.SetActiveChildren(gameObject, false);
		}
	}
}
