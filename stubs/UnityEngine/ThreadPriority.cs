// Stand-in for Unity's ThreadPriority: the priority of background level loading.
using System;

namespace UnityEngine
{
	/// <summary>Priority of background loading (Application.backgroundLoadingPriority).</summary>
	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}
}
