using UnityEngine;
using FoxUnityCore;

/// <summary>
/// Holds the track directions to include in and exclude from a rim
/// </summary>
public class RimCreationHelper : FoxBase
{
    #region Fields

    /// <summary>
    /// Both arrays are only read by other code; Start does nothing.
    /// </summary>
    public TrackDirection[] Directions;
    public TrackDirection[] ExcludedDirections;

    #endregion

    #region Methods

    void Start()
    {
    }

    #endregion    
}
