/*
 * Keeps a label showing the coin balance. It reads the current amount shortly after being enabled,
 * and on each balance change it plays a coin sound and counts up or down over half a second.
 */
using System.Collections;
using UnityEngine;

public class UpdateCurrentBalance : FoxBase
{
    public AudioClip CoinsClip;

    private UILabel Label { get; set; }

	private void Awake()
	{
        Label = GetComponent<UILabel>();

        if (CurrencyManager.Current != null)
        {
            CurrencyManager.Current.CoinBalanceChanged += new CurrencyManager.CoinBalanceChangedHandler(CoinsChanged);
        }
	}

	private void OnDestroy()
	{
		if (CurrencyManager.Current != null)
		{
			CurrencyManager.Current.CoinBalanceChanged -= CoinsChanged;
		}
	}

    void OnEnable()
    {
        // Delays the read by 0.1 s; Invoke calls OnEnableDelayed by name.
        Invoke("OnEnableDelayed", 0.1f);
    }

    private void OnEnableDelayed()
    {
        Label.text = CurrencyManager.CurrentAmount.ToString();
    }

    private void CoinsChanged(int oldBalance, int newBalance)
    {
        // No coin sound plays in the first 5 seconds after a level loads or while the object is
        // inactive.
        if (CoinsClip != null && gameObject.active && Time.timeSinceLevelLoad > 5)
        {
            UIAudioSource.PlayClip(CoinsClip, GUIAudioSourceType.Other);
        }
     
        if (gameObject.active)
        {
            StartCoroutine(AnimateDisplayedBalance(oldBalance, newBalance));
        }
        else {
            // Inactive objects cannot start coroutines, so the new balance is written directly.
            Label.text = newBalance.ToString(); 
        }
    }

    IEnumerator AnimateDisplayedBalance(int old, int current)
    {
        var startTime = Time.realtimeSinceStartup;
        var duration = .5f;
        var displayed = old;

        var add = current - old;
        // Gives the change per second; +100 coins over 0.5 s gives 200.
        float step = Mathf.RoundToInt(add / duration);

        float timeScaleBeforeAni = Time.timeScale;
        // A zero time scale makes Time.deltaTime zero and would freeze the count, so a tiny scale
        // is used and zero is restored afterwards.
        if (timeScaleBeforeAni == 0)
        {
            Time.timeScale = 0.00001f;
        } 

        while (Time.realtimeSinceStartup - startTime < duration)
        {
			displayed += Mathf.RoundToInt(step / GameManager.ClampedTimeScale * Time.deltaTime);

			// Clamping keeps the display from passing CurrencyManager.CurrentAmount in the
			// direction of change.
			if(step > 0) {
				displayed = Mathf.Clamp(displayed, 0, CurrencyManager.CurrentAmount);
			} else {
				displayed = Mathf.Clamp(displayed, CurrencyManager.CurrentAmount, int.MaxValue);
			}

            Label.text = displayed.ToString();
            
            yield return new WaitForEndOfFrame();
        }

        Label.text = current.ToString();

        if (timeScaleBeforeAni == 0)
        {
            Time.timeScale = 0;
        }
    }
}
