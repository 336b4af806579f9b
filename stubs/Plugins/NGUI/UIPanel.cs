// Stand-in for NGUI's UIPanel: draws the widgets under it (alpha, clipping rectangle, enabled).
using UnityEngine;

/// <summary>
/// Draws the widgets under it that have no nearer panel. A disabled panel draws nothing; its alpha
/// multiplies its widgets' alpha.
/// </summary>
public class UIPanel : MonoBehaviour
{
	public bool widgetsAreStatic;

	/// <summary>Multiplies the alpha of every widget under this panel.</summary>
	public float alpha = 1f;

	/// <summary>The clipping rectangle: x, y its centre, z, w its width and height (0: no clipping).</summary>
	public Vector4 clipRange { get; set; }

	/// <summary>Collects again the widgets this panel draws: nothing is drawn, so nothing to do.</summary>
	public void Refresh()
	{
	}
}
