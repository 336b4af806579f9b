/*
 * Lets worker threads hand PlayerPrefs writes and settings callbacks to Unity's main thread. The
 * static methods add entries under a shared lock, and Update takes out at most one save and one
 * callback each frame. Each queue is created on its first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ThreadedDataHandler : FoxBase
{
	private static ThreadedDataHandler _Current;

	public static ThreadedDataHandler Current
	{
		get
		{
			if (_Current == null)
			{
				_Current = GetObject<ThreadedDataHandler>();
			}

			return _Current;
		}
	}

	public class PrefsSaveData
	{
		public PrefsSaveData(string key, string data)
		{
			Key = key;
			Data = data;
		}

		public string Key { get; private set; }
		public string Data { get; private set; }
	}

	public class PrefsCallbackData
	{
		public PrefsCallbackData(SettingsBase settings, Action<SettingsBase, bool> callback)
		{
			Settings = settings;
			Callback = callback;
		}

		public SettingsBase Settings { get; private set; }
		public Action<SettingsBase, bool> Callback { get; private set; }
	}

	private static Queue<PrefsSaveData> SaveQueue { get; set; }
	private static Queue<PrefsCallbackData> CallbackQueue { get; set; }
	// Worker threads enqueue while the main thread dequeues, so both queues are used under this lock.
	private static readonly object QueueLock = new object();

	/// <summary>
	/// Takes one entry from each queue per frame, so three queued saves finish over three frames;
	/// the callback runs while the lock is held, so a slow callback delays the threads that are
	/// adding entries.
	/// </summary>
	private void Update()
	{
		lock (QueueLock)
		{
			if (SaveQueue != null && SaveQueue.Count > 0)
			{
				var qd = SaveQueue.Dequeue();

				PlayerPrefs.SetString(qd.Key, qd.Data);
			}

			if (CallbackQueue != null && CallbackQueue.Count > 0)
			{
				var cq = CallbackQueue.Dequeue();

				if(cq.Callback != null)
				{
				// Success is reported as whether the settings object is non-null, so a null passed
				// to SendSettingsCallbackFromMainThread reaches the callback as a failure.
				cq.Callback(cq.Settings, cq.Settings != null);
				}
			}
		}
	}

	public static void SavePrefsOnMainThread(string key, string data)
	{
		lock (QueueLock)
		{
			if(SaveQueue == null)
			{
				SaveQueue = new Queue<PrefsSaveData>();
			}

			SaveQueue.Enqueue(new PrefsSaveData(key, data));
		}
	}

	public static void SendSettingsCallbackFromMainThread(SettingsBase settings, Action<SettingsBase, bool> callback)
	{
		lock (QueueLock)
		{
			if (CallbackQueue == null)
			{
				CallbackQueue = new Queue<PrefsCallbackData>();
			}

			CallbackQueue.Enqueue(new PrefsCallbackData(settings, callback));
		}
	
	}
}
