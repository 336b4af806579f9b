/*
 * Popup offering a rescue for coins. Refresh shows the cost, starts a coroutine that sets the
 * countdown fill each frame from the rescue manager's normalised remaining time, and enables the
 * button collider.
 */
using UnityEngine;
using System.Collections;

public class RescuePopup : PopupBase {

    public UILabel CoinsLabel;
    public UIFilledSprite Countdown;
    public Collider ButtonCollider;

    public override void RefreshContent() {
        // The n0 format groups thousands and commas become spaces, so 12345 shows as 12 345 where
        // the culture separator is a comma.
        CoinsLabel.text = string.Format("{0:n0}", RescueManager.CurrentRescueCost).Replace(",", " ");
        Countdown.fillAmount = 1;
        StartCoroutine(UpdateCountdown());
        SetButtonState(true);
        
    }

    IEnumerator UpdateCountdown() {
        while (RescueManager.NormalizedRescueRemain > 0) {
            Countdown.fillAmount = RescueManager.NormalizedRescueRemain;
            yield return new WaitForEndOfFrame();
        }
    }

    public void SetButtonState(bool state) {
        ButtonCollider.enabled = state;
    }

}
