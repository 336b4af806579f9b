// SKELETON (generated; to be replaced): stand-in for NGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab) { throw new NotImplementedException(); }
	public static void Broadcast(string funcName) { throw new NotImplementedException(); }
	public static void SetActive(GameObject go, bool state) { throw new NotImplementedException(); }
	public static void SetActiveChildren(GameObject go, bool state) { throw new NotImplementedException(); }
}
