// Stand-in for NGUI 2.x's UIDraggablePanel: a clipped panel whose content is dragged (scroll view).
using UnityEngine;

/// <summary>
/// Scrolls the clipped UIPanel on its object: Drag moves the panel along the axes of scale and shifts
/// its clipping the other way, so the visible area stays put; Press(false) ends a drag and calls
/// onDragFinished; ResetPosition scrolls back to where the panel started.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	public OnDragFinished onDragFinished;

	/// <summary>The axes the content moves along (x: horizontal, y: vertical).</summary>
	public Vector3 scale = new Vector3(1f, 0f, 0f);

	private bool mStarted;
	private Vector3 mStartPosition;
	private bool mDragging;

	private void Awake()
	{
		Remember();
	}

	private void Remember()
	{
		if (!mStarted)
		{
			mStarted = true;
			mStartPosition = transform.localPosition;
		}
	}

	/// <summary>Moves the content by delta (in the panel's local units) along the allowed axes.</summary>
	public void Drag(Vector2 delta)
	{
		Remember();
		mDragging = true;
		MoveRelative(new Vector3(delta.x * scale.x, delta.y * scale.y, 0f));
	}

	/// <summary>A touch on the content starts (true) or ends (false); the end of a drag is reported.</summary>
	public void Press(bool pressed)
	{
		if (!pressed && mDragging)
		{
			mDragging = false;
			if (onDragFinished != null)
			{
				onDragFinished();
			}
		}
	}

	/// <summary>Scrolls back to the starting position.</summary>
	public void ResetPosition()
	{
		Remember();
		MoveRelative(mStartPosition - transform.localPosition);
	}

	/// <summary>Moves the panel by offset and its clipping by -offset.</summary>
	public static void MoveRelative(Transform t, Vector3 offset)
	{
		t.localPosition = t.localPosition + offset;
		UIPanel panel = t.GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 clip = panel.clipRange;
			clip.x -= offset.x;
			clip.y -= offset.y;
			panel.clipRange = clip;
		}
	}

	private void MoveRelative(Vector3 offset)
	{
		MoveRelative(transform, offset);
	}
}
