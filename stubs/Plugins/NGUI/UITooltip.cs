// Stand-in for NGUI's UITooltip: shows a tooltip text on its label.
using UnityEngine;

/// <summary>
/// The tooltip: ShowText puts a text on the label of the tooltip in the scene, or hides it for null.
/// </summary>
public class UITooltip : MonoBehaviour
{
	public UILabel text;

	private static UITooltip mInstance;

	private void Awake()
	{
		mInstance = this;
	}

	private void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	public static void ShowText(string tooltipText)
	{
		if (mInstance != null && mInstance.text != null)
		{
			mInstance.text.text = tooltipText;
			mInstance.text.enabled = !string.IsNullOrEmpty(tooltipText);
		}
	}
}
