using System;
using UnityEngine;

/// <summary>
/// A message to send, set in the inspector: the method called on the target, its parameter, and
/// whether the children of the target receive it too.
/// </summary>
[Serializable]
public class ScriptCallComponent
{
	public GameObject Target;
	public string Method;
	public UnityEngine.Object Parameter;
	public bool IncludeChildren;
	public SendMessageOptions MessageOptions;
}
