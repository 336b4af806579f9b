using UnityEngine;

/// <summary>
/// This component attaches to a button, and toggles gameobjects on or off.
/// It expects a UIButton in the same tree.
/// </summary>
public class ButtonObjectToggle : FoxBase {	
	
	/// <summary>
	/// The main target gameobject to activate or deactivate.
	/// </summary>
	public GameObject Main;
	
	/// <summary>
	/// These are additional gameobjects which will be activated or deactivated, but
	/// has no influene on which ones gets activated or deactivate by the toggle call.
	/// </summary>
	public GameObject[ ] AdditionalObjects;
	
	/// <summary>
	/// Callback from NGUI when the button is clicked.
	/// </summary>
	void OnClick( ) {
		
		// first additional objects
		foreach( var ad in AdditionalObjects ) {
			// Each object flips from its own current state, so objects that start out of step with
			// Main stay out of step.
			ad.SetActiveRecursively( !ad.active );
		}
		
		// set main target
		Main.SetActiveRecursively( !Main.active );
	}
}
