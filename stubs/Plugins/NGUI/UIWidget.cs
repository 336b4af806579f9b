// SKELETON (generated; to be replaced): stand-in for NGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public void MakePixelPerfect() { throw new NotImplementedException(); }
	public Color color { get; set; }
	public float alpha { get; set; }
}
