/*
 * Runs the in-game tutorial by showing a queue of messages for each practise section of the track.
 * Entering a section tagged with a practise rebuilds that practise's queue and shows its first
 * message. Each call to TutorialMessageTriggered shows the next message; once the queue is empty
 * it shows the success message, unless a required powerup went unused. Missed speed pads or power
 * cells restart the practise with a resurrection and a fail message. InitializeGame must run
 * before any section is entered, because it builds the dictionaries and subscribes the handlers
 * that ResetGame removes.
 */
using System.Collections.Generic;

using UnityEngine;

using Fox.UI;

public class TutorialManager : FoxBase, IResetable
{
	private static TutorialManager _Current;
	public static TutorialManager Current
	{
		get
		{
			// Looks the instance up once and caches it; later calls reuse the cached object.
			if (_Current == null)
				_Current = FoxBase.GetObject<TutorialManager>();

			return _Current;
		}
	}

	public TutorialSettings Settings;

	private int MessageIndex { get; set; }
	private Dictionary<TutorialPractise, Queue<TutorialMessageComponent>> MessageQueues { get; set; }
	private Dictionary<TutorialPractise, TutoriaComponent> PractiseComponents { get; set; }
	private TutorialPractise CurrentPractise { get; set; }

	private MenuBase HUD { get; set; }
	private TutorialUI UI { get; set; }

	private TutoriaComponent CurrentTutorialMessages { get; set; }

	private WidgetAlpha AlphaFade { get; set; }

	#region Delegates/Events

	public delegate void PractiseChangedHandler(TutorialPractise practise);
	public event PractiseChangedHandler PractiseChanged;

	#endregion

	#region Interface

	private void Start()
	{
		HUD = MenuManager.GetMenuByType<GameHUD>(MenuType.HUD);
		Settings = Settings.Load<TutorialSettings>(Settings);
		UI = TutorialUI.Current;
		// Passing true includes inactive children, since the fade overlay may start hidden; it
		// takes the first WidgetAlpha found.
		AlphaFade = UI.Fade.GetComponentsInChildren<WidgetAlpha>(true)[0];
		Settings.Save();
	}

	public static bool IsActive
	{
		get { return State == TutorialEnabledState.Running; }
	}

	public static bool IsEnabled
	{
		get { return State != TutorialEnabledState.Disabled; }
	}

	public static TutorialEnabledState State
	{
		get
		{
			// With no GameManager or no loaded settings the tutorial counts as Disabled, so
			// IsActive and IsEnabled both return false.
			if (GameManager.Current && GameManager.Settings != null)
				return GameManager.Settings.TutorialState;
			return TutorialEnabledState.Disabled;
		}
		// The setter writes straight into GameManager.Settings, so it needs those settings to be
		// loaded.
		private set { GameManager.Settings.TutorialState = value; }
	}

	public static void StartTutorial()
	{
		State = TutorialEnabledState.Running;
	}

	public static void Disable()
	{
		State = TutorialEnabledState.Disabled;
		// Only Disable saves the settings; StartTutorial and Reenable change the state in memory.
		GameManager.SaveSettings();
	}

	public static void Reenable()
	{
		State = TutorialEnabledState.ManualOn;
	}

	public void PractiseFailed()
	{
		PowerupManager.Resurrect(GameEndStatus.Tutorial);
		UI.ClearMessage();
		// Invoke finds the method by its name as a string, so renaming ShowFailMessage stops the
		// delayed message without any error.
		Invoke("ShowFailMessage", 2f);
		// Refills the queue and drops the first message, which was already shown on section entry.
		// For messages A, B, C the retry queue is B, C.
		MessageQueues[CurrentPractise] = new Queue<TutorialMessageComponent>(CurrentTutorialMessages.Messages);
		MessageQueues[CurrentPractise].Dequeue();
		if (CurrentPractise == TutorialPractise.PowerCell ||
			CurrentPractise == TutorialPractise.Magnet)
			PowerCellManager.ResetCounter();
	}

	private void ShowFailMessage()
	{
		UI.ShowMessage(CurrentTutorialMessages.Failed);
	}

	#endregion

	#region Event Handlers

	private void SectionEntered(TrackSection section)
	{
		if (section.Tutorial == TutorialPractise.None)
			return;

		SpeedHandler.Current.SetSpeedLevel(1);

		MessageIndex = 0;
		CurrentPractise = section.Tutorial;

		// If several entries share a practise, the last one wins.
		foreach (var messages in Settings.Messages)
			if (messages.Practise == CurrentPractise)
				CurrentTutorialMessages = messages;

		// Rebuilt on every entry, so running a section again starts from its first message.
		MessageQueues[CurrentPractise] = new Queue<TutorialMessageComponent>(CurrentTutorialMessages.Messages);

		if (PractiseChanged != null)
			PractiseChanged(CurrentPractise);

		// Only the first message is shown here; TutorialMessageTriggered dequeues the rest.
		UI.ShowMessage(MessageQueues[CurrentPractise].Dequeue());

		if (section.Tutorial == TutorialPractise.Magnet)
			PowerupManager.Current.Magnet.SetState(PowerupBase.PowerupState.Waiting);
		else if (section.Tutorial == TutorialPractise.Invincible)
			PowerupManager.Current.Invincible.SetState(PowerupBase.PowerupState.Waiting);
	}

	private void SectionPassed(TrackSection section)
	{
		// Deactivates at most one powerup, checking the magnet first.
		if (PowerupManager.Current.Magnet.IsActive)
			PowerupManager.Current.Magnet.Deactivate();
		else if (PowerupManager.Current.Invincible.IsActive)
			PowerupManager.Current.Invincible.Deactivate();
	}

	private void TutorialMessageTriggered()
	{
		// An empty queue means every message has been shown, so this trigger decides success or
		// failure.
		bool empty = MessageQueues[CurrentPractise].Count == 0;
		if (empty)
		{
			if (CurrentPractise == TutorialPractise.Invincible &&
				!PowerupManager.GetPowerupUsageState(PowerupType.Invincible))
			{
				PractiseFailed();
				return;
			}
			if (CurrentPractise == TutorialPractise.Magnet &&
				!PowerupManager.GetPowerupUsageState(PowerupType.Magnet))
			{
				PractiseFailed();
				return;
			}
			UI.ShowMessage(CurrentTutorialMessages.Succeeded);
		}
		else
			UI.ShowMessage(MessageQueues[CurrentPractise].Dequeue());
	}

	private void TutorialEndTriggered()
	{
		StartCoroutine(EndScreen());
	}

	#endregion

	#region Coroutines

	private System.Collections.IEnumerator EndScreen()
	{
		// Settings.EndMessages needs at least one entry, because Dequeue on an empty queue throws.
		// The first message is shown before the fade; the rest are shown after the game ends, each
		// for its Duration plus 0.2 seconds.
		var endMessages = new Queue<TutorialMessageComponent>(Settings.EndMessages);
		var msg = endMessages.Dequeue();
		UI.ShowMessage(msg);

		yield return new WaitForSeconds(1f);

		FadeOut();

		// This wait outlasts the one-second fade to black started by FadeOut.
		yield return new WaitForSeconds(1.4f);

		Disable();

		if (ScoreoidManager.HasPlayer)
		{
			ScoreoidManager.Player.DidFinishTutorial = true;
			SKPlayerHandler.SaveEncryptedProfile();
		}

		GameManager.Current.EndGame(GameEndStatus.Tutorial, false);

		while (endMessages.Count > 0)
		{
			msg = endMessages.Dequeue();
			UI.ShowMessage(msg);
			yield return new WaitForSeconds(msg.Duration + 0.2f);
		}

		// Polls every frame until GameManager reports that it has reset.
		while (!GameManager.HasReset)
			yield return new WaitForEndOfFrame();

		HUD.Hide();
		yield return new WaitForSeconds(0.4f);

		FadeIn();
		MenuManager.SwitchMenu(MenuType.Powerups);
	}

	#endregion

	#region Failing state

	private void SpeedPadMissed(SpeedPad pad)
	{
		PractiseFailed();
	}

	private void PowerCellMissed(AreaBase powerCell)
	{
		PractiseFailed();
	}

	#endregion

	#region Blackscreen

	public void FadeOut()
	{
		UI.Fade.SetActiveRecursively(true);
		AlphaFade.alpha = 0f;
		StartCoroutine(FadeBlackScreen(1f, 1f));
	}

	public void FadeIn()
	{
		AlphaFade.alpha = 1f;
		StartCoroutine(FadeBlackScreen(0f, 1f));
	}

	private System.Collections.IEnumerator FadeBlackScreen(float target, float duration)
	{
		// The step is the alpha change per second. FadeOut goes from 0 to 1 over 1 second, so
		// totalDrop is -1 and step is -1, and the else branch raises alpha.
		float totalDrop = AlphaFade.alpha - target;
		float step = totalDrop/duration;
		if (step == 0f) yield break;

		if (step > 0f)
		{
			while (AlphaFade.alpha > target)
			{
				// Dividing by timeScale keeps the fade in real time when the game runs slowed. At
				// a timeScale of 0.5 each frame's step doubles while deltaTime halves. The clamp
				// keeps the divisor from reaching zero.
				AlphaFade.alpha -= (step/Mathf.Clamp(Time.timeScale, 0.0001f, 1f)) *Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			while (AlphaFade.alpha < target)
			{
				AlphaFade.alpha -= (step/Time.timeScale) *Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
		}
		// Snaps to the exact target because the last frame usually overshoots; the overlay is
		// switched off only after fading to transparent.
		AlphaFade.alpha = target;
		if (target == 0f)
			UI.Fade.SetActiveRecursively(false);
	}

	#endregion

	#region IResetable Members

	public void InitializeGame()
	{
		// When the tutorial is not running, nothing is subscribed and the dictionaries are left
		// unchanged.
		if (IsActive)
		{
			PractiseComponents = new Dictionary<TutorialPractise, TutoriaComponent>();
			MessageQueues = new Dictionary<TutorialPractise, Queue<TutorialMessageComponent>>();
			foreach (var practiseMessages in Settings.Messages)
			{
				// Add throws if two entries in Settings.Messages share a practise.
				PractiseComponents.Add(practiseMessages.Practise, practiseMessages);
				MessageQueues.Add(practiseMessages.Practise,
					new Queue<TutorialMessageComponent>(practiseMessages.Messages));
			}

			TrackBuilder.Current.TrackSectionEntered += SectionEntered;
			TrackBuilder.Current.TrackSectionPassed += SectionPassed;
			SpeedHandler.Current.SpeedPadPassed += SpeedPadMissed;
			PowerCellManager.Current.PowerCellMissed += PowerCellMissed;
		}
	}

	public void ResetGame()
	{
		// Unsubscribes unconditionally; in C#, removing a handler that was never added has no
		// effect.
		TrackBuilder.Current.TrackSectionEntered -= SectionEntered;
		TrackBuilder.Current.TrackSectionPassed -= SectionPassed;
		SpeedHandler.Current.SpeedPadPassed -= SpeedPadMissed;
		PowerCellManager.Current.PowerCellMissed -= PowerCellMissed;
	}

	#endregion
}
