// SKELETON (generated; to be replaced): stand-in for NGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
	protected virtual void ProcessText() { }
	public UIFont font { get; set; }
	public int lineWidth { get; set; }
	public string text { get; set; }
}
