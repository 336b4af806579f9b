// Stand-in for NGUI's UIWidget: the base of every drawn UI element (colour, alpha, visibility).
using UnityEngine;

/// <summary>
/// A UI element drawn by the panel above it. Nothing is rendered: the widget keeps its colour and
/// reports whether a player would see it (isVisible) with the alpha it would be drawn at (finalAlpha).
/// </summary>
public class UIWidget : MonoBehaviour
{
	private Color mColor = new Color(1f, 1f, 1f, 1f);

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	/// <summary>The nearest UIPanel on this object or above it, which draws this widget.</summary>
	public UIPanel panel
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel found = t.GetComponent<UIPanel>();
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// The alpha the widget is drawn with: its own, times the alpha of every UIPanel and UIPanelAlpha
	/// on this object and above it.
	/// </summary>
	public float finalAlpha
	{
		get
		{
			float result = mColor.a;
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null)
				{
					result *= p.alpha;
				}
				UIPanelAlpha pa = t.GetComponent<UIPanelAlpha>();
				if (pa != null)
				{
					result *= pa.alpha;
				}
			}
			return result;
		}
	}

	/// <summary>
	/// True when a player would see the widget: its object active in the hierarchy, the widget and the
	/// panel drawing it enabled, and a final alpha above zero.
	/// </summary>
	public bool isVisible
	{
		get
		{
			UIPanel p = panel;
			return enabled && NGUITools.GetActive(gameObject) && (p == null || p.enabled) && finalAlpha > 0.001f;
		}
	}

	/// <summary>Snaps position and size to whole pixels.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;

		Vector3 scale = transform.localScale;
		scale.x = System.Math.Max(1f, Mathf.Round(scale.x));
		scale.y = System.Math.Max(1f, Mathf.Round(scale.y));
		transform.localScale = scale;
	}
}
