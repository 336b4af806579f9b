/*
 * Each frame it measures the world-space box between two corner transforms. It stores that size,
 * and its scale relative to a Default size captured from the editor context menu, in static
 * properties shared by all instances. The static helpers convert a size in those units into screen
 * pixels.
 */
using UnityEngine;

public class UIFactors : FoxBase
{
    #region Nested enums
    public enum UIFactorParent { 
        HUD = 0,
        Menus = 1
    }
    #endregion

    #region Static properties

    public static Vector2 CurrentScaleFactor {
        get; set;    
    }

    public static Vector2 UnitPixelLength
    {
        get
        {
            // Gives screen pixels per unit; a 1920-pixel-wide screen over a 3.2-unit box gives
            // 600.
            float width = Screen.width / CurrentSize.x;
            float height = Screen.height / CurrentSize.y;

            return new Vector2(width, height);
        }
    }

    public static Vector2 CurrentSize {
        get; set;
    }
    #endregion


    public Transform TopLeft;
    public Transform BottomRight;

    public Vector2 Default;

    // Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update() 
    {
        Vector2 vect = BottomRight.position - TopLeft.position;
        CurrentSize = new Vector2(Mathf.Abs(vect.x), Mathf.Abs(vect.y));

        CurrentScaleFactor = new Vector2(CurrentSize.x / Default.x, CurrentSize.y / Default.y);
	}

    /// <summary>
    /// Run from the component's context menu to store the current box size as the reference.
    /// </summary>
    [ContextMenu("Set default values")]
    private void SetDefaultValues()
    {
        Default = BottomRight.position - TopLeft.position;
        Default = new Vector2(Mathf.Abs(Default.x), Mathf.Abs(Default.y));
    }

    // HUD space
    public static float GetPixelWidth(float actualWidth, UIRoot root)
    {
        return UnitPixelLength.x * actualWidth * root.pixelSizeAdjustment;
    }

    public static float GetPixelHeight(float actualHeight, UIRoot root)
    {
        return UnitPixelLength.y * actualHeight * root.pixelSizeAdjustment;
    }
}
