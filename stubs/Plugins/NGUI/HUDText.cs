// SKELETON (generated; to be replaced): stand-in for NGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public void Add(object obj, Color c, float stayDuration) { throw new NotImplementedException(); }
}
