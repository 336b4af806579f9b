// SKELETON (contract; core owner fills it in): the host-facing API of the Unity engine stand-in (not Unity's own).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// What the host program does with the engine: registers the scenes, steps frames and resets.
	/// </summary>
	public static partial class EngineHost
	{
		/// <summary>Simulated seconds per frame (the unscaled frame step).</summary>
		public static float FrameStep = 1f / 30f;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		/// <summary>Registers a scene builder under a level index and a level name.</summary>
		public static void RegisterLevel(int index, string name, Action build) { throw new NotImplementedException(); }

		/// <summary>Runs one frame.</summary>
		public static void Step() { throw new NotImplementedException(); }

		/// <summary>Runs frames for the given simulated seconds (unscaled).</summary>
		public static void Run(float seconds) { throw new NotImplementedException(); }

		/// <summary>Destroys every object, clears levels, time, input, prefs cache: a fresh engine.</summary>
		public static void Reset() { throw new NotImplementedException(); }

		// Hooks the other parts of the engine implement (physics, input, animation/audio advance).
		static partial void PhysicsStep();
		static partial void EndOfFrame();
		static partial void ResetParts();
	}
}
