// Stand-in for Unity's AnimationClip: a blank clip with a name and a length (no curves).
namespace UnityEngine
{
	/// <summary>An animation clip; only its name and length exist here.</summary>
	public class AnimationClip : Object
	{
		/// <summary>Length in seconds.</summary>
		public float length { get; set; }
	}
}
