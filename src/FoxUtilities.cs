using UnityEngine;

/// <summary>
/// Small helpers shared by the scripts.
/// </summary>
public static class FoxUtilities
{
	/// <summary>
	/// Whether the layer is one of the mask's layers.
	/// </summary>
	public static bool LayermaskContains(LayerMask mask, int layer)
	{
		return (mask.value & (1 << layer)) != 0;
	}
}
