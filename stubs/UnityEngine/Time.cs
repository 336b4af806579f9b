// Stand-in for Unity's Time: simulated time that advances by EngineHost.FrameStep per frame, not by the wall clock.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Game time. Each frame adds FrameStep (unscaled) and FrameStep * timeScale (scaled); inside FixedUpdate time and
	/// deltaTime are those of the fixed step.
	/// </summary>
	public static class Time
	{
		internal static double timeD;
		internal static double unscaledTimeD;
		internal static double fixedTimeD;
		internal static double levelLoadTimeD;
		internal static float frameDeltaTime;
		internal static bool inFixedStep;
		static int frames;
		static float scale = 1f;
		static float fixedStep = 0.02f;

		public static float fixedDeltaTime
		{
			get { return fixedStep; }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}

		public static float deltaTime
		{
			get { return inFixedStep ? fixedStep : frameDeltaTime; }
		}

		public static float time
		{
			get { return (float)(inFixedStep ? fixedTimeD : timeD); }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)unscaledTimeD; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)(timeD - levelLoadTimeD); }
		}

		public static int frameCount
		{
			get { return frames; }
		}

		/// <summary>Starts a frame of the given unscaled length.</summary>
		internal static void Advance(float step)
		{
			frames++;
			unscaledTimeD += step;
			frameDeltaTime = step * scale;
			timeD += frameDeltaTime;
		}

		internal static void Reset()
		{
			timeD = unscaledTimeD = fixedTimeD = levelLoadTimeD = 0;
			frameDeltaTime = 0;
			inFixedStep = false;
			frames = 0;
			scale = 1f;
			fixedStep = 0.02f;
		}
	}
}
