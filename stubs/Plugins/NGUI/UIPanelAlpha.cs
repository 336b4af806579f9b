// Stand-in for NGUI 2.x's UIPanelAlpha: fades every widget under it.
using UnityEngine;

/// <summary>
/// Fades every widget on this object and under it: their drawn alpha is multiplied by alpha
/// (see UIWidget.finalAlpha).
/// </summary>
public class UIPanelAlpha : MonoBehaviour
{
	public float alpha = 1f;
}
