using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine and a fresh GAME_DATA_PATH folder, removed afterwards.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string DataPath;

	protected EngineTest()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		EngineHost.LogWriter = null;
		EngineHost.Reset();
	}

	/// <summary>True when some log line contains the text.</summary>
	protected static bool Logged(string text)
	{
		return EngineHost.LogLines.Exists(l => l.Contains(text));
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(DataPath, true);
	}
}
