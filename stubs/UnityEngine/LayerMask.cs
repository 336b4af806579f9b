// Stand-in for Unity's LayerMask: a bit mask of layers, with a fixed table of layer names.
namespace UnityEngine
{
	/// <summary>
	/// A set of layers as bits (bit n = layer n).
	/// </summary>
	public struct LayerMask
	{
		/// <summary>
		/// The project's layer names by index: Unity's built-in ones, then the track's layers from 8 on
		/// (the first user layer). Unnamed layers are "".
		/// </summary>
		static readonly string[] layerNames =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Ground", "Lane", "Player", "Area", "Obstacle"
		};

		int mask;

		public int value { get { return mask; } }

		public static implicit operator int(LayerMask mask) { return mask.mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask result;
			result.mask = intVal;
			return result;
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < layerNames.Length ? layerNames[layer] : "";
		}
	}
}
