/*
 * Runs the end-of-track outro. SectionsLoaded finds the barrier door animation and gives camera
 * change triggers their OutroCam transforms, then listens for sections; entering an End section
 * plays a spoken warning once. InitOutro starts OutroFlow, and BarrierReached either ends a failed
 * run through StartEndScreen or plays the explosion and the barrier animation. PlayLastSong swaps
 * in the outro version of the last track and schedules StartEndScreen. On success, EndJumpFlow
 * fades the audio listener, shows the end screen, ends the game, and then restores the cameras and
 * the music track. ResetGame cancels pending work and restores the camera's far clip plane.
 */
#region FOX

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class OutroManager : FoxBase, IResetable
{

	/// <summary>
	/// Links a normal track to its outro version; PlayLastSong matches them by clip name.
	/// </summary>
	[System.Serializable]
	public class OutroClipComponent
	{
		public AudioClip ParentMusic;
		public AudioClip OutroVersion;
	}

	#region Variables

	public OutroClipComponent[] OutroMusic;

	/// <summary>
	/// FadeOutDuration is the real-time listener fade in EndJumpFlow, with the end screen at its
	/// midpoint; CamToEndDuration is the wait from PlayLastSong to StartEndScreen.
	/// </summary>
	public float FadeOutDuration = 5;
	public float CamToEndDuration = 7.6f;

	public AudioSource ExplosionSource;
	public AudioSource BoostSource;
	public AudioSource SpeakerSource;

	public AudioClip ObstacleDetectedClip;
	public AudioClip InsufficientPowerClip;
	public AudioClip EngageMaximumPowerClip;

	#endregion

	#region Properties

	private static OutroManager _Current;

	public static OutroManager Current
	{
		get
		{
			if( _Current == null )
			{
				_Current = GetObject<OutroManager>();
			}

			return _Current;
		}
	}

	private Animation BarrierAnimation { get; set; }
	private GameEndStatus EndStatus { get; set; }
	private GameHUD HUD { get; set; }

	private Transform GameCamTransform { get; set; }
	private float InitialFarClip { get; set; }
	private bool OutroPrepared { get; set; }

	#endregion

	private void Awake()
	{
		GameManager.Current.SectionsLoaded +=
			SectionsLoaded;
	}

	
	private void Start()
	{
		Player.Current.BarrierReached += BarrierReached;

		InitialFarClip = GameCamera.Current.AttachedCamera.farClipPlane;

		HUD = MenuManager.GetMenuByType<GameHUD>( MenuType.HUD );

		GameCamTransform = GameCamera.Current.AttachedCamera.transform;
	}


	#region Coroutines

	private void SectionsLoaded( object sender, System.EventArgs e )
	{
		// The barrier animation is optional, and every later use checks it for null.
		if( GameObject.Find( "barrierDoor" ) != null )
		{
			BarrierAnimation = GameObject.Find( "barrierDoor" ).animation;
		}
		else
		{
			Debug.LogWarning( "No barrier animation found" );
		}

		Dictionary<OutroCamView, Transform> cams = new Dictionary<OutroCamView, Transform>();

		OutroCam[] outroCams = GetObjects<OutroCam>();

		foreach( OutroCam cam in outroCams )
		{
			// Two OutroCams with the same View make Dictionary.Add throw.
			cams.Add( cam.View, cam.transform );
		}

		CameraChangeTrigger[] triggers = GetObjects<CameraChangeTrigger>();

		foreach( CameraChangeTrigger trigger in triggers )
		{

			// A trigger with an outro view has its own or its parent's camera disabled, and gets
			// the matching OutroCam transform if one exists.
			if( trigger.OutroView != OutroCamView.none )
			{
				if( trigger.camera != null )
				{
					trigger.camera.enabled = false;
				}
				else if( trigger.transform.parent.camera != null )
				{
					trigger.transform.parent.camera.enabled = false;
				}
				 

				if( cams.ContainsKey( trigger.OutroView ) )
				{
					trigger.RefCameraTransform = cams[trigger.OutroView];
				}
			}
		}

        TrackBuilder.Current.TrackSectionEntered += SectionEntered;
	}

    private void SectionEntered(TrackSection section)
    {
        if (section.Level == TrackSection.TrackSectionLevel.End)
        {
            // OutroPrepared limits the warning to one per game until InitializeGame clears it.
            if (!OutroPrepared)
            {
                PrepareOutro();
            }
            
        }
    }

    private void PrepareOutro()
    {
        OutroPrepared = true;
        SpeakerSource.PlayOneShot(ObstacleDetectedClip);
    }

    public void InitOutro( GameEndStatus status )
	{
		EndStatus = status;

		StartCoroutine( OutroFlow() );


		// ResetGame restores the far clip plane from InitialFarClip, which Start captured.
		GameCamera.Current.AttachedCamera.farClipPlane = 200;


		PowerupManager.DisableAllPowerups();

		PathFinder.Current.MoveToLane( 2 );
	}

	/// <summary>
	/// Timeline: the boost button at 0.25 s, the announcement at 2.25 s, and at 5.25 s a 2 s music
	/// fade plus an automatic boost if the player is not boosting yet.
	/// </summary>
	private IEnumerator OutroFlow()
	{
		yield return new WaitForSeconds( 0.25f );

		HUD.ShowBoostButton();

		yield return new WaitForSeconds( 2f );

		SpeakerSource.PlayOneShot( EngageMaximumPowerClip );

		yield return new WaitForSeconds( 3f );

		MusicManager.FadeOut( 2, false );

		if( !SpeedHandler.Current.IsOnBoostLevel )
		{
			HUD.BoostActivated();
		}
	}

	private void BarrierReached( object sender, System.EventArgs e )
	{
		// A failed run gets the announcement and an immediate end; otherwise this only plays the
		// explosion and the door and hides the HUD.
		if( EndStatus == GameEndStatus.BarrierFail )
		{
			SpeakerSource.PlayOneShot( InsufficientPowerClip );

			StartEndScreen();
		}
		else
		{

			ExplosionSource.Play();

			if( BarrierAnimation != null )
			{
				BarrierAnimation.Play();
			}

			HUD.Hide();
		}
	}

	private void PlayBarrierAnimationDelayed()
	{
	}

	public void PlayBoostClip()
	{
		BoostSource.Play();
	}

	#endregion

	public void PlayLastSong()
	{
        MusicManager.FadeIn(0.5f);

        // get accurate track for outro, start playing
        if (MusicManager.HasChosenAnyTrack)
		{
			foreach( OutroClipComponent clipComponent in OutroMusic )
			{
				// The first name match wins, and no match leaves the current clip playing. Writing
				// the clip directly leaves LastMusicTrack unchanged, so EndJumpFlow can restore
				// the track.
				if (clipComponent.ParentMusic.name == MusicManager.LastMusicTrackName )
				{
					MusicManager.Current.Music.clip = clipComponent.OutroVersion;
					MusicManager.Play( true, false );
					break;
				}
			}
		}

		ResetBarrierAnimation();

		// ResetGame's CancelInvoke cancels this pending call.
		Invoke( "StartEndScreen", CamToEndDuration );
	}

	private void StartEndScreen()
	{
		ResetBarrierAnimation();

		if( EndStatus == GameEndStatus.BarrierFail )
		{
			ExplosionSource.Stop();
			BoostSource.Stop();

			GameManager.Current.EndGame( EndStatus );
		}
		else
		{
			StartCoroutine( EndJumpFlow() );
		}
	}

	private IEnumerator EndJumpFlow()
	{
		// Records the cameras that were on, turns every camera off, and lets only this object's
		// camera render.
		List<Camera> enabledCameras = new List<Camera>();

		foreach( Camera cam in Camera.allCameras )
		{
			if( cam.enabled )
			{
				enabledCameras.Add( cam );
			}

			cam.enabled = false;
		}

		GameCamera.Current.AttachedCamera.enabled = false;

		base.camera.enabled = true;

		HUD.Hide();


		float startTime = Time.realtimeSinceStartup;

		// fade audio listener
		float totalDrop = AudioListener.volume;
		// With listener volume 1 and FadeOutDuration 5, step is 0.2 per second, so the end screen
		// appears at 2.5 s at about half volume. The loops use realtimeSinceStartup, which time
		// scale does not affect.
		float step = totalDrop / FadeOutDuration;

		while( Time.realtimeSinceStartup - startTime < FadeOutDuration / 2f )
		{
			AudioListener.volume -= step / Time.timeScale * Time.deltaTime;
			
			yield return new WaitForEndOfFrame();
		}

		MenuManager.SwitchMenu( MenuType.EndScreen );
		UICamera.currentCamera.enabled = true;


		while( Time.realtimeSinceStartup - startTime < FadeOutDuration )
		{
			AudioListener.volume -= step / Time.timeScale * Time.deltaTime;

			yield return new WaitForEndOfFrame();
		}

		ExplosionSource.Stop();
		BoostSource.Stop();

		yield return new WaitForSeconds( 3 );

		// reset audio listener volume
		AudioListener.volume = 1;

		// end game
		GameManager.Current.EndGame( EndStatus );

		yield return new WaitForSeconds( 2 );

		// Turns the recorded cameras back on.
		foreach( Camera cam in enabledCameras )
		{
			cam.enabled = true;
		}

		base.camera.enabled = false;

		Time.timeScale = 1;

		// reset chosen track, in case it has been changed to outro version
		if( MusicManager.HasChosenAnyTrack )
		{
			// Restores the remembered track in place of the outro clip that PlayLastSong assigned.
			MusicManager.SetTrack( MusicManager.LastMusicTrack );
		}
	}

	#region Reset

	public void InitializeGame()
	{
		OutroPrepared = false;
	}

	void ResetBarrierAnimation()
	{
		if( BarrierAnimation == null )
		{
			return;
		}

		BarrierAnimation.Stop();

		// Sampling each state at time 0 while it is enabled poses the door at its first frame
		// before the state is disabled again.
		foreach( AnimationState state in BarrierAnimation )
		{
			state.enabled = true;
			state.normalizedTime = 0;
			BarrierAnimation.Sample();
			state.enabled = false;
		}

		BarrierAnimation.Play();
		BarrierAnimation.Stop();
	}

	public void ResetGame()
	{
		// Cancels a pending StartEndScreen and any running OutroFlow or EndJumpFlow.
		CancelInvoke();

		StopAllCoroutines();

		BoostSource.Stop();

		GameCamera.Current.AttachedCamera.farClipPlane = InitialFarClip;
	}

	#endregion
}
