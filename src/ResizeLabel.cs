/*
 * Holds a private label property; its Start and Update do nothing.
 */
using UnityEngine;

public class ResizeLabel : MonoBehaviour
{
	private UILabel Label
	{
		get;
		set;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
