// Test helper: runs the online services stand-in on a free loopback port and sends the game's HTTP through it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

/// <summary>
/// Starts stubs/OnlineServices (port 0: it picks a free one) and makes it the proxy of every web
/// request, as http_proxy does for the host; the requests it served are kept in Requests.
/// </summary>
public sealed class OnlineServer : IDisposable
{
	public readonly int Port;

	/// <summary>"METHOD URL" of each request served, in order.</summary>
	public readonly List<string> Requests = new List<string>();

	readonly Process process;

	/// <param name="options">Its command line after the port, e.g. "--api-key", "OTHER".</param>
	public OnlineServer(params string[] options)
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "stubs")))
		{
			dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
		}
		string exe = Path.Combine(dir, "stubs", "OnlineServices", "bin", "Debug", "net48", "OnlineServices.exe");
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" 0 " + string.Join(" ", options))
		{
			UseShellExecute = false,
			RedirectStandardOutput = true,
		};
		ManualResetEvent listening = new ManualResetEvent(false);
		int port = 0;
		process = new Process { StartInfo = start };
		process.OutputDataReceived += (sender, e) =>
		{
			if (e.Data == null)
			{
				return;
			}
			if (e.Data.StartsWith("Listening on "))
			{
				port = int.Parse(e.Data.Substring(e.Data.LastIndexOf(':') + 1));
				listening.Set();
			}
			else
			{
				lock (Requests)
				{
					Requests.Add(e.Data);
				}
			}
		};
		process.Start();
		process.BeginOutputReadLine();
		if (!listening.WaitOne(20000))
		{
			throw new InvalidOperationException("The online services stand-in did not start: " + exe);
		}
		Port = port;
		WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Port);
	}

	/// <summary>Whether a request to this leaderboard method (or URL part) has been served; waits a moment for the server's output.</summary>
	public bool Served(string method)
	{
		for (int i = 0; i < 50; i++)
		{
			lock (Requests)
			{
				if (Requests.Exists(r => r.Contains(method)))
				{
					return true;
				}
			}
			Thread.Sleep(20);
		}
		return false;
	}

	/// <summary>Stops the server; requests then fail as with no network route (the proxy stays on this machine).</summary>
	public void Dispose()
	{
		process.Kill();
		process.WaitForExit();
		process.Dispose();
	}
}
