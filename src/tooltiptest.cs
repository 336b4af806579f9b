/*
 * Answers NGUI tooltip events by logging, then showing fixed text, or clearing it when show is
 * false.
 */
using UnityEngine;

public class tooltiptest : MonoBehaviour
{
	
	private void OnTooltip(bool show)
	{
		Debug.Log("hej");
		UITooltip.ShowText((!show) ? null : "TESTING TOOLTIP!");
	}
}
