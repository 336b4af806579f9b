// Stand-in for NGUI's UIRoot: scales the UI so that it is activeHeight virtual pixels high whatever the screen.
using UnityEngine;

/// <summary>
/// The top of a UI tree. The UI is laid out in virtual pixels: activeHeight is the screen height when
/// automatic is set and manualHeight otherwise. Every update the root scales itself so that
/// activeHeight virtual pixels fill the screen height (2 world units for the UI camera).
/// </summary>
public class UIRoot : MonoBehaviour
{
	public bool automatic;
	public int manualHeight = 720;

	/// <summary>The height of the screen in virtual pixels.</summary>
	public int activeHeight
	{
		get { return automatic ? Screen.height : manualHeight; }
	}

	/// <summary>Virtual pixels per screen pixel.</summary>
	public float pixelSizeAdjustment
	{
		get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; }
	}

	private void Update()
	{
		if (activeHeight > 0)
		{
			float size = 2f / activeHeight;
			transform.localScale = new Vector3(size, size, size);
		}
	}
}
