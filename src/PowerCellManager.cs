/*
 * Tracks the power cells collected in a run and reports hits and misses to listeners. The counters
 * are static so any code can read them through the class, while the thresholds come from the scene
 * instance reached through Current. A hit raises all three collected counters together and fires
 * PowerCellCollected. InitializeGame clears those counters, and ResetGame clears the count of
 * cells available on the track.
 */
using UnityEngine;

public class PowerCellManager : FoxBase, IResetable
{
	private static PowerCellManager _Current;

    #region Constants

    /// <summary>
    /// Cells needed in a normal run. TutorialThreshold applies instead while the tutorial is
    /// active.
    /// </summary>
    public int NormalThreshold = 65;
    public int TutorialThreshold = 8;

    #endregion
    #region Events

    public event PowerCellCollectedEventHandler PowerCellCollected;
    public event PowerCellCollectedEventHandler PowerCellMissed;

    #endregion

    public static PowerCellManager Current
    {
        get
        {
            if (_Current == null)
            {
                _Current = GetObject<PowerCellManager>();
            }

            return _Current;
        }
    }

    public static int TotalPowerCellsAvailable { get; set; }

    /// <summary>
    /// Returns 0 when the track builder wants a single section, the tutorial threshold during the
    /// tutorial, and the normal threshold otherwise.
    /// </summary>
    public static int PowerCellsToCollect 
    {
        get 
        {
            // Never show powercells on ut tracks
            if(TrackBuilder.Current.WantedSectionCount == 1)
            {
                return 0;
            }

            if (TutorialManager.IsActive)
            {
                return Current.TutorialThreshold;
            }
            else
            {
                return Current.NormalThreshold;
            }
        }
    }
    public static int PowerCellsCollected { get; set; }
    public static int ActualPowerCellsCollected { get; set; }
    public static int DisplayedPowerCellsCollected { get; set; }
    /// <summary>
    /// Never negative: with 65 to collect and 70 displayed, the result is clamped to 0.
    /// </summary>
    public static int PowerCellsRemaining { get { return Mathf.Clamp(PowerCellsToCollect - DisplayedPowerCellsCollected, 0, int.MaxValue); } }

    /// <summary>
    /// A fraction of the cells available on the track. It falls back to 0 when none are available,
    /// which avoids dividing by zero.
    /// </summary>
    public static float PowerCellsCollectedPercentage { get { return TotalPowerCellsAvailable > 0 ? (float) DisplayedPowerCellsCollected / (float)TotalPowerCellsAvailable : 0; } }
    /// <summary>
    /// Cells beyond the target. For example, 70 collected against 65 to collect gives 5.
    /// ScoreManager.ApplyBonuses multiplies this by its excess boost multiplier.
    /// </summary>
    public static int PowerCellExcessCount { get { return Mathf.Clamp(ActualPowerCellsCollected - PowerCellsToCollect, 0, int.MaxValue); } }

    #region Built-in methods

    private void Start()
    {
        PowerupManager.GetPowerupByType<BoostPowerup>(PowerupType.Boost).StateChanged += BoostChanged;
    }

    #endregion

    // Event implementation
    private void BoostChanged(PowerupBase powerup, PowerupBase.PowerupState newState)
    {
        if (newState != PowerupBase.PowerupState.Running)
        {
            return;
        }
    }

    private void PowerCellHit(AreaBase powerCell)
    {
        // The three counters rise together here and are cleared together in InitializeGame. Their
        // public setters let other code change one without the others.
        ++ActualPowerCellsCollected;
        ++PowerCellsCollected;
        ++DisplayedPowerCellsCollected;
         
        // The null check skips raising the event when nothing is subscribed.
        if (PowerCellCollected != null)
        {
            PowerCellCollected(powerCell);
        }
    }

    private void PowerCellPassed(AreaBase powerCell)
    {
        if (PowerCellMissed != null)
        {
            PowerCellMissed(powerCell);
        }
    }

    #region IResetable member

    /// <summary>
    /// Static entry point that clears the per-run counters on the scene instance.
    /// </summary>
    public static void ResetCounter()
    {
        Current.InitializeGame();
    }

    #endregion

    #region IResetable Members

    public void InitializeGame()
    {     
        ActualPowerCellsCollected = 0;  // For tutorial and excess powercell points
        DisplayedPowerCellsCollected = 0; // For the boost display
        PowerCellsCollected = 0; // For entering a new mode
    }

    public void ResetGame()
    {
        TotalPowerCellsAvailable = 0; // Will be incremented from track
    }

    #endregion
    #region Delegates and Events

    public delegate void PowerCellCollectedEventHandler(AreaBase powerCell);

    #endregion
}
