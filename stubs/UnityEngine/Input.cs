// Stand-in for Unity's Input: keys, touches and GPS as the host feeds them through EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Input of the current frame. EngineHost.PressKey, TouchScreen/Tap/Swipe and
	/// SetLocation set it; EngineHost's end of frame moves it on.
	/// </summary>
	public static class Input
	{
		internal static HashSet<KeyCode> Held = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> Down = new HashSet<KeyCode>();

		/// <summary>Queued touch frames; the first is the current frame's.</summary>
		internal static Queue<Touch[]> TouchFrames = new Queue<Touch[]>();
		static LocationService _location = new LocationService();

		public static bool GetKey(KeyCode key)
		{
			return Held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Down.Contains(key);
		}

		static Touch[] CurrentTouches
		{
			get { return TouchFrames.Count > 0 ? TouchFrames.Peek() : new Touch[0]; }
		}

		public static Touch[] touches
		{
			get { return (Touch[])CurrentTouches.Clone(); }
		}

		public static int touchCount
		{
			get { return CurrentTouches.Length; }
		}

		public static LocationService location
		{
			get { return _location; }
		}

		internal static void Reset()
		{
			Held.Clear();
			Down.Clear();
			TouchFrames.Clear();
			_location = new LocationService();
		}
	}
}
