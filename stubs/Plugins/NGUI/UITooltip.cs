// SKELETON (generated; to be replaced): stand-in for NGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITooltip : MonoBehaviour
{
	public static void ShowText(string tooltipText) { throw new NotImplementedException(); }
}
