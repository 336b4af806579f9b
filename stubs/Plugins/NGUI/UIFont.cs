// Stand-in for NGUI's UIFont: a bitmap font that can forward to a replacement font (HD/SD switching).
using UnityEngine;

/// <summary>
/// A label font. A reference font forwards to its replacement, so swapping the replacement
/// switches every label that uses the reference.
/// </summary>
public class UIFont : MonoBehaviour
{
	private UIFont mReplacement;

	public UIFont replacement
	{
		get { return mReplacement; }
		set { mReplacement = value == this ? null : value; }
	}
}
