// Stand-in for Unity's KeyCode: the keys the scripts read (Unity's numbers).
namespace UnityEngine
{
	/// <summary>Keyboard keys.</summary>
	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Escape = 27,
		Space = 32,
		B = 98,
		C = 99,
		D = 100,
		M = 109,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		LeftControl = 306
	}
}
