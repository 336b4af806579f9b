// Stand-in for Unity's Space: the frame a Transform move or turn is given in.
namespace UnityEngine
{
	/// <summary>
	/// Local (Self) or world axes.
	/// </summary>
	public enum Space
	{
		World,
		Self
	}
}
