// Stand-in for NGUI's UIAnchor (as changed locally: DisableWhenAnimationDone): keeps an object at a place on the screen.
using UnityEngine;

/// <summary>
/// While enabled, places its object each update at the centre of the screen plus relativeOffset (a
/// fraction of the screen size), in the space of the UIRoot above it (the UI camera sees 2 world units
/// of height). DisableWhenAnimationDone marks anchors that a menu switches off
/// once its show animation is done.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
	public bool DisableWhenAnimationDone;

	private void Update()
	{
		if (Screen.height <= 0)
		{
			return;
		}

		// One screen height is 2 world units for the UI camera, centred on the root.
		Vector3 origin = Vector3.zero;
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			if (t.GetComponent<UIRoot>() != null)
			{
				origin = t.position;
				break;
			}
		}
		float unitsPerPixel = 2f / Screen.height;
		Vector3 pos = transform.position;
		pos.x = origin.x + relativeOffset.x * Screen.width * unitsPerPixel;
		pos.y = origin.y + relativeOffset.y * Screen.height * unitsPerPixel;
		transform.position = pos;
	}
}
