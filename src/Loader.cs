/*
 * Shows a loading screen while scene 1 loads, filling a progress bar that moves smoothly. With a
 * saved load time, progress is estimated from elapsed time divided by that time, rounded up to
 * full at 0.9; for example, 9 s of a 10 s estimate shows full. On disable, the saved time becomes
 * the mean of the old estimate and this load, so 10 s and 6 s save 8 s.
 */
using System;
using UnityEngine;
using System.Collections;

public class Loader : FoxBase
{
	#region Fields

	public UIFilledSprite ProgressBar;

	public UIPanel FirstPanel;
	public UIPanel[] RotationPanels;

	#endregion

	#region Properties

	private AsyncOperation Progress { get; set; }

	private string PrefsKey { get { return "LastLoadTime"; } }
	private float LastLoadTime { get; set; }

	private float CurrentProgress {
		get {
			if (Progress != null && Progress.isDone)
				return 1;

			if (LastLoadTime > 0) {
				float prg = Mathf.Clamp01(Time.timeSinceLevelLoad / LastLoadTime);
				if (prg >= 0.9f) 
					prg = 1;
				return prg;
			}
			else if (Progress != null) {
				return Progress.progress;
			}
			return 0;
		}
	}

	private float DisplayedProgress { get; set; }	

	#endregion

	#region MonoBehaviour	

	private void Start() {
		// Prefs without the device ID key are wiped before anything is read.
		if (!PlayerPrefs.HasKey("UniqueDeviceID")) {
			PlayerPrefs.DeleteAll();
		}

		foreach(UIPanel panel in RotationPanels)
			panel.enabled = false;

		Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.High;
		Invoke("DelayedStart", 1);

		NGUITools.Broadcast("MakePixelPerfect");

		if (PlayerPrefs.HasKey(PrefsKey)) {
			LastLoadTime = PlayerPrefs.GetFloat(PrefsKey);
			// Returning players get a random rotation panel, and first launches get FirstPanel.
			RotationPanels[UnityEngine.Random.Range(0, RotationPanels.Length)].enabled = true;
		}
		else {
			LastLoadTime = -1;
			FirstPanel.enabled = true;
		}
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	private void DelayedStart() {
		StartCoroutine(LoadSections());
	}

	private float RefSpeed;
	private void FixedUpdate() {
		// Past 0.98, the whole loading UI root is destroyed and updates stop.
		if (DisplayedProgress > 0.98f) {
			Destroy(ProgressBar.gameObject.transform.root.gameObject);
			this.enabled = false;
			return;
		}

		DisplayedProgress = Mathf.SmoothDamp(DisplayedProgress, CurrentProgress, ref RefSpeed, 0.3f);
		ProgressBar.fillAmount = DisplayedProgress;
	}

	private IEnumerator LoadSections() {
		Progress = Application.LoadLevelAsync(1);
		yield return Progress;
	}

    private void OnDisable() {
		float timeToSave = Time.timeSinceLevelLoad;
		if (LastLoadTime > 0) {
			timeToSave = (Time.timeSinceLevelLoad + LastLoadTime) / 2;
		}

		PlayerPrefs.SetFloat(PrefsKey, timeToSave);
    }

    #endregion
}
