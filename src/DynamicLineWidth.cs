/*
 * On each enable, sets the label's wrap width to 90% of Target's x scale, rounded; a scale of 200
 * gives 180.
 */
using UnityEngine;

public class DynamicLineWidth : MonoBehaviour
{
	public GameObject Target;

	public UILabel Label;

	private void OnEnable()
	{
		Label.lineWidth = Mathf.RoundToInt(Target.transform.localScale.x * 0.9f);
	}
	
	private void Update()
	{
	}
}
