// SKELETON (generated; to be replaced): stand-in for a plug-in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lumos : MonoBehaviour
{
	public static void PauseTimer() { throw new NotImplementedException(); }
	public static void ResumeTimer() { throw new NotImplementedException(); }
	public static Lumos instance;
	public bool recordErrors;
	public bool recordLogs;
	public bool recordWarnings;
	public void SendQueued() { throw new NotImplementedException(); }
}
