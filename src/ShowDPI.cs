/*
 * Draws the screen's reported DPI as a label every GUI pass.
 */
using UnityEngine;

public class ShowDPI : FoxBase {
	
	public GUIStyle Style;
	
	void OnGUI ( ) {
		GUILayout.Label( Screen.dpi.ToString( ), Style );
	}
}
