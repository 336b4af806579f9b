// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		B,
		C,
		D,
		DownArrow,
		Escape,
		LeftArrow,
		LeftControl,
		M,
		RightArrow,
		Space,
		UpArrow
	}
}
