// SKELETON (generated; to be replaced): stand-in for NGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool arg0);
	public OnStateChange onStateChange;
	public bool isChecked { get; set; }
}
