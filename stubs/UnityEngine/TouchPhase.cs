// Stand-in for Unity's TouchPhase: the stage of a finger's touch in a frame.
namespace UnityEngine
{
	/// <summary>What a finger did this frame.</summary>
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3
	}
}
