using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine and a fresh GAME_DATA_PATH folder, removed afterwards.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string DataPath;

	static EngineTest()
	{
		CloseNetwork();
	}

	/// <summary>No test leaves this machine: requests go to a closed loopback port unless a test starts the online stand-in.</summary>
	static void CloseNetwork()
	{
		WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", 9);
	}

	protected EngineTest()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		EngineHost.LogWriter = null;
		EngineHost.Reset();
		// Every test gets the same random sequence.
		UnityEngine.Random.seed = 12345;
		ResetGameStatics();
	}

	/// <summary>The game and its plug-ins (their events too) keep much of their state in statics: each test starts them as a new process would.</summary>
	internal static void ResetGameStatics()
	{
		foreach (Type type in typeof(GameManager).Assembly.GetTypes().Concat(typeof(GoogleIABManager).Assembly.GetTypes()))
		{
			if (type.ContainsGenericParameters)
				continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!field.IsLiteral)
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			}
			if (type.TypeInitializer != null)
				type.TypeInitializer.Invoke(null, null);
		}
	}

	/// <summary>Steps frames, giving the game's worker threads real time, until the condition holds (20 s at most).</summary>
	internal static void StepUntil(Func<bool> condition)
	{
		for (int i = 0; i < 2000 && !condition(); i++)
		{
			Thread.Sleep(10);
			EngineHost.Step();
		}
		Assert.True(condition());
	}

	/// <summary>True when some log line contains the text.</summary>
	protected static bool Logged(string text)
	{
		return EngineHost.LogLines.Exists(l => l.Contains(text));
	}

	public void Dispose()
	{
		EngineHost.Reset();
		CloseNetwork();
		Directory.Delete(DataPath, true);
	}
}
