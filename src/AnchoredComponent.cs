using UnityEngine;

/// <summary>
/// Stretches this transform's scale, or a panel's clip height, to span anchor transforms, and can
/// center it between them.
/// </summary>
public class AnchoredComponent : FoxBase {

	public enum StretchMode {
		Vertical,
		Horizontal,
		Both,
		None
	}
	
	public enum StretchTarget {
		LocalScale,
		Clipping,
		None
	}
	
	public enum StretchMultiplicationMode {
		ActualPixelSize,
		PixelSizeAdjustment,
		Both
	}
	
	public Transform Top;
	public Transform Right;
	public Transform Left;
	public Transform Bottom;
	public StretchTarget TargetProperty;
	public bool UpdateLocalPosition = true;
	public StretchMultiplicationMode MultiplyBy = StretchMultiplicationMode.Both;
	
	public Vector2 CurrentScale { get; set; }
	public StretchMode Mode { get; set; }
	public bool ScaleChanged { get; set; }
	private UIRoot Root { get; set; }
	private Transform CachedTransform { get; set; }
	private UIPanel Panel { get; set; }
	private UIDraggablePanel DragPanel { get; set; }
	
	// Use this for initialization
	void Start () 	{
		
		Root = GetComponentInTree< UIRoot >( );
		CachedTransform = transform;
		
		// determine if we are allowed to stretch for the given properties
		if( Top && Right && Bottom && Left ) {
			Mode = StretchMode.Both;
		} else if ( Top && Bottom ) {
			Mode = StretchMode.Vertical;
		} else if ( Left && Right ) {
			Mode = StretchMode.Horizontal;
		} else {
			Mode = StretchMode.None;
			enabled = false;
		}
		
		if( TargetProperty == StretchTarget.Clipping ) {
			// Needed only for Clipping, where Update expects a UIPanel on this object.
			Panel = GetComponent< UIPanel >( );
			DragPanel = GetComponent< UIDraggablePanel >( );
		}
	}	
	
	// Update is called once per frame
	void Update ( ) {
	
		// in multiscreen games we can skip this check - as it will be destroyed at load
		if( Root == null ) {
			Debug.LogWarning( "No root found in anchored component tree: " + name );
			enabled = false;
			return;
		}
		var currentPos = CachedTransform.localPosition;
		var scale = ( Vector2 ) CachedTransform.localScale;
		var newLeft = currentPos;
		var newRight = currentPos;
		
		switch( Mode ) {
		
		case StretchMode.Horizontal:
			SetWidth( ref scale );
			
			// will only set x pos
			newLeft.x = Left.position.x;
			newRight.x = Right.position.x;
			break;
			
		case StretchMode.Vertical:
			SetHeight( ref scale );
			
			// will only set y positions
			newLeft.y = Top.position.y;
			newRight.y = Bottom.position.y;
			break;
			
		case StretchMode.Both:
			
			// updates both positions
			SetWidth( ref scale );
			SetHeight( ref scale );
			
			// Converting to Vector3 sets z to 0.
			newLeft = new Vector2( Left.position.x, Top.position.y );
			newRight = new Vector2( Right.position.x, Bottom.position.y );
			
			break;
		}

		// check if scale has been updated since last time - if updated, then also
		// update any clipping attached
	    if( scale != CurrentScale ) {
			CurrentScale = scale;
			// Stays true until LateUpdate clears it this frame.
			ScaleChanged = true;
		} else {
			return;
		}
		
		switch( TargetProperty ) {

			// just scale our bar to match the anchor points
			case StretchTarget.LocalScale:
				// The depth scale is kept.
				CachedTransform.localScale = new Vector3( scale.x, scale.y, CachedTransform.localScale.z );
				break;
			case StretchTarget.Clipping:
			
				var clipping = Panel.clipRange;
				// Only the clip height (w) follows the anchors. The clip width is left as it is.
				clipping.w = scale.y;
				Panel.clipRange = clipping;

				// notify the backing panel that it needs to reset its clipping scrolling - this is a bit
				// performance costly, but so be it. It's not meant for realtime stuff
				if( DragPanel ) {
					DragPanel.ResetPosition( );
				}
				
				break;
		}
		
		// update position based on the midpoint from these scales - this is used to center our main component
		// something we want to this when clipping is involved
		if( UpdateLocalPosition ) {
			var centerPos = ( newLeft + newRight ) / 2f;
			// The world midpoint is converted to UI pixels for the root.
			var newPos = new Vector3( UIFactors.GetPixelWidth( centerPos.x, Root ), UIFactors.GetPixelHeight( centerPos.y, Root ), 0 );
			CachedTransform.localPosition = newPos;
		}
	}
	
	void LateUpdate( ) {
		ScaleChanged = false;
	}
	
	// updates the width scales of the component
	private void SetWidth ( ref Vector2 scale ) {
		// The absolute distance keeps the width positive if the anchors are swapped. Anchors at x
		// -1.5 and 2.5 give 4, and with pixelSizeAdjustment 2 that becomes 8.
		var width = Mathf.Abs( Right.transform.position.x - Left.transform.position.x );
		switch( MultiplyBy ) {
		case StretchMultiplicationMode.PixelSizeAdjustment:
			width *= Root.pixelSizeAdjustment;
			break;
		case StretchMultiplicationMode.ActualPixelSize:
			width *= UIFactors.UnitPixelLength.x;
			break;
		case StretchMultiplicationMode.Both:
			width *= Root.pixelSizeAdjustment;
			width *= UIFactors.UnitPixelLength.x;
			break;
		}
		scale.x = width;
	}
	
	// updates the height scales of the component
	private void SetHeight ( ref Vector2 scale ) {
		var height = Mathf.Abs( ( Top.position.y - Bottom.position.y ) );
		switch( MultiplyBy ) {
		case StretchMultiplicationMode.PixelSizeAdjustment:
			height *= Root.pixelSizeAdjustment;
			break;
		case StretchMultiplicationMode.ActualPixelSize:
			height *= UIFactors.UnitPixelLength.y;
			break;
		case StretchMultiplicationMode.Both:
			height *= Root.pixelSizeAdjustment;
			height *= UIFactors.UnitPixelLength.y;
			break;
		}				
		scale.y = height;
	}
}
