// SKELETON (generated; to be replaced): stand-in for a plug-in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisplayMetricsAndroid
{
	public static float XDPI;
	public static float YDPI;
}
