/*
 * Plays the intro camera animation and audio, and a menu music track that runs while the game is
 * paused. StartIntro either plays the intro clip and opens the comics menu, or starts the game
 * directly. It turns AutomaticOn into Disabled, so the automatic intro plays only once. When a
 * game starts, it silences its audio and hides itself five seconds later; on reset it cancels that
 * pending hide and brings the object and its music back.
 */
using System;
using UnityEngine;

public class Intro : FoxBase, IAdvancedResetable
{
	public UnityEngine.AudioSource IntroClip;
	public AudioSource MenuAudio;
	public UnityEngine.AudioSource RustySignAudio;
	public Animation CameraAnimation;
	public Camera IntroCamera;

    private static Intro _Current;
    public static Intro Current {
        get {
            // Unity's bool conversion treats a destroyed object as false, so the lookup runs again
            // after the cached instance is destroyed.
            if(!_Current) {
                _Current = GetObject<Intro>();
            }

            return _Current;
        }
    }

	public void Start() {
	    // Reading Current here caches the instance before other code asks for it.
	    Current.ToString();

		CameraAnimation.Play();
		
		if (GameManager.Current != null) {
            GameManager.Current.GamePaused += GamePaused;
            GameManager.Current.GameResumed += GameResumed;
		}
	}

    void GamePaused(System.Object sender, EventArgs e) {
		MenuAudio.gameObject.active = true;
		MenuAudio.Play();
    }

    void GameResumed(System.Object sender, EventArgs e) {
		MenuAudio.gameObject.active = false;
		MenuAudio.Stop();
    }

    public void StartIntro()
	{
		// If Settings is null, no intro plays and the game starts directly.
		if (GameManager.Settings != null && GameManager.Settings.IntroState != IntroEnabledState.Disabled)
		{
    		this.IntroClip.Play();
			MenuManager.SwitchMenu(MenuType.Comics);

			if (GameManager.Settings.IntroState == IntroEnabledState.AutomaticOn) {
				GameManager.Settings.IntroState = IntroEnabledState.Disabled;
				GameManager.SaveSettings();
			}
		}
		else 
		{
			GameManager.Current.InitGame();
		}
	}

	public void StopAudio()
	{
		this.IntroClip.Stop();
	}

	#region Implement IResetable

	public void InitializeGame() {
		this.IntroClip.Stop();
		MenuAudio.Stop();
		RustySignAudio.Stop();
		IntroCamera.enabled = false;
		Invoke("HideDelayed", 5.0f);
	}
	
	private void HideDelayed() {
		gameObject.SetActiveRecursively(false);
	}
	
	public void InitResurrection(Vector3 position) { }

	public void EndResurrection() {}

	public void PreInit() {}

	public void PostInit() {}

	public void PreReset() {
		this.CancelInvoke();
		
		if (GameManager.LastGameStatus == GameEndStatus.Quit) {
			IntroCamera.enabled = true;
		}

		gameObject.SetActiveRecursively(true);
		MenuAudio.Play();
		RustySignAudio.Play();
	}

	public void ResetGame() {
		IntroCamera.enabled = true;
	}

	public void PostReset() {}

	#endregion
}
