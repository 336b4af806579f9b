using UnityEngine;

/// <summary>
/// When stepped onto, this gameObject will speed up the player by a predefined amount
/// </summary>
public class SpeedPad : AreaBase 
{
    #region Fields

    /// <summary>
    /// Set to SlowDown, SpeedUp, Minimize or Maximize
    /// </summary>
    public enum SpeedPadMode
    {
        /// <summary>
        /// Lessens the player's movement speed
        /// </summary>
        SlowDown = -1,

        /// <summary>
        /// Increases the player's movement speed
        /// </summary>
        SpeedUp = 1,

        /// <summary>
        /// Gets the player really slow! Watch out for this!
        /// </summary>
        Minimize = - 10,

        /// <summary>
        /// Greatly increases the player's movement speed
        /// </summary>
        Maximize = 10
    }

    /// <summary>
    /// The mode of this pad, set by the level designers in-level
    /// </summary>
    public SpeedPadMode Mode = SpeedPadMode.SpeedUp;

    #endregion    
}
