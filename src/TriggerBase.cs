using UnityEngine;

/// <summary>
/// Base of trigger volumes: subclasses act on TriggerEnter when a collider enters the trigger.
/// </summary>
public class TriggerBase : FoxBase
{
	void OnTriggerEnter(Collider col)
	{
		TriggerEnter(col);
	}

	protected virtual void TriggerEnter(Collider col)
	{
	}
}
