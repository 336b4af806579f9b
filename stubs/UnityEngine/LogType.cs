// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LogType
	{
		Assert,
		Error,
		Exception,
		Log,
		Warning
	}
}
