using UnityEngine;

/// <summary>
/// Simple trigger which pauses the game when triggered.
/// </summary>
public class BreakTrigger : TriggerBase {
	
	protected override void TriggerEnter( Collider col ) {
		// Pauses the editor, and does nothing in a player build.
		Debug.Break( );	
	}
}
