// SKELETON (generated; to be replaced): stand-in for NGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public bool widgetsAreStatic;
	public void Refresh() { throw new NotImplementedException(); }
	public Vector4 clipRange { get; set; }
}
