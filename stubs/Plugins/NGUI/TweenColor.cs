// Stand-in for NGUI's TweenColor: tweens the colour of the widget on its object.
using UnityEngine;

/// <summary>
/// Tweens the colour of the UIWidget on the same object from from (start) to to (end).
/// </summary>
public class TweenColor : UITweener
{
	public Color from = new Color(1f, 1f, 1f, 1f);
	public Color to = new Color(1f, 1f, 1f, 1f);

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.color = new Color(
				from.r + (to.r - from.r) * factor,
				from.g + (to.g - from.g) * factor,
				from.b + (to.b - from.b) * factor,
				from.a + (to.a - from.a) * factor);
		}
	}
}
