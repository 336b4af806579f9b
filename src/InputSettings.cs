/*
 * Input tuning data with DPI-based scaling of the minimum swipe lengths. A device DPI comes from a
 * model-name override, the screen's reported DPI or DefaultDPI. It is divided per axis by the
 * nearest reference DPI entry, then multiplied by that entry's MinSwipeLengths and a sensitivity
 * factor from the game settings. The remaining fields configure tap zones, margins and timings
 * read by the swipe detector.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class InputSettings : SettingsBase {

    #region = DPI ADJUSTMENT =

    /// <summary>
    /// Used only when no device override matches and the screen does not report positive DPI on
    /// both axes.
    /// </summary>
    public Vector2 DefaultDPI = new Vector2(250, 250);
    /// <summary>
    /// Largest fraction by which the sensitivity setting can scale the minimum swipe lengths up or
    /// down.
    /// </summary>
    public float MaxSwipeAdjustment = 0.25f;

    public List<DeviceDPI> DeviceDPIMap;

    public List<ReferenceDPI> ReferenceDPIMap;
    private ReferenceDPI _FoundRefDPI;

    public Vector2 ScreenDPI //(WxHpx/Xin, WxHpx/Yin)
    {
        get {
            return new Vector2(DisplayMetricsAndroid.XDPI, DisplayMetricsAndroid.YDPI);
        }
    }

    public ReferenceDPI ReferenceDPISetting {
        get {
            if (_FoundRefDPI == null) {
                // Picks the entry with the nearest horizontal DPI and caches it; on a tie the
                // earlier entry wins because the comparison is strict. Example: a 320 screen with
                // entries 240 and 480 gives distances 80 and 160, so 240 is chosen.
                float minDist = float.MaxValue;
                //get closest matching reference res
                foreach (var refDPI in ReferenceDPIMap) {
                    float dist = Mathf.Abs(refDPI.DPI.x - ScreenDPI.x);
                    if (dist < minDist) {
                        minDist = dist;
                        _FoundRefDPI = refDPI;
                    }
                }

            }
            return _FoundRefDPI;
        }
    }

    /// <summary>
    /// Ratio of the chosen device DPI to the reference DPI per axis; a screen reporting 320 by 320
    /// against a 240 reference gives about 1.33 on both axes.
    /// </summary>
    public Vector2 DPIFactor {
        get {
            // Logs the reported DPI once, keeping a flag in the game settings and saving them so
            // later launches skip it.
            if (!GameManager.Settings.HaveLoggedDPI) {
                GameManager.Log("Reported DPI: " + this.ScreenDPI);
                GameManager.Settings.HaveLoggedDPI = true;
                GameManager.SaveSettings();
            }
            // The model lookup runs once per instance as a case-insensitive substring test, and
            // the first entry found wins, so a model ABC-123X matches an entry named abc-123.
            if(!DeviceCheckPerformed && this.DeviceDPIMap != null) {
                DeviceCheckPerformed = true;
                string currModel = GameManager.DeviceModel.ToLower();
                foreach(var deviceDPI in this.DeviceDPIMap) {
                    if(currModel.Contains(deviceDPI.Name.ToLower())) {
                        FoundDeviceOverride = deviceDPI;
                        break;
                    }
                }
            }
            var currDPI = DefaultDPI;
            if(FoundDeviceOverride != null) {
                currDPI = FoundDeviceOverride.DPI;
            }
            else if (this.ScreenDPI.x > 0) {
                if (this.ScreenDPI.y > 0) {
                    currDPI = this.ScreenDPI;
                }
            }
            return new Vector2(currDPI.x / this.ReferenceDPISetting.DPI.x, currDPI.y / this.ReferenceDPISetting.DPI.y);
        }
    }

    /// <summary>
    /// Example: MinSwipeLengths 40, DPI factor 1.33 and sensitivity factor 1.125 give a minimum of
    /// about 60 pixels per axis.
    /// </summary>
    public Vector2 AdjustedMinSwipeLengths {
        get {
            return new Vector2(
                this.ReferenceDPISetting.MinSwipeLengths.x * this.DPIFactor.x * this.SwipeSensitivityFactor,
                this.ReferenceDPISetting.MinSwipeLengths.y * this.DPIFactor.y * this.SwipeSensitivityFactor);
        }
    }

    public DeviceDPI FoundDeviceOverride {
        get;
        set;
    }

    private bool DeviceCheckPerformed {
        get;
        set;
    }

    public float SwipeSensitivityFactor {
        get {
            // Maps SwipeSensitivity around 0.5 to a factor around 1. With the default maximum,
            // 0.25 gives adjust 0.25, value 0.5 and a factor of 1.125; 1 gives 0.75; 0.5 gives 1.
            // Higher sensitivity therefore shortens the minimum swipe.
            float adjust = 0.5f - GameManager.Settings.SwipeSensitivity;
            float sign = Mathf.Sign(adjust);
            float value = Mathf.Abs(adjust / 0.5f);
            return 1 + this.MaxSwipeAdjustment * value * sign;
        }
    }

    #endregion

    public float CenterMargin = 20;
    public float MinVerticalSwipeAngle = 10; 
    /// <summary>
    /// Percentages of screen width and height used by the detector's tap zones; of the zone rects
    /// only y and height are read there.
    /// </summary>
    public float TapZoneMinPercentage;
    public Rect TapZoneLeftPercentages = new Rect(0, 0, 35, 90);
    public Rect TapZoneRightPercentages = new Rect(65, 0, 35, 50);
    public float LongTapDuration = 0.5f;

}

[Serializable]
public class DeviceDPI {
    public string Name;
    public Vector2 DPI;
}

[Serializable]
public class ReferenceDPI {
    public string Name;
    public Vector2 DPI;
    public Vector2 MinSwipeLengths = new Vector2(40, 40);
}
