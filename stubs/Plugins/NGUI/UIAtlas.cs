// Stand-in for NGUI's UIAtlas: a sprite atlas that can forward to a replacement atlas (HD/SD switching).
using UnityEngine;

/// <summary>
/// A sprite atlas. A reference atlas forwards to its replacement, so swapping the replacement
/// switches every sprite that uses the reference.
/// </summary>
public class UIAtlas : MonoBehaviour
{
	private UIAtlas mReplacement;

	public UIAtlas replacement
	{
		get { return mReplacement; }
		set { mReplacement = value == this ? null : value; }
	}
}
