// Stand-in for small Unity types: YieldInstruction, Coroutine (the running coroutine), TrackedReference, ScriptableObject, GUILayoutOption, LogCallback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Base of the objects a coroutine yields to wait.</summary>
	public class YieldInstruction
	{
	}

	/// <summary>
	/// A running coroutine. It waits on what it last yielded: null (next frame), WaitForSeconds (scaled time),
	/// WaitForEndOfFrame, WaitForFixedUpdate, another Coroutine or IEnumerator (until it ends) or any object with a
	/// public bool isDone property, such as AsyncOperation and WWW (until it is true).
	/// </summary>
	public class Coroutine : YieldInstruction
	{
		internal enum WaitKind
		{
			Frame,
			Seconds,
			EndOfFrame,
			FixedUpdate,
			Child,
			Async
		}

		static readonly Dictionary<Type, PropertyInfo> isDoneProperties = new Dictionary<Type, PropertyInfo>();

		internal readonly MonoBehaviour Owner;
		internal string MethodName;
		internal bool Done;
		internal WaitKind Kind;
		readonly IEnumerator routine;
		int readyFrame;
		int readyFixedStep;
		double readyTime;
		object waitingOn;
		Coroutine parent;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			this.routine = routine;
		}

		/// <summary>Whether the wait ends in this phase of the frame.</summary>
		internal bool IsReady(WaitKind phase)
		{
			if (Done)
				return false;
			switch (Kind)
			{
				case WaitKind.Frame:
					return phase == WaitKind.Frame && Time.frameCount >= readyFrame;
				case WaitKind.Seconds:
					return phase == WaitKind.Frame && Time.frameCount >= readyFrame && Time.timeD >= readyTime;
				case WaitKind.Async:
					return phase == WaitKind.Frame && Time.frameCount >= readyFrame && (bool)isDoneProperties[waitingOn.GetType()].GetValue(waitingOn, null);
				case WaitKind.EndOfFrame:
					return phase == WaitKind.EndOfFrame && Time.frameCount >= readyFrame;
				case WaitKind.FixedUpdate:
					return phase == WaitKind.FixedUpdate && EngineHost.FixedSteps >= readyFixedStep;
				default:
					return false;
			}
		}

		/// <summary>Runs the routine to its next yield; an exception is logged and ends it.</summary>
		internal void Advance()
		{
			if (Done)
				return;
			object current;
			try
			{
				if (!routine.MoveNext())
				{
					Finish();
					return;
				}
				current = routine.Current;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish();
				return;
			}
			if (!Done)
				WaitFor(current);
		}

		void WaitFor(object value)
		{
			Kind = WaitKind.Frame;
			readyFrame = Time.frameCount + 1;
			waitingOn = null;
			var nested = value as IEnumerator;
			if (nested != null)
				value = Owner.Begin(nested);
			if (value is WaitForSeconds)
			{
				Kind = WaitKind.Seconds;
				readyTime = Time.timeD + ((WaitForSeconds)value).seconds;
			}
			else if (value is WaitForEndOfFrame)
			{
				Kind = WaitKind.EndOfFrame;
				readyFrame = EngineHost.InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
			}
			else if (value is WaitForFixedUpdate)
			{
				Kind = WaitKind.FixedUpdate;
				readyFixedStep = EngineHost.FixedSteps + 1;
			}
			else if (value is Coroutine)
			{
				var child = (Coroutine)value;
				if (!child.Done)
				{
					Kind = WaitKind.Child;
					child.parent = this;
				}
			}
			else if (value != null && IsDoneProperty(value.GetType()) != null)
			{
				Kind = WaitKind.Async;
				waitingOn = value;
			}
		}

		static PropertyInfo IsDoneProperty(Type type)
		{
			lock (isDoneProperties)
			{
				PropertyInfo p;
				if (!isDoneProperties.TryGetValue(type, out p))
				{
					p = type.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
					if (p != null && (p.PropertyType != typeof(bool) || !p.CanRead))
						p = null;
					isDoneProperties[type] = p;
				}
				return p;
			}
		}

		/// <summary>Ends the coroutine; a coroutine waiting on it goes on at once.</summary>
		void Finish()
		{
			Done = true;
			if (parent != null && !parent.Done && parent.Kind == WaitKind.Child)
			{
				parent.Kind = WaitKind.Frame;
				parent.Advance();
			}
		}
	}

	/// <summary>Base of engine objects that are handles to engine data (AnimationState).</summary>
	public class TrackedReference
	{
	}

	/// <summary>Base of data assets that are not components.</summary>
	public class ScriptableObject : Object
	{
	}

	/// <summary>A layout option for GUILayout calls.</summary>
	public class GUILayoutOption
	{
	}

	/// <summary>Receives every log message (Application.RegisterLogCallback).</summary>
	public delegate void LogCallback(string condition, string stackTrace, LogType type);
}
