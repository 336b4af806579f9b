// Stand-in for Unity's Touch: one finger on the screen in the current frame (fed by the host).
namespace UnityEngine
{
	/// <summary>A finger's state this frame, in screen pixels (origin bottom-left).</summary>
	public struct Touch
	{
		public int fingerId { get; set; }

		public Vector2 position { get; set; }

		public TouchPhase phase { get; set; }
	}
}
