/*
 * Debug overlay for swipe input that subscribes to the current SwipeDetector and keeps its last
 * reported event. LateUpdate draws that swipe as a two-point world-space line, while OnGUI draws a
 * box the size of the minimum swipe lengths plus text readouts of the event and settings.
 * OnDestroy removes the handler so the detector stops calling a destroyed component.
 */
using System;
using UnityEngine;

/// <summary>
/// Debug overlay that visualizes the last detected swipe and the current swipe settings.
/// </summary>
public class InputCalibrator : FoxBase {
	
	public int Height = 250;
	public GUISkin AdminSkin = null;
	public LineRenderer Lines = null;
	public float LineWidth = 0f;
	public GUIStyle SwipeZone = null;
	public GUIStyle DeadZone = null;
	private MobileInputEvent LastEvent;

	void Start( ) {						
		// Subscribes only if a detector exists when Start runs; one created later is not observed.
		if( SwipeDetector.Current != null) {
			SwipeDetector.Current.MobileInputDetected += InputDetected;			
		}
	
		Lines.SetVertexCount( 2 );
		Lines.SetWidth( LineWidth, LineWidth );		
		
		LastEvent.EndPosition = new Vector2( 100, 100 );
	}
	
	void OnDestroy( ) {
		if( SwipeDetector.Current != null ) {
			SwipeDetector.Current.MobileInputDetected -= InputDetected;
		}
	}
	
	void LateUpdate( ) {
		
		// Prefers the game camera over the main camera and skips the frame when neither exists.
		var currentCam = Camera.mainCamera;
		if( GameCamera.Current != null ) {
			currentCam = GameCamera.Current.AttachedCamera;
		}
		if( currentCam == null ) {
			return;
		}
		
		// GUI y counts from the top and screen y from the bottom, so y is flipped: on an
		// 800-pixel-high screen, GUI y 100 becomes 700. The near clip plane as depth places both
		// points just in front of the camera.
		var startScreen = new Vector3( LastEvent.StartGUIPosition.x, Screen.height - LastEvent.StartGUIPosition.y, currentCam.nearClipPlane );
		var endScreen = new Vector3( LastEvent.EndGUIPosition.x, Screen.height - LastEvent.EndGUIPosition.y, currentCam.nearClipPlane );
		Lines.SetPosition( 0, currentCam.ScreenToWorldPoint( startScreen ) );
		Lines.SetPosition( 1, currentCam.ScreenToWorldPoint( endScreen ) );
	}
	
	void OnGUI( ) {

		if( SwipeDetector.Current == null || SwipeDetector.Current.Settings == null ) {
			return;
		}
	
		// The box spans the minimum swipe lengths from the start point and is moved back by its
		// size when the swipe went toward negative x or positive y; start x 300, width 80 and
		// translation x -50 give a box from 220 to 300.
		var xBox = LastEvent.StartGUIPosition.x;
		var boxWidth = SwipeDetector.Current.Settings.AdjustedMinSwipeLengths.x;
		var flickLeft = LastEvent.Translation.x < 0;
		if( flickLeft ) {
			xBox -= boxWidth;	
		}

		var yBox = LastEvent.StartGUIPosition.y;
		var boxHeight = SwipeDetector.Current.Settings.AdjustedMinSwipeLengths.y;
		var flickDown = LastEvent.Translation.y > 0;
		if( flickDown ) {
			yBox -= boxHeight;	
		}
	
	
		var prevCol = GUI.color;
		// Green marks an event type other than 0, gray the default, both at 30% alpha; the
		// previous colour is restored so later GUI is not tinted.
		var boxCol = LastEvent.Type != 0 ? Color.green : Color.gray;
		boxCol.a = 0.3f;
		GUI.color = boxCol;

		GUI.Box( new Rect( xBox, yBox, boxWidth, boxHeight ), string.Empty, DeadZone );
		boxCol.a = 1;
		GUI.color = prevCol;
		
		GUI.skin = AdminSkin;
		var msgStyle = AdminSkin.GetStyle( "Message" );
		
		if( GUILayout.Button( "Write out XML"))
		{
			SwipeDetector.Current.Settings.Save( );
		}
		GUILayout.Space(60);

		GUILayout.Label(LastEvent.Type.ToString(), msgStyle, GUILayout.Width(Screen.width));
		GUILayout.Label(LastEvent.Direction.ToString(), msgStyle, GUILayout.Width(Screen.width));
		var val1 = string.Format("Translation:    x: {0}  | y: {1}", LastEvent.Translation.x, LastEvent.Translation.y);
		var val2 = string.Format("Length: {0}", Mathf.RoundToInt(LastEvent.Length));
		var val3 = string.Format("Duration: {0}", Math.Round(LastEvent.Duration, 3));
		// Atan of y over x spans only -90 to 90 degrees, so (10, 10) and (-10, -10) both read 45.
		var val4 = string.Format("Angle: {0}", Mathf.Atan(LastEvent.Translation.y / LastEvent.Translation.x)*Mathf.Rad2Deg);
		var val5 = string.Format("DPIX: {0}   DPIY: {1}", SwipeDetector.Current.Settings.ScreenDPI.x, SwipeDetector.Current.Settings.ScreenDPI.y);
		GUILayout.Label(val1, msgStyle, GUILayout.Width(Screen.width));
		GUILayout.Label(val2, msgStyle, GUILayout.Width(Screen.width));
		GUILayout.Label(val3, msgStyle, GUILayout.Width(Screen.width));
		GUILayout.Label(val4, msgStyle, GUILayout.Width(Screen.width));
		GUILayout.Label(val5, msgStyle, GUILayout.Width(Screen.width));
		GUILayout.Label(SwipeDetector.Current.CurrentFingerIndex.ToString( ), msgStyle);
		GUILayout.Label("Adjusted minswipe: " + SwipeDetector.Current.Settings.AdjustedMinSwipeLengths, msgStyle, GUILayout.Width(Screen.width));
		GUILayout.Label("Used RefDPI: " + SwipeDetector.Current.Settings.ReferenceDPISetting.Name, msgStyle);
		GUILayout.Label("Used override: " + (SwipeDetector.Current.Settings.FoundDeviceOverride != null ? SwipeDetector.Current.Settings.FoundDeviceOverride.Name : "None"), msgStyle);
		GUILayout.Label("Model name: " + SystemInfo.deviceModel, msgStyle);
	}

	private void InputDetected ( object sender, MobileInputEvent e ) {
		LastEvent = e;
		Camera currentCam = Camera.mainCamera;

		if( GameCamera.Current != null ) {
			currentCam = GameCamera.Current.AttachedCamera;
		}
		if( currentCam == null ) {
			return;
		}
		// These endpoints are replaced in the next LateUpdate, which flips y and uses the near
		// clip plane.
		Lines.SetPosition( 0, currentCam.ScreenToWorldPoint( e.StartGUIPosition ) );
		Lines.SetPosition( 1, currentCam.ScreenToWorldPoint( e.EndGUIPosition ) );
	}
	
	
	/// <summary>
	/// Rounds the slider result to three decimals, writes it back and returns it.
	/// </summary>
	public float DrawSlider ( string label, ref float valueToChange, float min, float max ) {
		GUILayout.BeginHorizontal( GUILayout.ExpandWidth(true));
		GUILayout.Label(label, GUILayout.Width(150));
		valueToChange = ( float ) Math.Round ( GUILayout.HorizontalSlider(valueToChange, min, max, GUILayout.Width(Screen.width - 250) ), 3 );
		GUILayout.Label(valueToChange.ToString(), GUILayout.Width(80));
		GUILayout.EndHorizontal( );
		return valueToChange;
	}
	
	/// <summary>
	/// Rounds to whole numbers and reports whether that changed the value: 4.4 gives 4 before and
	/// after, so false.
	/// </summary>
	public bool DrawSlider ( string label, ref float valueToChange, int min, int max ) {
		var val = Mathf.RoundToInt( valueToChange );
		GUILayout.BeginHorizontal( GUILayout.ExpandWidth(true));
		GUILayout.Label(label, GUILayout.Width(150));

		valueToChange = Mathf.RoundToInt( GUILayout.HorizontalSlider(valueToChange, min, max, GUILayout.Width(Screen.width - 230) ));
		GUILayout.Label(valueToChange.ToString(), GUILayout.Width(80));
		GUILayout.EndHorizontal( );
		return !( val == valueToChange );
		
	}
}
