// Stand-in for Unity's SendMessageOptions: whether a message without a receiver is an error.
namespace UnityEngine
{
	/// <summary>Whether SendMessage and BroadcastMessage log an error when no script has the method.</summary>
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
