/*
 * Sets the manual heights of the HUD and menu UIRoots from a table of device resolutions. Awake
 * first looks for an entry matching the screen's width and height exactly. Failing that, it takes
 * the entry whose width-to-height ratio is nearest the screen's. The chosen entry's height is then
 * multiplied by its HUD or menu multiplier.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class DeviceResolutionComponent
{
	public string Name;
	
	public int Width;
	
	public int Height;
	
	public float Ratio
	{
		get
		{
			// A Height of zero makes this infinite or NaN.
			return (float)Width/(float)Height;
		}
	}
	
	public float HUDMultiplier;
	
	public float MenuMultiplier;
}

[Serializable]
public class DeviceSettings : SettingsBase
{
	public DeviceResolutionComponent DefaultDevice;

    public List<DeviceResolutionComponent> DeviceResolutions;
}

public class ScaleGUI : FoxBase
{
    public UIRoot HUDRoot;

    public UIRoot MenuRoot;

    public Transform GUIRoot;

    public DeviceSettings Settings;

    private void Awake()
    {
        DeviceResolutionComponent ResolutionComponent = Settings.DefaultDevice;

        foreach (DeviceResolutionComponent Resolution in Settings.DeviceResolutions)
        {
            if (Screen.width == Resolution.Width && Screen.height == Resolution.Height)
            {
                ResolutionComponent = Resolution;
                break;
            }
        }

        // This is a reference comparison, so it is also true when DefaultDevice is itself a list
        // entry and was the exact match; the nearest-ratio pass then runs.
        if (ResolutionComponent == Settings.DefaultDevice)
        {
            float ratio = (float)Screen.width/(float)Screen.height;

            float diff = float.MaxValue;

            foreach (DeviceResolutionComponent Resolution in Settings.DeviceResolutions)
            {
                float tmpDiff = Mathf.Abs(ratio - Resolution.Ratio);
                // Strict less-than keeps the earliest of equally close entries. An empty list
                // leaves DefaultDevice.
                if(tmpDiff < diff)
                {
                    diff = tmpDiff;
                    ResolutionComponent = Resolution;
                }
            }
        }

        if (HUDRoot)
        {
            // A height of 1536 with a multiplier of 0.5 gives 768.
            HUDRoot.manualHeight = Mathf.RoundToInt(ResolutionComponent.Height * ResolutionComponent.HUDMultiplier);
        }

        if (MenuRoot)
        {
            MenuRoot.manualHeight = Mathf.RoundToInt(ResolutionComponent.Height * ResolutionComponent.MenuMultiplier);
        }
    }
}
