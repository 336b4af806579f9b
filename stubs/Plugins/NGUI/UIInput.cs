// Stand-in for NGUI's UIInput (as changed locally: HasValue): a text entry field.
using UnityEngine;

/// <summary>
/// A text field: holds what was typed and shows it on its label.
/// </summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;

	private string mText = string.Empty;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? string.Empty;
			if (label != null)
			{
				label.text = mText;
			}
		}
	}

	/// <summary>True when something has been typed.</summary>
	public bool HasValue
	{
		get { return !string.IsNullOrEmpty(mText); }
	}
}
