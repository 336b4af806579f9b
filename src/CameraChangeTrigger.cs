using UnityEngine;
using TempestVisualization;

/// <summary>
/// This trigger will change the camera mode for the player. It can change its settings and even set the camera focus
/// onto a transform, if desired
/// </summary>
public class CameraChangeTrigger : AreaBase
{
    #region Fields
    /// <summary>
    /// How fast the camera moves between the different settings
    /// </summary>
    public CameraSettingsBlendMode Mode;

    /// <summary>
    /// The duration for the camera to stay in this position; -1 equals: until another camera state is reached
    /// </summary>
    public float Duration = -1;

    /// <summary>
    /// The new parent for player and companion
    /// </summary>
    public Transform VehicleParent;

    /// <summary>
    /// The animation that is being played at trigger time
    /// </summary>
    public Animation ParentAnimation;

    /// <summary>
    /// If and where to set the player to - if anywhere
    /// </summary>
    public OutroCamView OutroView = OutroCamView.none;

    /// <summary>
    /// The settings for the camera to go into if this trigger is hit
    /// </summary>
    public CameraSettings Settings;

    #endregion

    #region Properties

    /// <summary>
    /// Get/ set the transform whose forward vector counts as camera forward, in case this trigger changes a camera 
    /// state that requires it - i.e. below ground or 1st person with collisions
    /// </summary>
    public Transform RefCameraTransform { get; set; }

    #endregion
}
