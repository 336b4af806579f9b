using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// A base for all powerup classes.
/// </summary>
public class PowerupBase : FoxBase, IPurchasableContent, IResetable
{
	/// <summary>
	/// Defines possible ways of using the powerup.
	/// </summary>
	public enum PowerupUsageMode
	{
		/// <summary>
		/// Power up is disabled after first use.
		/// </summary>
		SingleUse,
		/// <summary>
		/// Power up can be used an unlimited number of times.
		/// </summary>
		MultipleUse,
		/// <summary>
		/// Power up is available during the entire race, but very long time.
		/// </summary>
		CompleteRace
	}

	/// <summary>
	/// Defines ways to activate a powerup.
	/// </summary>
	public enum PowerupActivationMode
	{
		/// <summary>
		/// Power up is activated when player starts the run.
		/// </summary>
		OnStart,
		/// <summary>
		/// User determines when to activate the powerup.
		/// </summary>
		OnUserAction,
		/// <summary>
		/// Activates upon player death, instantly prolonging the life.
		/// </summary>
		OnDeath
	}

	/// <summary>
	/// Running is fixed at 2, so Waiting = 0, FinisingUp = 3, Ended = 4 and Disabled = 5.
	/// </summary>
	public enum PowerupState
	{
		Waiting,
		Running = 2,
		FinisingUp,
		Ended,
		Disabled
	}

	/// <summary>
	/// Gets a value indicating whether this PURCHASABLE is available on this device.
	/// </summary>
	public enum PowerupAvailability
	{
		/// <summary>
		/// Product hasn't been purchased yet.
		/// </summary>
		Available = 0,	
		/// <summary>
		/// Product has been purchased but hasn't been activated or consumed yet.
		/// </summary>
		Disabled,
		/// <summary>
		/// Items that can be purchased multiple times.
		/// </summary>
		Permanent,
	}

	/// <summary>
	/// Defines type of this Powerup.
	/// DEPRECATED: so far not used or implemented
	/// </summary>
	public PowerupType Type;

	/// <summary>
	/// Describes how this powerup can be used, in general.
	/// </summary>
	public PowerupUsageMode Usage;

	/// <summary>
	/// Defines when to activate the powerup.
	/// </summary>
	public PowerupActivationMode Activation;

	/// <summary>
	/// Duration over which the powerup is active.
	/// </summary>
	public float Duration = 10.0f;
	/// <summary>
	/// Duration of the animation, when the powerup is not active yet, but
	/// is finishing up to getting back to the initial state.
	/// </summary>
	public float FinishUpDuration = 5.0f;
	/// <summary>
	/// Delay in seconds to activate this powerup.
	/// </summary>
	public float ActivationDelay = 1.5f;

	/// <summary>
	/// If true - makes the player invincible (no damage received).
	/// </summary>
	public bool MakesPlayerInvincible = false;	
	/// <summary>
	/// The key to use on Computers to activate the powerup.
	/// </summary>
	public KeyCode DebugKey = KeyCode.M;
	public bool DebugReEnable = false;

	/// <summary>
	/// A sound to be played ONCE when activating the powerup.
	/// </summary>
	public AudioClip ActivationClip;

	public event PowerupStateChangedEventHandler StateChanged;
	public delegate void PowerupStateChangedEventHandler(PowerupBase powerup, PowerupState newState);

	public string StoreItemID = "android.test.purchased";
	public PowerupAvailability Availability;

	/// <summary>
	/// Gets a value indicating whether this powerup is currently active.
	/// </summary>
	public bool IsActive
	{
		get
		{
			// Both Running and FinisingUp count as active, so effects keep running during the
			// flashing phase.
			return State == PowerupState.Running || State == PowerupState.FinisingUp;
		}
	}

	/// <summary>
	/// Gets the state of this powerup.
	/// </summary>
	public PowerupState State
	{
		get;
		private set;
	}

	/// <summary>
	/// Gets normalized elapsed time in range 0 to 1.
	/// </summary>
	public float ElapsedTimeNormalized
	{
		get
		{
			// With Duration 10 and 4 s elapsed this gives 0.4. It stays 1 after Duration has
			// passed.
			return Mathf.Clamp01((Time.time-this.StartTime)/this.Duration);
		}
	}

	/// <summary>
	/// Gets the point in time when the current session has started.
	/// </summary>
	private float StartTime
	{
		get;
		set;
	}

	#region Functions

	/// <summary>
	/// Activates the powerup and starts ending it according to the <see cref="PowerupUsageMode"/> setting.
	/// </summary>
	public virtual void Activate()
	{
		// CompleteRace schedules no timers and stays Running until Deactivate is called.
		switch(Usage)
		{
			case PowerupUsageMode.SingleUse:
			case PowerupUsageMode.MultipleUse:
				// Cancelling first makes a reactivation restart the timers instead of stacking a
				// second set.
				base.CancelInvoke("Deactivate");
				base.CancelInvoke("FinishUp");
				// With the defaults 10 and 5, FinishUp fires at 5 s and Deactivate at 10 s. If
				// FinishUpDuration ≥ Duration, FinishUp fires after 0.1 s.
				var timeToFinish = Mathf.Clamp(Duration-FinishUpDuration, 0.1f, float.MaxValue);
				base.Invoke("FinishUp", timeToFinish);
				base.Invoke("Deactivate", Duration);
				break;
		}
		
		// Enabling lets the subclass Update and LateUpdate run.
		base.enabled = true;
		// Set before SetState, so StateChanged handlers see this session's StartTime.
		StartTime = Time.time;
		SetState(PowerupState.Running);
	}

	/// <summary>
	/// Changes the state of the powerup to semi-enabled so that animations can play when shutting down.
	/// </summary>
	public virtual void FinishUp()
	{
		 SetState(PowerupState.FinisingUp);
	}
	
	/// <summary>
	/// Deactivates the powerup permanently.
	/// </summary>
	public virtual void Deactivate()
	{
		// cancel self-deactivate methods, otherwise the method will run twice,
		// if Deactivate() called from outside, and the sequence isn't interrupted
		switch(Usage)
		{
			case PowerupUsageMode.SingleUse:
			case PowerupUsageMode.MultipleUse:
				base.CancelInvoke("FinishUp");
				base.CancelInvoke("Deactivate");
				break;
		}		
		base.enabled = false;
		SetState(PowerupState.Ended);
	}
	
	/// <summary>
	/// Changes the <see cref="State"/> property of this powerup and if it has changed, raises the <see cref="StateChanged"/> event.
	/// </summary>
	/// <param name="state"></param>
	public void SetState(PowerupState state)
	{
		// The event fires only on an actual change, so repeating a state raises nothing.
		if(state != State)
		{
			State = state;
			if(StateChanged != null) StateChanged(this, state);
		}
	}

	public virtual void InitializeGame()
	{				
		base.enabled = false;
		
		// Only Available and Permanent powerups take part in a game. Disabled ones go to the
		// Disabled state.
		switch(Availability)
		{
			case PowerupAvailability.Available:
			case PowerupAvailability.Permanent:	
				switch(Activation)
				{
					case PowerupActivationMode.OnStart:
						base.StartCoroutine(this.ActivateOnStart());
						break;
					default:
						SetState(PowerupState.Waiting);
						break;
				}
				break;
			
			default:
				SetState(PowerupState.Disabled);
				break;
		}
	}
	
	public virtual void ResetGame()
	{
		// Cancels every pending Invoke on this component, not only the timers.
		base.CancelInvoke();
		
		// Deactivate raises Ended, then Disabled is raised, so listeners get two events.
		Deactivate();
		SetState(PowerupState.Disabled);
		
		// A non-permanent powerup falls back to Disabled after one game, so InitializeGame leaves
		// it unused until bought again.
		if(this.Availability != PowerupAvailability.Permanent)
			Availability = PowerupAvailability.Disabled;
	}
	
	/// <summary>
	/// Waits until game camera stops running, and then waits a certain amount of time to enable the power up.
	/// </summary>
	/// <returns></returns>
	private IEnumerator ActivateOnStart()
	{
		// Polls once per frame until the intro camera finishes.
		while(GameCamera.Current.IntroCamRunning)
			yield return new WaitForEndOfFrame();
		
		yield return new WaitForSeconds(ActivationDelay);
		
		// No activation if the game ended during the wait.
		if(GameManager.State != GameState.GameOver)
			Activate();
	}
	
	#region Purchasable Members
	
	public void BindToItem()
	{
		// An unknown StoreItemID subscribes nothing. Each call adds another handler.
		if(StoreManager.Items.ContainsKey(this.StoreItemID))
			StoreManager.Items[this.StoreItemID].PurchaseConfirmed += new StoreItem.PurchaseConfirmedHandler(this.MegaPowerupPurchaseConfirmed);
	}

	private void MegaPowerupPurchaseConfirmed(StoreItem item, bool isVerified)
	{
		// Unverified purchases leave Availability unchanged.
		if(!isVerified)
			return;
		
		// Permanent is kept by ResetGame, so the powerup stays available for later games.
		this.Availability = PowerupAvailability.Permanent;
	}
	#endregion
	#endregion
}
