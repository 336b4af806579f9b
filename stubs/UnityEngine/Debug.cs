// Stand-in for Unity's Debug: log messages go to EngineHost.LogWriter (standard output), EngineHost.LogLines and the log callback.
using System;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// Writes log messages. The callback registered with Application.RegisterLogCallback gets those of the main thread,
	/// but not the ones it logs itself.
	/// </summary>
	public static class Debug
	{
		[ThreadStatic]
		static bool inCallback;

		public static void Log(object message)
		{
			Write(LogType.Log, message, null);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message, null);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message, null);
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception);
		}

		/// <summary>Pauses the editor; nothing to do here.</summary>
		public static void Break()
		{
		}

		/// <summary>Draws in the editor's scene view; nothing to do here.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		/// <summary>Draws in the editor's scene view; nothing to do here.</summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}

		static void Write(LogType type, object message, Exception exception)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : type + ": ";
			lock (EngineHost.LogLines)
			{
				EngineHost.LogLines.Add(prefix + text);
				if (EngineHost.LogWriter != null)
				{
					EngineHost.LogWriter.WriteLine(prefix + text);
					if (exception != null)
						EngineHost.LogWriter.WriteLine(exception.StackTrace);
				}
			}
			var callback = Application.logCallback;
			if (callback == null || inCallback || Thread.CurrentThread != EngineHost.MainThread)
				return;
			inCallback = true;
			try
			{
				callback(text, exception != null ? exception.StackTrace ?? "" : Environment.StackTrace, type);
			}
			catch (Exception e)
			{
				Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e);
			}
			finally
			{
				inCallback = false;
			}
		}
	}
}
