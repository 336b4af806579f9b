/*
 * Plays the car's sound effects in response to the player, speed, power cell, powerup, game and
 * rescue events it subscribes to in Start. Every frame it also updates engine pitch and volume and
 * the danger-speed warning. The IAdvancedResetable hooks start and stop the looping background,
 * engine and helicopter sources, and the pause handlers reuse them, so pausing silences those
 * loops and resuming restarts them. The end-of-run sound is chosen per GameEndStatus, with a
 * default fallback.
 */
using System;
using UnityEngine;

public class VehicleSounds : FoxBase, IAdvancedResetable
{
    /// <summary>
    /// Links an end status to its clip. When several entries share a status, PlayEndSounds uses the
    /// last one.
    /// </summary>
    [Serializable]
    public class DeathSoundComponent
    {
        public GameEndStatus Status;

        public AudioClip Clip;
    }

    /// <summary>
    /// Played when the remaining distance equals DistanceLeft exactly.
    /// </summary>
    [Serializable]
    public class CountdownSoundComponent
    {
        public int DistanceLeft;

        public AudioClip Clip;
    }

    public AudioSource Engine;

    public AudioSource LaneChange;

    public AudioSource Jump;

    public AudioSource JumpImpact;

    public AudioSource Warning;

    public AudioSource Background;

    public AudioSource Music;

    public AudioSource PowerCell;

    public AudioSource SpeedPadFast;

    public AudioSource SpeedPadSlow;

    public AudioSource FireObstacle;

    public AudioSource PowerupActivated;

    public AudioSource Helicopter;

    public AudioSource NearMiss;

    public AudioSource Death;

    public AudioClip DefaultDeathSound;

    public DeathSoundComponent[] DeathSounds;

    public AudioSource DistanceCountdown;

    public CountdownSoundComponent[] DistanceCountdownClips;

    public float PitchChangeSpeed = 1f;

    public float MaxSpeedPadPitch = 2f;

    /// <summary>
    /// With the defaults, each combo step raises the fast pad pitch by (2 - 1) / 5 = 0.2.
    /// </summary>
    public float MaxSpeedPadComboCount = 5f;

    private static VehicleSounds _Current;

    public static float SoundFXVolume
    {
        get;
        set;
    }

    private SpeedHandler Speed
    {
        get;
        set;
    }

    private float CurrentEnginePitch
    {
        get;
        set;
    }

    private bool WasPlayingPowerupSound
    {
        get;
        set;
    }

    public static VehicleSounds Current
    {
        get
        {
            if (_Current == null)
            {
                _Current = GetObject<VehicleSounds>();
            }
            return _Current;
        }
    }

    private void Start()
    {
        Player player = GetObject<Player>();
        player.LaneChanged += LaneChanged;
        player.Jumped += Jumped;
        player.JumpEnded += JumpEnded;
        player.NearMissedObstacle += NearMissed;
        Speed = GetObject<SpeedHandler>();
        Speed.SpeedPadHit += SpeedPadHit;
        PowerCellManager.Current.PowerCellCollected += PowerCellCollected;
        foreach (PowerupBase powerupBase in PowerupManager.Powerups)
        {
            powerupBase.StateChanged += PowerupChanged;
        }
        GameManager.Current.GameEnded += GameEnded;
        GameManager.Current.GamePaused += GamePaused;
        GameManager.Current.GameResumed += GameResumed;
        RescueManager.Current.RescueStarted += RescueStarted;
    }

    /// <summary>
    /// Records whether the powerup clip was playing before stopping it, so GameResumed can restart
    /// it from the beginning.
    /// </summary>
    private void GamePaused(object sender, EventArgs e)
    {
        PreReset();
        WasPlayingPowerupSound = PowerupActivated.isPlaying;
        PowerupActivated.Stop();
    }

    private void GameResumed(object sender, EventArgs e)
    {
        PreInit();
        PostInit();
        if (WasPlayingPowerupSound)
        {
            PowerupActivated.Play();
        }
    }

    /// <summary>
    /// Plays every clip whose distance matches exactly, so duplicate entries each play and a
    /// distance with no entry plays nothing.
    /// </summary>
    public void DistanceToGoChanged(int dist)
    {
        foreach (CountdownSoundComponent countdown in DistanceCountdownClips)
        {
            if (countdown.DistanceLeft == dist)
            {
                DistanceCountdown.PlayOneShot(countdown.Clip);
            }
        }
    }

    public void GameEnded(GameEndStatus status)
    {
        PlayEndSounds(status, false);
    }

    /// <summary>
    /// Falls back to DefaultDeathSound when no status matches. The powerup sound keeps playing
    /// during a resurrection.
    /// </summary>
    private void PlayEndSounds(GameEndStatus status, bool wasRescue)
    {
        AudioClip clip = DefaultDeathSound;
        foreach (DeathSoundComponent deathSound in DeathSounds)
        {
            if (deathSound.Status == status)
            {
                clip = deathSound.Clip;
            }
        }
        Death.clip = clip;
        Death.Play();
        if (!PowerupManager.IsResurrecting)
        {
            PowerupActivated.Stop();
        }
    }

    private void RescueStarted(object sender, EventArgs e)
    {
        PlayEndSounds(RescueManager.PendingStatus, true);
    }

    private void NearMissed(object sender, EventArgs e)
    {
        NearMiss.Play();
    }

    private void PowerupChanged(PowerupBase powerup, PowerupBase.PowerupState newState)
    {
        if (newState != PowerupBase.PowerupState.Running)
        {
            return;
        }
        PowerupActivated.clip = powerup.ActivationClip;
        PowerupActivated.Play();
    }

    private void PowerCellCollected(AreaBase powerCell)
    {
        PowerCell.Play();
    }

    private void SpeedPadHit(SpeedPad pad)
    {
        switch (pad.Mode)
        {
            case SpeedPad.SpeedPadMode.SpeedUp:
                // With the defaults, combo 1 plays at pitch 1 and combo 3 at 1 + 2 × 0.2 = 1.4.
                // Combo 7 would give 2.2, which is clamped to 2.
                float pitchStep = (MaxSpeedPadPitch - 1f) / MaxSpeedPadComboCount;
                SpeedPadFast.pitch = Mathf.Clamp(1f + (ScoreManager.Current.CurrentSpeedPadsComboCount - 1) * pitchStep, 1f, MaxSpeedPadPitch);
                SpeedPadFast.Play();
                break;
            case SpeedPad.SpeedPadMode.SlowDown:
                SpeedPadSlow.Play();
                break;
            case SpeedPad.SpeedPadMode.Minimize:
                // The fire sound is skipped while the player is invincible.
                if (!PowerupManager.PlayerIsInvincible)
                {
                    FireObstacle.Play();
                }
                break;
        }
    }

    private void JumpEnded(object sender, EventArgs e)
    {
        JumpImpact.Play();
    }

    /// <summary>
    /// Engine pitch eases toward the pitch of the current speed level.
    /// </summary>
    private void Update()
    {
        Engine.pitch = Mathf.Lerp(Engine.pitch, Speed.CurrentSpeedLevel.EnginePitch, Time.deltaTime * PitchChangeSpeed);
        // Multiplying by Time.timeScale mutes the engine while time is stopped.
        Engine.volume = SoundMixer.GetVolume("Engine") * Time.timeScale;
        // Starts the warning once its conditions hold. Otherwise a playing warning stops only
        // above the lowest speed level, so at index 0 it keeps playing.
        if (GameManager.State == GameState.Running && Speed.IsOnDangerSpeed && !PowerupManager.PlayerIsInvincible && !Warning.isPlaying)
        {
            Warning.Play();
        }
        else if (Warning.isPlaying && Speed.CurrentSpeedLevelIndex > 0)
        {
            Warning.Stop();
        }
    }

    private void Jumped(object sender, EventArgs e)
    {
        Jump.Play();
    }

    private void LaneChanged(TrackLaneSide side)
    {
        LaneChange.Play();
    }

    /// <summary>
    /// When a rescue was not accepted, the end sound for the last crash status plays now.
    /// </summary>
    public void InitResurrection(Vector3 position)
    {
        if (!RescueManager.RescueWasAccepted)
        {
            GameEnded(PowerupManager.LastCrashStatus);
        }
    }

    public void EndResurrection()
    {
    }

    /// <summary>
    /// GameResumed calls this too, so resuming restarts the background and engine loops.
    /// </summary>
    public void PreInit()
    {
        Background.Play();
        Engine.Play();
    }

    public void PostInit()
    {
        // The helicopter stays silent during a tutorial.
        if (!TutorialManager.IsActive)
        {
            Helicopter.Play();
        }
    }

    /// <summary>
    /// GamePaused reuses this to stop every looping source.
    /// </summary>
    public void PreReset()
    {
        Background.Stop();
        Engine.Stop();
        Helicopter.Stop();
        Warning.Stop();
    }

    public void PostReset()
    {
        Warning.Stop();
    }

    public void InitializeGame()
    {
    }

    public void ResetGame()
    {
        Warning.Stop();
    }
}
