/*
 * Offers the player a paid rescue when a run is about to end, and slows time while the offer
 * stands. InitRescue takes the cost from a queue rebuilt from RescueCosts every game, shows the
 * rescue popup and starts CheckForRescue. That coroutine lowers Time.timeScale toward SlomoSpeed
 * over RescueTime real seconds and ends the game with the pending status if nobody accepted.
 * AcceptRescue either pays and activates the rescue powerup or, when the player can't afford it,
 * stops the countdown and opens the quick store. The store button or the back button then restarts
 * a shorter countdown. State lives in static properties, and the instance is reached through
 * Current.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class RescueManager : FoxBase, IResetable
{
    private static RescueManager _Current;
    /// <summary>
    /// One cost for each rescue in a game, used in order. The last entry repeats for every rescue
    /// after it.
    /// </summary>
    public int[] RescueCosts;

    public float RescueTime = 3f;
    public float SlomoSpeed = 0.001f;
    public event EventHandler RescueStarted;

    public static RescueManager Current
    {
        get
        {
            if(_Current == null)
            {
                _Current = GetObject<RescueManager>();
            }

            return _Current;
        }
    }

    /// <summary>
    /// False while a rescue is offered or running. Release and UT builds also need the player to
    /// have entered more than one track section.
    /// </summary>
    public static bool CanRescue
    {
        get
        {
            if (Rescue.IsActive || IsOfferingRescue)
            {
                return false;
            }

            if(GameManager.Current.IsReleaseBuild || GameManager.Current.IsUTBuild)
            {
                return TrackBuilder.Current.EnteredSections.Count > 1 && Rescues != null && Rescues.Count > 0;
            }
            else
            {
                return Rescues != null && Rescues.Count > 0;
            }                       
        }
    }

    public static bool IsActive { get { return IsOfferingRescue || Rescue.IsActive; } }
    public static GameEndStatus PendingStatus { get; private set; }
    public static bool WasOfferedRescue { get; private set; }
    /// <summary>
    /// Fraction of the offer time left. With RescueTime 3 and 1.5 seconds elapsed, it returns 0.5.
    /// </summary>
    public static float NormalizedRescueRemain { get { return Mathf.Clamp01(1 - ElapsedRescue / Current.RescueTime); } }
    public static int CurrentRescueCost { get; private set; }
    public static bool RescueWasAccepted { get; private set; }

    public static bool IsOfferingRescue { get; private set; }
    public static int GameRescueCount { get; set; }

    private static float ElapsedRescue { get; set; }

    private static Queue<int> Rescues { get; set; }
    private static RescuePopup RescuePopup { get; set; }
    private static PopupBase QuickStorePopup { get; set; }

    private static RescuePowerup Rescue { get; set; }

    #region Build-in methods for monobehaviour

    private void Start()
    {
        RescuePopup = MenuManager.GetMenuByType<RescuePopup>(MenuType.PopupRescue);
        RescuePopup.PopupButtonClicked += RescueButtonClicked;

        QuickStorePopup = MenuManager.GetMenuByType<PopupBase>(MenuType.PopupQuickStore);
        QuickStorePopup.PopupButtonClicked += StoreButtonClicked;

        Rescue = PowerupManager.Current.Rescue;
        MenuManager.Current.BackButtonPressed += new EventHandler(BackButtonPressed);
    }

    private void BackButtonPressed(object sender, EventArgs e)
    {
        // Pressing back while the quick store is open acts like pressing the store's button.
        if(QuickStorePopup.IsVisible)
        {
            StoreButtonClicked(null);
        }
    }

    #endregion

    /// <summary>
    /// With costs [1,2,4], the first rescue costs 1, the second 2, and every later one 4, because
    /// the last cost is only peeked. An empty queue would throw from Peek, and CanRescue reports
    /// false in that case.
    /// </summary>
    public static void InitRescue(GameEndStatus status)
    {
        ElapsedRescue = 0;
        PendingStatus = status;
        WasOfferedRescue = true;
        IsOfferingRescue = true;
        RescueWasAccepted = false;

        if (Rescues.Count > 1)
        {
            CurrentRescueCost = Rescues.Dequeue();
        }
        else
        {
            CurrentRescueCost = Rescues.Peek();
        }

        Player.Current.InitRescue();
        GameCamera.Current.InitCameraShake();
        // AcceptRescue is handed to the popup as its callback.
        RescuePopup.Show(Current.AcceptRescue);

        if (Current.RescueStarted != null)
        {
            Current.RescueStarted(Current, null);
        }

        Current.StartCoroutine(Current.CheckForRescue(0.2f));
    }

    /// <summary>
    /// Runs the countdown. It first clears the acceptance flag so a fresh offer or a return from
    /// the store starts undecided.
    /// </summary>
    private IEnumerator CheckForRescue(float delay)
    {
        RescueWasAccepted = false;
        ElapsedRescue = 0;

        var wasInSelectionMode = false;

        // Selection mode is reset and one frame is allowed to pass before the slowdown starts.
        if (PowerupManager.IsInSelectionMode)
        {
            wasInSelectionMode = true;
            PowerupManager.Current.InitResetSelectionMode();

            yield return new WaitForEndOfFrame();
        }

        if (delay > 0)
        {
            // WaitForSeconds counts scaled time, so multiplying by timeScale keeps the wait near
            // delay real seconds. For example, at scale 0.5 a 0.2 delay waits 0.1 scaled seconds,
            // which is 0.2 real seconds.
            yield return new WaitForSeconds(delay * Time.timeScale);
        }

        if (wasInSelectionMode)
        {
            Time.timeScale = 1;
        }

        // The drop is measured from whatever timeScale is current. Starting at 1 with SlomoSpeed
        // 0.001 and RescueTime 3, the step is about 0.333 per real second.
        var totalDrop = Time.timeScale - SlomoSpeed;
        var step = totalDrop / RescueTime;
        var startTime = Time.realtimeSinceStartup;

        while (Time.timeScale > SlomoSpeed)
        {
            ElapsedRescue = Time.realtimeSinceStartup - startTime;
            // Time.deltaTime is scaled, so dividing by timeScale turns it back into real time.
            // This makes the decline linear in real seconds.
            Time.timeScale -= step / Time.timeScale * Time.deltaTime;

            MusicManager.SetPitchBasedOnTimeScale();

            yield return new WaitForEndOfFrame();
        }

        // The last step can overshoot below the floor, so timeScale is pinned to exactly
        // SlomoSpeed.
        Time.timeScale = SlomoSpeed;

        if (!RescueWasAccepted)
        {
            RejectRescue();
        }
    }

    private void RescueButtonClicked(PopupButton button)
    {
        if (!RescueWasAccepted)
        {
            AcceptRescue();
        }
    }

    public void AcceptRescue()
    {
        // Ignores repeat clicks and calls that come after the offer has ended.
        if (RescueWasAccepted || !IsOfferingRescue)
        {
            return;
        }

        // Set before the affordability check. In the can't-afford path it therefore stays true,
        // which StoreClosedFromBackButton relies on. CheckForRescue clears it when the countdown
        // restarts.
        RescueWasAccepted = true;

        if (CurrencyManager.TryReserveCosts(CurrentRescueCost, false))
        {
            ++GameRescueCount;

            if (GameManager.State == GameState.Paused)
            {
                GameManager.Resume();
            }

            CurrencyManager.ConfirmPurchase(CurrentRescueCost);
            IsOfferingRescue = false;
            PowerupManager.ActivateRescue(PendingStatus);

            // Stops the countdown so it can't reject the rescue that was just bought.
            StopAllCoroutines();
            RescuePopup.Hide();
        }
        else // Player does not have enough gems to rescue
        {
            StopAllCoroutines();

            // Invoke counts scaled time, so this pauses the game about one real second after the
            // store opens, unless StoreButtonClicked cancels it first.
            Invoke("PrepareForStore", 1 * Time.timeScale);
            MusicManager.FadeOut(1, false);
            RescuePopup.SetButtonState(false);

            QuickStorePopup.Show(StoreClosedFromBackButton);
        }
    }

    private void PrepareForStore()
    {
        GameManager.Pause();
    }

    private void StoreButtonClicked(PopupButton button)
    {
        CancelInvoke("PrepareForStore");
        // Lifting timeScale just above the floor lets the countdown loop run again, this time only
        // draining a drop of 0.01 over RescueTime.
        Time.timeScale = SlomoSpeed + 0.01f;
        StartCoroutine(CheckForRescue(0.65f));

        RescuePopup.RefreshContent();
    }

    private void StoreClosedFromBackButton()
    {
        if (!RescueWasAccepted)
        {
            return;
        }

        StoreButtonClicked(null);
    }

    /// <summary>
    /// Restores normal speed and music, closes both popups and ends the game with the status saved
    /// by InitRescue.
    /// </summary>
    private void RejectRescue()
    {
        MusicManager.FadeIn(0.5f);

        IsOfferingRescue = false;
        Time.timeScale = 1;
        RescuePopup.Hide();
        QuickStorePopup.Hide();
        RescueWasAccepted = false;

        GameManager.Current.EndGame(PendingStatus);
    }

    #region IResetable member

    public void InitializeGame()
    {
        GameRescueCount = 0;

        // The cost queue is rebuilt every game, so rescue prices start over from the first entry.
        Rescues = new Queue<int>(RescueCosts);
        WasOfferedRescue = false;
        ElapsedRescue = 0;
    }

    public void ResetGame()
    {
    }

    #endregion
}
