// Stand-in for NGUI 2.x's UISlider: a 0..1 value that reports its changes.
using UnityEngine;

/// <summary>
/// Holds a value from 0 to 1 (snapped to numberOfSteps when that is above 1). Each change calls
/// onValueChange and sends functionName with the value to eventReceiver.
/// </summary>
public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public OnValueChange onValueChange;
	public int numberOfSteps;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	private float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float newValue = Mathf.Clamp01(value);
			if (numberOfSteps > 1)
			{
				newValue = Mathf.Round(newValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			}
			if (newValue == mValue)
			{
				return;
			}
			mValue = newValue;

			if (onValueChange != null)
			{
				onValueChange(mValue);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
