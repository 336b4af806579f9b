// Stand-in for Unity's MonoBehaviour: script messages found by reflection, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base of every script. The engine calls its messages (Awake, Start, Update, ...) by name, private or inherited.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		/// <summary>A pending Invoke or InvokeRepeating.</summary>
		internal class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public double Due;
			public float Rate;
		}

		/// <summary>Every live script, in the order they were added.</summary>
		internal static readonly List<MonoBehaviour> All = new List<MonoBehaviour>();

		/// <summary>Coroutines that have not finished.</summary>
		internal static readonly List<Coroutine> Running = new List<Coroutine>();

		internal static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		readonly Dictionary<string, Action> calls = new Dictionary<string, Action>();

		/// <summary>Start has been called.</summary>
		internal bool started;

		/// <summary>The methods of that name with no or one parameter, the most derived declaration of each signature first.</summary>
		internal static MethodInfo[] FindMethods(Type type, string name)
		{
			lock (methodCache)
			{
				Dictionary<string, MethodInfo[]> byName;
				if (!methodCache.TryGetValue(type, out byName))
					methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
				MethodInfo[] found;
				if (!byName.TryGetValue(name, out found))
				{
					var list = new List<MethodInfo>();
					for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					{
						foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1)
								continue;
							var parameters = m.GetParameters().Select(p => p.ParameterType).ToArray();
							if (!list.Any(x => x.GetParameters().Select(p => p.ParameterType).SequenceEqual(parameters)))
								list.Add(m);
						}
					}
					byName[name] = found = list.ToArray();
				}
				return found;
			}
		}

		/// <summary>Calls the parameterless message if the script has it (a coroutine if it returns IEnumerator); logs its exception.</summary>
		internal bool Call(string message)
		{
			Action call;
			if (!calls.TryGetValue(message, out call))
			{
				var m = FindMethods(GetType(), message).FirstOrDefault(x => x.GetParameters().Length == 0);
				calls[message] = call = m == null ? null : MakeCall(m, null);
			}
			if (call == null)
				return false;
			try
			{
				call();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		Action MakeCall(MethodInfo m, object[] args)
		{
			if (args == null && m.ReturnType == typeof(void))
				return (Action)Delegate.CreateDelegate(typeof(Action), this, m);
			return () =>
			{
				object result;
				try
				{
					result = m.Invoke(this, args);
				}
				catch (TargetInvocationException e)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					throw;
				}
				var routine = result as IEnumerator;
				if (routine != null)
					StartCoroutine(routine);
			};
		}

		/// <summary>SendMessage to one script: a one-parameter method gets the value, a parameterless one is called without it.</summary>
		internal static bool CallMessage(MonoBehaviour target, string name, bool hasValue, object value)
		{
			var methods = FindMethods(target.GetType(), name);
			if (methods.Length == 0)
				return false;
			MethodInfo chosen = null;
			object[] args = null;
			if (hasValue)
			{
				chosen = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, value));
				args = new[] { value };
			}
			if (chosen == null)
			{
				chosen = methods.FirstOrDefault(m => m.GetParameters().Length == 0);
				args = null;
			}
			if (chosen == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": calling it with " + (hasValue ? "a parameter of another type" : "no parameters") + " but the function requires 1.");
				return true;
			}
			try
			{
				target.MakeCall(chosen, args ?? new object[0])();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		static bool Accepts(Type parameter, object value)
		{
			if (value == null)
				return !parameter.IsValueType || Nullable.GetUnderlyingType(parameter) != null;
			return parameter.IsInstanceOfType(value);
		}

		internal override void OnEngineAwake()
		{
			Call("Awake");
		}

		internal override void OnEnabled()
		{
			Call("OnEnable");
		}

		internal override void OnDisabled()
		{
			Call("OnDisable");
		}

		internal override void Sleep()
		{
			base.Sleep();
			StopAllCoroutines();
		}

		internal override void SendDestroy()
		{
			if (awoken)
				Call("OnDestroy");
		}

		internal override void Remove()
		{
			base.Remove();
			StopAllCoroutines();
			CancelInvoke();
			All.Remove(this);
		}

		public void Invoke(string methodName, float time)
		{
			Invokes.Add(new InvokeEntry { Owner = this, Method = methodName, Due = Time.timeD + time, Rate = -1 });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Invokes.Add(new InvokeEntry { Owner = this, Method = methodName, Due = Time.timeD + time, Rate = repeatRate });
		}

		public void CancelInvoke()
		{
			Invokes.RemoveAll(e => e.Owner == (object)this);
		}

		public void CancelInvoke(string methodName)
		{
			Invokes.RemoveAll(e => e.Owner == (object)this && e.Method == methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Invokes.Any(e => e.Owner == (object)this && e.Method == methodName);
		}

		/// <summary>Calls the Invoke entries that are due (scaled time); repeating ones catch up step by step.</summary>
		internal static void RunInvokes()
		{
			foreach (var entry in Invokes.ToArray())
			{
				while (Invokes.Contains(entry) && entry.Due <= Time.timeD)
				{
					if (entry.Rate > 0)
						entry.Due += entry.Rate;
					else
						Invokes.Remove(entry);
					if (!entry.Owner.Call(entry.Method))
						Debug.LogError("Trying to Invoke method: " + entry.Owner.GetType().Name + "." + entry.Method + " couldn't be called.");
				}
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Begin(routine);
		}

		/// <summary>Starts a coroutine by name with its one argument: only these can be stopped with StopCoroutine(string).</summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var method = FindMethods(GetType(), methodName).First(m => m.GetParameters().Length == 1);
			var c = Begin((IEnumerator)method.Invoke(this, new[] { value }));
			if (c != null)
				c.MethodName = methodName;
			return c;
		}

		/// <summary>Runs the routine to its first yield now; the engine resumes it later.</summary>
		internal Coroutine Begin(IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			Running.Add(c);
			c.Advance();
			return c;
		}

		/// <summary>Stops the coroutines started by that name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Running)
				if (c.Owner == (object)this && c.MethodName == methodName)
					c.Done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (var c in Running)
				if (c.Owner == (object)this)
					c.Done = true;
		}
	}
}
