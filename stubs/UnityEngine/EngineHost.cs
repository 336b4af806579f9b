// Host-facing API of the Unity engine stand-in (not Unity's own): scene builders, the frame loop, log capture and reset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// What the host program does with the engine: registers the scenes, steps frames and resets.
	/// A frame: Start of new scripts, FixedUpdate steps (each followed by PhysicsStep and WaitForFixedUpdate coroutines),
	/// Update, coroutines, Invoke, LateUpdate, OnGUI, WaitForEndOfFrame coroutines, EndOfFrame, destroys, level loads.
	/// </summary>
	public static partial class EngineHost
	{
		/// <summary>A registered scene builder.</summary>
		internal class Level
		{
			public int Index;
			public string Name;
			public Action Build;
		}

		static readonly List<Level> levels = new List<Level>();
		static readonly List<Component> deferred = new List<Component>();
		static int deferDepth;

		/// <summary>Simulated seconds per frame (the unscaled frame step).</summary>
		public static float FrameStep = 1f / 30f;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		/// <summary>Where log lines are written (standard output by default; null for none).</summary>
		public static TextWriter LogWriter = Console.Out;

		/// <summary>Every log line since the last Reset ("Warning: ", "Error: ", "Exception: " before those kinds).</summary>
		public static readonly List<string> LogLines = new List<string>();

		/// <summary>The thread that steps frames; only its log messages reach the log callback.</summary>
		internal static Thread MainThread = Thread.CurrentThread;

		/// <summary>Fixed steps run so far.</summary>
		internal static int FixedSteps;

		/// <summary>Inside Step.</summary>
		internal static bool InFrame;

		/// <summary>Inside the end-of-frame phase.</summary>
		internal static bool InEndOfFrame;

		/// <summary>Registers a scene builder under a level index and a level name.</summary>
		public static void RegisterLevel(int index, string name, Action build)
		{
			levels.RemoveAll(l => l.Index == index || l.Name == name);
			levels.Add(new Level { Index = index, Name = name, Build = build });
		}

		/// <summary>Registers a placeholder asset that Resources.Load finds at the path (below a Resources folder, no extension).</summary>
		public static void RegisterAsset(string path, Object asset)
		{
			Resources.Assets[path] = asset;
		}

		internal static Level FindLevel(int index, string name)
		{
			var level = levels.FirstOrDefault(l => name == null ? l.Index == index : l.Name == name);
			if (level == null)
				Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been registered.");
			return level;
		}

		/// <summary>
		/// Runs a builder as a scene load does: components added meanwhile get Awake and OnEnable only when it returns,
		/// after the builder has set their fields.
		/// </summary>
		public static void Build(Action build)
		{
			BeginDefer();
			try
			{
				build();
			}
			finally
			{
				EndDefer();
			}
		}

		internal static bool Deferring
		{
			get { return deferDepth > 0; }
		}

		internal static void BeginDefer()
		{
			deferDepth++;
		}

		internal static void DeferWake(Component c)
		{
			c.pendingWake = true;
			deferred.Add(c);
		}

		internal static void EndDefer()
		{
			if (--deferDepth > 0)
				return;
			var list = deferred.ToArray();
			deferred.Clear();
			foreach (var c in list)
				c.pendingWake = false;
			foreach (var c in list)
			{
				if (c.destroyed)
					continue;
				c.go.wasActive = c.go.activeInHierarchy;
				if (c.go.wasActive)
					c.Wake();
			}
		}

		/// <summary>Sets what Application.internetReachability reports.</summary>
		public static void SetReachability(NetworkReachability reachability)
		{
			Application.internetReachability = reachability;
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			if (InFrame)
				return;
			InFrame = true;
			MainThread = Thread.CurrentThread;
			try
			{
				Time.Advance(FrameStep);
				foreach (var go in Object.AllGameObjects.ToArray())
					if (!go.destroyed && go.wasActive != go.activeInHierarchy)
						go.RefreshActive();
				RunStarts();
				while (Time.fixedDeltaTime > 0 && Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-6)
				{
					Time.fixedTimeD += Time.fixedDeltaTime;
					FixedSteps++;
					Time.inFixedStep = true;
					try
					{
						SendToRunning("FixedUpdate");
						PhysicsStep();
						ResumeCoroutines(Coroutine.WaitKind.FixedUpdate);
					}
					finally
					{
						Time.inFixedStep = false;
					}
				}
				RunStarts();
				SendToRunning("Update");
				ResumeCoroutines(Coroutine.WaitKind.Frame);
				MonoBehaviour.RunInvokes();
				SendToRunning("LateUpdate");
				SendToRunning("OnGUI");
				InEndOfFrame = true;
				ResumeCoroutines(Coroutine.WaitKind.EndOfFrame);
				EndOfFrame();
				InEndOfFrame = false;
				RunDestroys();
				Application.RunLoads();
			}
			finally
			{
				InFrame = false;
				InEndOfFrame = false;
			}
		}

		/// <summary>Runs frames for the given simulated seconds (unscaled); stops early once quit is requested.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
			for (int i = 0; i < frames && !QuitRequested; i++)
				Step();
		}

		/// <summary>Calls Start on the running scripts that have not started yet.</summary>
		static void RunStarts()
		{
			foreach (var script in MonoBehaviour.All.ToArray())
			{
				if (script.started || !script.enableNotified || script.destroyed)
					continue;
				script.started = true;
				script.Call("Start");
			}
		}

		/// <summary>Sends a frame message to the started scripts that are enabled on active objects.</summary>
		static void SendToRunning(string message)
		{
			foreach (var script in MonoBehaviour.All.ToArray())
				if (script.started && script.enableNotified && !script.destroyed)
					script.Call(message);
		}

		static void ResumeCoroutines(Coroutine.WaitKind phase)
		{
			foreach (var c in MonoBehaviour.Running.ToArray())
				if (c.IsReady(phase))
					c.Advance();
			MonoBehaviour.Running.RemoveAll(c => c.Done);
		}

		static void RunDestroys()
		{
			var due = Object.PendingDestroys.Where(p => p.Value <= Time.time).ToArray();
			Object.PendingDestroys.RemoveAll(p => p.Value <= Time.time);
			foreach (var pair in due)
				pair.Key.DestroyNow();
		}

		/// <summary>Destroys every object without callbacks and clears time, coroutines, invokes, pending loads, the prefs cache, the log and the other parts' state; registered levels stay.</summary>
		public static void Reset()
		{
			foreach (var go in Object.AllGameObjects)
			{
				go.destroyed = true;
				foreach (var c in go.components)
					c.destroyed = true;
			}
			Object.AllGameObjects.Clear();
			Resources.Assets.Clear();
			Object.PendingDestroys.Clear();
			MonoBehaviour.All.Clear();
			MonoBehaviour.Running.Clear();
			MonoBehaviour.Invokes.Clear();
			deferred.Clear();
			deferDepth = 0;
			Time.Reset();
			Application.Reset();
			PlayerPrefs.ClearCache();
			QuitRequested = false;
			FixedSteps = 0;
			InFrame = false;
			InEndOfFrame = false;
			MainThread = Thread.CurrentThread;
			lock (LogLines)
				LogLines.Clear();
			ResetParts();
		}

		// Hooks the other parts of the engine implement (input, physics, animation/audio advance, reset).
		static partial void PhysicsStep();
		static partial void EndOfFrame();
		static partial void ResetParts();
	}
}
