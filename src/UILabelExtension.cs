/*
 * A UILabel whose ProcessText override is empty, so the base processing is skipped.
 */
using System;
using UnityEngine;

public class UILabelExtension : UILabel
{
	public MonoBehaviour Object;
	
	public string FrontTag = "{";

	public string EndTag = "}";

	protected override void ProcessText()
	{
	}
}
