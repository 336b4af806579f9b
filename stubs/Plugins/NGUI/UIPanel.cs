// Stand-in for NGUI's UIPanel: draws the widgets under it (alpha, clipping rectangle, enabled).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the widgets under it that have no nearer panel. A disabled panel draws nothing; its alpha
/// multiplies its widgets' alpha. The widget list is collected on each read unless widgetsAreStatic is set,
/// then only on Refresh.
/// </summary>
public class UIPanel : MonoBehaviour
{
	public bool widgetsAreStatic;

	/// <summary>Multiplies the alpha of every widget under this panel.</summary>
	public float alpha = 1f;

	/// <summary>The clipping rectangle: x, y its centre, z, w its width and height (0: no clipping).</summary>
	public Vector4 clipRange { get; set; }

	private List<UIWidget> mWidgets;

	/// <summary>The widgets this panel draws.</summary>
	public List<UIWidget> widgets
	{
		get
		{
			if (mWidgets == null || !widgetsAreStatic)
			{
				Refresh();
			}
			return mWidgets;
		}
	}

	/// <summary>Collects again the widgets this panel draws.</summary>
	public void Refresh()
	{
		mWidgets = new List<UIWidget>();
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
		{
			if (w.panel == this)
			{
				mWidgets.Add(w);
			}
		}
	}
}
