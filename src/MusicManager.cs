/*
 * Plays background music through one AudioSource behind static calls. SetTrack assigns a clip and
 * records it as LastMusicTrack. Play, Stop, Pause and Resume control playback, and FadeIn or
 * FadeOut run FadeAudio toward the mixer's music volume or zero. Each fade first stops every
 * coroutine on this component, so a new fade replaces a running one. Pitch drops with time scale
 * during slow motion and returns to 1 on game init and reset.
 */
#region FOX

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class MusicManager : FoxBase, IResetable
{
	#region Variables

	public AudioSource Music;
	/// <summary>
	/// Pitch at full slow motion; PitchSpan is 1 - MinPitch, which is 0.45 by default.
	/// </summary>
	public float MinPitch = 0.55f;

	private float RefFadeSpeed;

	#endregion

	#region Properties

	private static MusicManager _Current;

	public static MusicManager Current
	{
		get
		{
			if( _Current == null )
			{
				_Current = GetObject<MusicManager>();
			}

			return _Current;
		}
	}

	public static string LastMusicTrackName
	{
		get
		{
			if( LastMusicTrack == null )
			{
				return string.Empty;
			}

			return LastMusicTrack.name;
		}
	}

	public static AudioClip LastMusicTrack { get; private set; }

	public static bool HasChosenAnyTrack
	{
		get
		{
			return !string.IsNullOrEmpty( LastMusicTrackName );
		}
	}

	private float PitchSpan
	{
		get
		{
			return 1f - MinPitch;
		}
	}

	private static float TargetVolume { get; set; }

	private static float FadeDuration { get; set; }

	private float CurrentVolume { get; set; }

	#endregion
	private void Start()
	{
		FadeIn( 0f );
	}


	#region Static Functions

	public static void SetTrack( AudioClip track )
	{
		Current.Music.clip = track;

		// A null track clears LastMusicTrack, which makes HasChosenAnyTrack false.
		if( track != null )
		{
			LastMusicTrack = Current.Music.clip;
		}
		else
		{
			LastMusicTrack = null;
		}
	}

	/// <summary>
	/// rewind stops the source first so Play starts from the beginning; resetVol sets the mixer
	/// volume at once instead of fading to it.
	/// </summary>
	public static void Play( bool rewind, bool resetVol )
	{
		if( rewind )
		{
			Current.Music.Stop();
		}

		if( resetVol )
		{
			Current.Music.volume = SoundMixer.GetVolume( "Music" );
		}

		if( Current.Music.clip != null )
		{
			Current.Music.Play();
		}
	}

	public static void Stop( bool fade )
	{
		if( fade )
		{
			FadeOut( 2.5f, true );
		}
		else
		{
			Current.Music.Stop();
		}
	}

	public static void Pause()
	{
		FadeOut( 0.5f, false );
		// Pauses at once, while the fade just started keeps lowering the paused source's volume.
		Current.Music.Pause();
	}

	public static void Resume()
	{
		FadeIn( 1f );
		Play( false, false );
	}

    public static void SetPitchBasedOnTimeScale()
    {
        // With SlomoSpeed 0.5 and timeScale 0.75, minTimeScale is 0.5 and fac is 0.5, so pitch is
        // 1 - 0.45 * 0.5 = 0.775. Any timeScale of 0.5 or less gives MinPitch.
        float minTimeScale = 1 - PowerupManager.Current.SlomoSpeed;

        float fac = Mathf.Clamp01((1 - Time.timeScale) / minTimeScale);



        Current.Music.pitch = 1 - Current.PitchSpan * fac;
    }

	public static void ResetPitch()
	{
		Current.Music.pitch = 1;
	}


	public static void FadeOut( float dur, bool stopOnFadeDone )
	{
		Current.StopAllCoroutines();
		Current.StartCoroutine( Current.FadeAudio( 0f, dur, stopOnFadeDone ) );
	}

	public static void FadeIn( float dur )
	{
		Current.StopAllCoroutines();
		Current.StartCoroutine( Current.FadeAudio( SoundMixer.GetVolume( "Music" ), dur, false ) );
	}

	#endregion

	#region Coroutines

	private IEnumerator FadeAudio( float target, float duration, bool stopOnFadeOut )
	{
		// step is the volume change per second: positive fades down and negative fades up. Fading
		// from 0.8 to 0 over 2 s gives 0.4 per second.
		float totalDrop = Music.volume - target;
		float step = totalDrop / duration;

		if( step == 0 )
		{
			yield break;
		}

		if( step > 0 )
		{
			while( Music.volume > target )
			{
				// Dividing by the clamped time scale cancels the scaling of deltaTime, so in slow
				// motion the fade still follows real time.
				Music.volume -= step / Mathf.Clamp( Time.timeScale, 0.0001f, 1f ) * Time.deltaTime; 
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			while( Music.volume < target )
			{
				Music.volume -= step / Time.timeScale * Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
		}

		// Snaps to the exact target, because the last step usually overshoots it.
		Music.volume = target;

		if( target == 0f && stopOnFadeOut )
		{
			Music.Stop();
		}
	}

	#endregion


	public void InitializeGame()
	{
		ResetPitch();
	}

	public void ResetGame()
	{
		ResetPitch();
	}
}
