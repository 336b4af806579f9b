using UnityEngine;

/// <summary>
/// Simple script that will activate the target game object when the button is pressed.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool hideOnStart = false;
	/// <summary>
	/// The value target is set to on click: true shows it, false hides it.
	/// </summary>
	public bool state = true;

	void OnClick () { if (target != null) NGUITools.SetActive(target, state); }
	
	void OnEnable()
	{
		// Runs on every enable, not only the first, so target is hidden again each time this
		// object is re-enabled.
		if(hideOnStart)
			NGUITools.SetActive(target, false);
	}
}
