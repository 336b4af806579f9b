/*
 * Runs an on-screen countdown. startCounter shows this object and its alpha panel, then a
 * coroutine steps from CountDownFrom down to zero, changing the digit sprite, replaying the
 * animation and beeping on 3, 2 and 1. At zero it plays the start clip, sets canStart and calls
 * ResetCounter, which hides the panel and object and clears the counting flag.
 */
using System.Collections;
using UnityEngine;

public class Counter : MonoBehaviour
{
	public bool canStart;

	public AudioSource AudioPlayer;

	public AudioClip BipCount;

	public AudioClip BipStart;

	private bool _isCounting;

	public float CountDownFrom = 3f;

	public UISprite Sprite;

	public Animation CountAnimation;

	private UIPanelAlpha AlphaPanel;
	
	private void Start()
	{
	}

	public void startCounter()
	{
		if (CountDownFrom > 0f)
		{
			NGUITools.SetActive(base.gameObject, true);
			if (AlphaPanel == null)
			{
				// Looked up once and cached. It takes the first UIPanelAlpha under the parent,
				// inactive ones included, and throws if there is none.
				AlphaPanel = base.transform.parent.gameObject.GetComponentsInChildren<UIPanelAlpha> (true) [0];
			}
			AlphaPanel.alpha = 1f;
			CountDown();
		}
	}

	private void CountDown()
	{
		// This guard stops a second call from starting another coroutine while one is already
		// running.
		if (!_isCounting)
		{
			StartCoroutine(Wait());
		}
	}

	private IEnumerator Wait()
	{
		_isCounting = true;
		float i = CountDownFrom;
		while (i >= 0f)
		{
			// These are exact float comparisons, so only whole values of CountDownFrom reach these
			// branches. Starting from 3, the sprites go countDown03, countDown02, countDown01.
			if (i == 3f || i == 2f || i == 1f)
			{
				Sprite.spriteName = "countDown0" + i;
				Sprite.MakePixelPerfect();
				this.CountAnimation.Stop();
				foreach (AnimationState state in this.CountAnimation)
				{
					state.normalizedTime = 0;
					// Animation speed is the inverse of the time scale: 0.5 gives speed 2. The
					// clamp keeps the divisor above zero.
					state.normalizedSpeed = 1 / Mathf.Clamp(Time.timeScale, 0.00001f, float.MaxValue);
				}
				this.CountAnimation.Play();

				PlayAudio(BipCount);
			}
			else if (i == 0f)
			{
				PlayAudio(BipStart);
				this.canStart = true;
				Sprite.spriteName = "countDown03";
				Sprite.MakePixelPerfect();
				PlayAudio(BipStart);
				ResetCounter();
			}

			yield return new WaitForSeconds(1F*(Time.timeScale));
			i--;
		}
	}

	public void ResetCounter()
	{
		StopCoroutine("Wait");
		if (AlphaPanel != null)
		{
			AlphaPanel.alpha = 0f;
		}
		_isCounting = false;
		NGUITools.SetActive(base.gameObject, false);
	}
	
	private void PlayAudio(AudioClip Clip)
	{
		AudioPlayer.clip = Clip;
		AudioPlayer.loop = false;
		AudioPlayer.Play ();
	}
}
