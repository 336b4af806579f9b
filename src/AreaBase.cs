using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Defines the basis for areas to trigger an event.
/// </summary>
public class AreaBase : FoxBase, IResetable
{	
	#region Member
	/// <summary>
	/// The function to call on the specified object when the area was triggered.
	/// </summary>
	public string FunctionName;
	
	/// <summary>
	/// The function to call on the specified object when the area was trigger, but the conditions didn't match.
	/// </summary>
	public string FunctionNameOnMiss;
	
	/// <summary>
	/// If true, sends itself as an argument for the function.
	/// </summary>
	public bool SendThisAsParameter;
	
	/// <summary>
	/// The message type.
	/// </summary>
	public AreaMessageType MessageType = AreaMessageType.Send;

	/// <summary>
	/// The message options used by the message type.
	/// </summary>
	public SendMessageOptions MessageOptions;
	
	/// <summary>
	/// The recipient defines the target objet of the called method.
	/// </summary>
	public SendMessageTarget Target;
	
	/// <summary>
	/// The hit action.
	/// </summary>
	public AreaHideType HitAction = AreaHideType.HideAndReenable;
	
	/// <summary>
	/// The time untile reenableing. Works only with AreaHitType.HideAndReenable.
	/// </summary>
	public float ReenableTime = 5f;
	
	/// <summary>
	/// The trigger layer mask.
	/// </summary>
	public LayerMask TriggerMask;
	
	/// <summary>
	/// The index of the item in the current section. -1 is invalid.
	/// </summary>
	public int IndexInSection = -1;
	
	/// <summary>
	/// The index of the item in the current track. -1 is invalid.
	/// </summary>
	public int IndexInTrack { get; set; }
    
	/// <summary>
	/// The index of the lane this item is placed on. -1 is invalid.
	/// </summary>
	public int LaneIndex = -1;
	
	/// <summary>
	/// The sound volume identifier. Used for local sounds.
	/// </summary>
	public string VolumeIdentifier;
	
	/// <summary>
	/// If true, the PLayer's LaneIndex has to match with this instance's LaneIndex to trigger the event.
	/// </summary>
	public bool CheckLaneIndex = true;
	
	/// <summary>
	/// if True, the player needs to collide with the objekt itself. If false, the player collides with this
	/// instance's lane.
	/// </summary>
	public bool IsObstacle;

	/// <summary>
	/// If true, the player collides with all of the lanes when hitting this instance.
	/// </summary>
	public bool IsSectionWide;

	/// <summary>
	/// The device of this area if any.
	/// </summary>
	public Transform SpecialPivot;

	private static GameObject _PlayerObject;

	private static GameObject PlayerObject
	{
		get
		{
            if (_PlayerObject == null)
            {
                _PlayerObject = FoxBase.GetObject<Player>().gameObject;
            }
			return _PlayerObject;
		}
	}

	
	protected virtual object Parameter
	{
		get
		{
			if (SendThisAsParameter)
			{
				return this;
			}
			return null;
		}
	}
    
	/// <summary>
	/// True when the area has been triggered since the last reset.
	/// </summary>
	public virtual bool Triggered { get; set; }
	
	/// <summary>
	/// Returns the correct transform of the object to use for distance measurement etc.
	/// </summary>
	public Transform CenterTransform
	{
		get
		{
			return SpecialPivot != null ? SpecialPivot : transform;
		}
	}
	
	/// <summary>
	/// The cached transform reference to prevent native by-name-access.
	/// </summary>
	public Transform CachedTransform { get; private set; }
	
 	/// <summary>
	/// All child renderers that are enabled.
	/// </summary>
	protected List<Renderer> EnabledRenderers { get; set; }

	private Vector3 InitialLocalPosition { get; set; }
	private Quaternion InitialLocalRotation { get; set; }

	/// <summary>
	/// Defines the hit actions after the area was triggered.
	/// </summary>
	public enum AreaHideType
	{
		Destroy = 0,
		Hide = 1,
		HideAndReenable = 2,
		Nothing = 3,
		Disable = 4,
		HideAndDisable = 5,
	}

	/// <summary>
	/// Defines the type of the message to destribute.
	/// </summary>
	public enum AreaMessageType
	{
		/// <summary>
		/// Broadcast the specified message.
		/// </summary>
		Broadcast = 0,
		/// <summary>
		/// Send the specified message.
		/// </summary>
		Send = 1,
	} 

	/// <summary>
	/// Defines the type of the message to destribute.
	/// </summary>
	public enum SendMessageTarget
	{
		/// <summary>
		/// Sends the message to the current player instance.
		/// </summary>
		Player = 0,
		/// <summary>
		/// Sends the message to the current vehicle instance.
		/// </summary>
		Vehicle = 1,
		/// <summary>
		/// Sends the message to the current game camera instance.
		/// </summary>
		GameCamera = 2,
		/// <summary>
		/// Sends the message to the current tutorial manager instance.
		/// </summary>
		TutorialManager = 3,
		/// <summary>
		/// Sends the message to the current track builder instance.
		/// </summary>
		TrackBuilder = 4,
		/// <summary>
		/// Sends the message to the current outro manager instance.
		/// </summary>
		OutroManager = 5,
	} 
	#endregion

	/// <summary>
	/// Renderers are collected 0.1 s after Start, so EnabledRenderers stays null until then. The
	/// local pose is stored here, and ResetPosition always returns to this pose.
	/// </summary>
	protected virtual void Start()
    {
        Invoke("DelayedInit", .1f);
		
		CachedTransform = transform;
		
		InitialLocalPosition = CachedTransform.localPosition;
		InitialLocalRotation = CachedTransform.localRotation;
    }
    
    protected virtual void DelayedInit()
    {
        EnabledRenderers = new List<Renderer>();

        // Renderers on inactive children are left out. The list is built once, so renderers added
        // later are never hidden or shown.
        foreach(var rend in GetComponentsInChildren<Renderer>(false))
        {
            // Unity's bool check also skips renderers that are already destroyed.
            if(rend)
            {
                EnabledRenderers.Add(rend);
            }
        }
    }
    
    /// <summary>
    /// Entry never checks Triggered, so every entry on a matching lane activates again.
    /// </summary>
    protected virtual void OnTriggerEnter(Collider col)
	{
		if (CheckLaneIndex && !Player.Current.GetLaneHit(LaneIndex, IsObstacle))
		{
			return;
		}

		Activate();
    }

    /// <summary>
    /// Activates the area on exit if it was not triggered yet, or sends the miss message when the lane didn't match.
    /// </summary>
    protected virtual void OnTriggerExit(Collider col)
	{
		// The miss check runs before the Triggered check, so a miss is reported only while the
		// area is still untriggered. If the lane matches only at exit, for example after a lane
		// change inside the zone, the area activates here. Nothing activates while the vehicle is
		// off the track: the reset moves it out of the area the run ended in.
		if (PathFinder.Current.State != PathFinder.PathFinderState.Active)
		{
			return;
		}
		if (!Triggered && CheckLaneIndex && !Player.Current.GetLaneHit(LaneIndex, IsObstacle))
		{
			if (!string.IsNullOrEmpty(FunctionNameOnMiss))
			{
				Send(SendObject, FunctionNameOnMiss);
			}
			return;
		}
		if (Triggered)
		{
			return;
		}
		
		Activate();
	}

    private void Activate()
	{
		// The message goes out before the sound and the hit action, so the receiver still sees
		// this object intact.
		Send(SendObject, FunctionName);

		if (audio != null)
		{
			// The volume is read again on every hit, so mixer changes take effect on the next
			// trigger.
			audio.volume = SoundMixer.GetSoundEffectVolume(VolumeIdentifier);
			audio.Play();
		}

		switch(HitAction)
		{
			case AreaHideType.Destroy:
				// Destroy is deferred until the end of the frame, so Triggered is still set below.
				Destroy(gameObject);
				break;
				
			case AreaHideType.Hide:
				SetRendererState(false);
				break;
				
			// This schedules the re-show and reset, then falls through to Hide. With ReenableTime
			// of 0 or less, the coroutine shows the renderers at once and skips ResetGame. Hide
			// then runs after it, so the area stays hidden and triggered.
			case AreaHideType.HideAndReenable:
				StartCoroutine(SetRendererStateAsync(true, ReenableTime));
				goto case AreaHideType.Hide;
				
			case AreaHideType.Disable:
				collider.enabled = false;
				break;
				
			case AreaHideType.HideAndDisable:
				collider.enabled = false;
				SetRendererState(false);
				break;
				
			case AreaHideType.Nothing:
				// Renderers and collider stay as they are; only the pose and Triggered reset, 2 s
				// later.
				Invoke("ResetGame", 2f);
				break;
				
		}
		
		Triggered = true;
	}

	/// <summary>
	/// Sets the state of all child renderers.
	/// </summary>
	/// <param name='enabled'>
	/// If set to <c>true</c> enable.
	/// </param>
	public void SetRendererState (bool enabled)
	{
		// With no delay the coroutine never yields, so the renderers change before StartCoroutine
		// returns.
		StartCoroutine(SetRendererStateAsync(enabled, 0));
	}
	
	/// <summary>
	/// Sets the renderer state async.
	/// </summary>
	/// <returns>
	/// The renderer state async.
	/// </returns>
	/// <param name='state'>
	/// The new state
	/// </param>
	/// <param name='delay'>
	/// The activation delay.
	/// </param>
	private IEnumerator SetRendererStateAsync(bool state, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		
		foreach (var rend in EnabledRenderers)
		{
            // A renderer destroyed after the list was built throws here; it is skipped so the rest
            // still toggle.
            try
            {
                rend.enabled = state;
            }
            catch (MissingReferenceException) { }
		}
		
		// Only called when state transition included reenabling
		if (delay > 0f)
		{
			// The reset is tied to the delayed re-show, so Triggered clears only once the area is
			// visible again.
			ResetGame();
		}
	}
	
	/// <summary>
	/// Resets to the inital position and rotation.
	/// </summary>
	public void ResetPosition()
	{
		// This needs Start to have run, since CachedTransform is assigned there.
		CachedTransform.localPosition = InitialLocalPosition;
		CachedTransform.localRotation = InitialLocalRotation;
	}
    
	protected void Send (GameObject msgObject, string function)
	{
		switch (MessageType)
		{
			case AreaMessageType.Broadcast:
				// A null Parameter selects the overload without an argument, so receivers then
				// take no parameter.
				if (Parameter != null)
				{
					msgObject.BroadcastMessage(function, Parameter, MessageOptions);
				}
				else
				{
					msgObject.BroadcastMessage(function, MessageOptions);
				}
				break;
				
			case AreaMessageType.Send:
				if (Parameter != null)
				{
					msgObject.SendMessage(function, Parameter, MessageOptions);
				}
				else
				{
					msgObject.SendMessage(function, MessageOptions);
				}
				break;
		}
	}
    
	private GameObject SendObject
	{
		get
		{
			switch (Target)
			{
				case SendMessageTarget.Player:
					return Player.Current.gameObject;
				case SendMessageTarget.GameCamera:
					return GameCamera.Current.gameObject;
				case SendMessageTarget.TutorialManager:
					return TutorialManager.Current.gameObject;
				case SendMessageTarget.TrackBuilder:
					return TrackBuilder.Current.gameObject;
				case SendMessageTarget.OutroManager:
					return OutroManager.Current.gameObject;
				// SendMessageTarget.Vehicle and any unlisted value end up here.
				default:
					return VehicleAnimation.Current.gameObject;
			}
		}
	}
    
	/// <inheritdoc />
    public virtual void InitializeGame()
    {
    }
    
	/// <inheritdoc />
	public virtual void ResetGame()
	{
		// Renderer state is left untouched; a collider switched off by the hit action is switched back on.
		ResetPosition();
		Triggered = false;
		collider.enabled = true;
	}

}
