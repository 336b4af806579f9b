// SKELETON (generated; to be replaced): stand-in for NGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFilledSprite : UISprite
{
	public float fillAmount { get; set; }
}
