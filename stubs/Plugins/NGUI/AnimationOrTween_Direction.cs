// Stand-in for NGUI's AnimationOrTween.Direction: which way an animation or tween plays.
namespace AnimationOrTween
{
	/// <summary>
	/// The way an animation or tween plays: Forward towards its end, Reverse back to its start.
	/// </summary>
	public enum Direction
	{
		Reverse = -1,
		Forward = 1
	}
}
