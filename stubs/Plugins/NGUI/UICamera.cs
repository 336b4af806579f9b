// Stand-in for NGUI's UICamera: the UI event camera; delivers events (clicks and the like) to objects.
using UnityEngine;

/// <summary>
/// Sits on the camera that draws the UI. NGUI's input events (OnClick, OnPress, OnDrag, ...) reach
/// objects through Notify; with no real input here, the host clicks by calling
/// Notify(go, "OnClick", null).
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>The camera of the UICamera that handles events.</summary>
	public static Camera currentCamera;

	private void Awake()
	{
		if (currentCamera == null)
		{
			currentCamera = camera;
		}
	}

	/// <summary>Sends funcName (with obj, or with no argument when obj is null) to go when it is active.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go))
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}
}
