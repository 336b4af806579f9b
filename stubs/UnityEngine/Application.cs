// Stand-in for Unity's Application: level loading through the host's scene builders, platform facts, data path, quit, URLs and the log callback.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// The running application, an Android player. Levels are the scene builders registered with EngineHost.RegisterLevel;
	/// a load asked for during a frame happens at its end (an asynchronous one over a few frames).
	/// </summary>
	public static class Application
	{
		/// <summary>A level load waiting for the end of a frame.</summary>
		class LevelLoad
		{
			public EngineHost.Level Level;
			public bool Additive;
			public AsyncOperation Operation;
			public int Frames;
		}

		/// <summary>Frames an asynchronous load takes.</summary>
		const int AsyncLoadFrames = 4;

		static readonly List<LevelLoad> loads = new List<LevelLoad>();

		internal static LogCallback logCallback;

		internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static bool isLoadingLevel
		{
			get { return loads.Count > 0; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isWebPlayer
		{
			get { return false; }
		}

		public static ThreadPriority backgroundLoadingPriority { get; set; }

		/// <summary>Set by the host (EngineHost.SetReachability).</summary>
		public static NetworkReachability internetReachability
		{
			get { return reachability; }
			set { reachability = value; }
		}

		/// <summary>The folder named by GAME_DATA_PATH (default: data/ under the working directory), created when missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Directory.GetCurrentDirectory(), "data");
				path = Path.GetFullPath(path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(int index)
		{
			Queue(EngineHost.FindLevel(index, null), false, null);
		}

		public static void LoadLevel(string name)
		{
			Queue(EngineHost.FindLevel(-1, name), false, null);
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			var operation = new AsyncOperation();
			Queue(EngineHost.FindLevel(index, null), false, operation);
			return operation;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			var operation = new AsyncOperation();
			Queue(EngineHost.FindLevel(-1, levelName), true, operation);
			return operation;
		}

		static void Queue(EngineHost.Level level, bool additive, AsyncOperation operation)
		{
			if (level == null)
			{
				if (operation != null)
				{
					operation.isDone = true;
					operation.progress = 1f;
				}
				return;
			}
			var load = new LevelLoad { Level = level, Additive = additive, Operation = operation };
			if (operation == null && !EngineHost.InFrame)
				Load(load);
			else
				loads.Add(load);
		}

		/// <summary>End of a frame: a plain load happens now; an asynchronous one advances and happens on its last frame.</summary>
		internal static void RunLoads()
		{
			if (loads.Count == 0)
				return;
			var load = loads[0];
			if (load.Operation != null && ++load.Frames < AsyncLoadFrames)
			{
				load.Operation.progress = 0.9f * load.Frames / AsyncLoadFrames;
				return;
			}
			loads.RemoveAt(0);
			Load(load);
			if (load.Operation != null)
			{
				load.Operation.progress = 1f;
				load.Operation.isDone = true;
			}
		}

		/// <summary>Destroys the scene's objects (those not kept with DontDestroyOnLoad) unless additive, then builds the level.</summary>
		static void Load(LevelLoad load)
		{
			if (!load.Additive)
			{
				foreach (var go in Object.AllGameObjects.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad)
						go.DestroyNow();
				Time.levelLoadTimeD = Time.timeD;
			}
			EngineHost.Build(load.Level.Build);
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>Sends OnApplicationQuit to the scripts and sets EngineHost.QuitRequested, which ends EngineHost.Run.</summary>
		public static void Quit()
		{
			if (EngineHost.QuitRequested)
				return;
			EngineHost.QuitRequested = true;
			foreach (var script in MonoBehaviour.All.ToArray())
				if (script.IsAwake && script.go.activeInHierarchy)
					script.Call("OnApplicationQuit");
		}

		/// <summary>Sets the one log callback (null removes it).</summary>
		public static void RegisterLogCallback(LogCallback handler)
		{
			logCallback = handler;
		}

		internal static void Reset()
		{
			loads.Clear();
			logCallback = null;
			reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			backgroundLoadingPriority = ThreadPriority.Normal;
		}
	}
}
