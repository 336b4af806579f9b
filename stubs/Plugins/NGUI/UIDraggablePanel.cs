// SKELETON (generated; to be replaced): stand-in for NGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();
	public OnDragFinished onDragFinished;
	public void ResetPosition() { throw new NotImplementedException(); }
}
