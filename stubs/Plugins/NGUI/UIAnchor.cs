// Stand-in for NGUI's UIAnchor (as changed locally: DisableWhenAnimationDone): keeps an object at a screen side.
using UnityEngine;

/// <summary>
/// While enabled, places its object each update at a side (or the centre) of the screen plus
/// relativeOffset (a fraction of the screen size), in the space of the UIRoot above it (the UI camera
/// sees 2 world units of height). DisableWhenAnimationDone marks anchors that a menu switches off
/// once its show animation is done.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center
	}

	public Side side = Side.Center;
	public Vector2 relativeOffset;
	public bool DisableWhenAnimationDone;

	private void Update()
	{
		if (Screen.height <= 0)
		{
			return;
		}

		float x = relativeOffset.x;
		float y = relativeOffset.y;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft)
		{
			x -= 0.5f;
		}
		else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight)
		{
			x += 0.5f;
		}
		if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight)
		{
			y += 0.5f;
		}
		else if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight)
		{
			y -= 0.5f;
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
		pos.x = origin.x + x * Screen.width * unitsPerPixel;
		pos.y = origin.y + y * Screen.height * unitsPerPixel;
		transform.position = pos;
	}
}
