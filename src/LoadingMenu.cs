/*
 * Shows a loading screen. While the game is not fully loaded, the label cycles through the
 * Messages in shuffled order, each shown for a random time within MessageDuration. When already
 * fully loaded, only FullyLoadedPanel is enabled and no messages rotate. Hide stops the rotation,
 * shows "GO!" and delays the real hide: 0.2 s when fully loaded, 0.8 s otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingMenu : MenuBase
{
    public UIPanel FullyLoadedPanel;
    public UIPanel NotFullyLoadedPanel;
    public string[] Messages = new string[]
    {
        "Calculating escape route",
        "Scanning for power cells",
        "Securing vinyl",
        "Fastening seatbelt",
        "Revving engine",
        "Activating powerups",
        "Crossing fingers"
    };
    public UILabel MessageLabel;
    public MinMaxValue MessageDuration;

    private Queue<String> MessageQueue { get; set; }

    public override void RefreshContent() {
        List<String> messages = new List<String>(Messages);
        messages = PopupManager.ShuffleList(messages);
        MessageQueue = new Queue<String>(messages);

        NotFullyLoadedPanel.enabled = !GameManager.IsFullyLoaded;
        FullyLoadedPanel.enabled = GameManager.IsFullyLoaded;

        if (GameManager.IsFullyLoaded == false) {
            StartCoroutine(RotateMessages());
        }
    }

    public override void Hide(bool force) {
        StopAllCoroutines();
        
        Single delay = FullyLoadedPanel.enabled ? 0.2f : 0.8f;
        Invoke("HideDelayed", delay);

        MessageLabel.text = "GO!";
    }

    private void HideDelayed() {
        base.Hide(false);
    }
    
    private IEnumerator RotateMessages() {
        // Stops after the last message, and the label keeps that message until Hide replaces it.
        while (MessageQueue.Count > 0) {
            MessageLabel.text = MessageQueue.Dequeue().ToUpper() + "...";
            yield return new WaitForSeconds(UnityEngine.Random.Range(MessageDuration.MinValue, MessageDuration.MaxValue));
        }
    }
}
