// Stand-in for NGUI 2.x's UICheckbox: a toggle that flips on click and tells its listeners.
using UnityEngine;

/// <summary>
/// A toggle. A click flips it (a checked box of a radio group stays checked). Each change shows or
/// hides checkSprite, calls onStateChange and sends functionName with the state to eventReceiver;
/// checking a box whose radioButtonRoot is set unchecks the other boxes under that root.
/// </summary>
public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public OnStateChange onStateChange;
	public UIWidget checkSprite;
	public Transform radioButtonRoot;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	private bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (value == mChecked)
			{
				return;
			}
			mChecked = value;

			if (value && radioButtonRoot != null)
			{
				foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				{
					if (other != this && other.radioButtonRoot == radioButtonRoot)
					{
						other.isChecked = false;
					}
				}
			}

			if (checkSprite != null)
			{
				checkSprite.alpha = value ? 1f : 0f;
			}
			if (onStateChange != null)
			{
				onStateChange(value);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void OnClick()
	{
		if (enabled && !(mChecked && radioButtonRoot != null))
		{
			isChecked = !mChecked;
		}
	}
}
