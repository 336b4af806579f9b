// SKELETON (generated; to be replaced): stand-in for NGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);
	public OnValueChange onValueChange;
	public float sliderValue { get; set; }
}
