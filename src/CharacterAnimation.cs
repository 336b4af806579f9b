/*
 * Drives the HUD character portrait and its noise overlay. InitializeGame shows a random default
 * portrait that keeps picking a new one on a random timer, starts the wobble animation and, three
 * seconds later, starts a coroutine that cycles the noise sprites. Player events interrupt that
 * cycle: a jump or a near miss swaps in the sex-specific special portrait for a fixed time, and
 * landing brings back a default portrait at once. ResetGame stops every pending invoke, the noise
 * coroutine and the wobble.
 */
using System.Collections;
using UnityEngine;

public class CharacterAnimation : FoxBase
{
    #region Inspector variables

    public Animation CharacterWobbleAnimation;
    public UISprite CharacterSprite;
    public UISprite NoiseSprite;

    public string MaleSpecialChar = "hud_userMale";
    public string[] MaleDefaultChars = {"hud_userMale02", "hud_userMale03"};

    public string FemaleSpecialChar = "hud_userMale03";
    public string[] FemaleDefaultChars = {"hud_userMale02", "hud_userMale"};

    public MinMaxValue DefaultCharRandomRange = new MinMaxValue(5, 10);

    public string[] Noises =
    {
        "noise0",
        "noise02",
    };

    public float NoiseDuration = 0.1f;

    #endregion

    #region Variables

    /// <summary>
    /// Filled on the first read of Current through GetObject and reused by every later read.
    /// </summary>
    private static CharacterAnimation _Current;

    private string CurrentSpecialChar
    {
        get
        {
            // Any sex value other than the two handled here falls back to the male portrait;
            // CurrentDefaultChars does the same.
            switch (GameManager.CurrentSex)
            {
                case PlayerSex.Male:
                    return this.MaleSpecialChar;
                case PlayerSex.Female:
                    return this.FemaleSpecialChar;
            }

            return this.MaleSpecialChar;
        }
    }

    private string[] CurrentDefaultChars
    {
        get
        {
            switch (GameManager.CurrentSex)
            {
                case PlayerSex.Male:
                    return this.MaleDefaultChars;
                case PlayerSex.Female:
                    return this.FemaleDefaultChars;
            }

            return this.MaleDefaultChars;
        }
    }

    private int CurrentNoiseIndex { get; set; }

    #endregion

    #region Properties

    public static CharacterAnimation Current
    {
        get
        {
            if (_Current == null)
            {
                _Current = GetObject<CharacterAnimation>();
            }
            return _Current;
        }
    }

    #endregion

    #region Methods

    private void Start()
    {
        // With no player the component subscribes to nothing and leaves both sprites unsized, so
        // the portrait then changes only through InitializeGame.
        if (Player.Current == null)
        {
            return;
        }

        Player.Current.Jumped += this.PlayerJumped;
        Player.Current.JumpEnded += this.PlayerJumpEnded;
        Player.Current.NearMissedObstacle += this.NearMissed;

        this.CharacterSprite.MakePixelPerfect();
        this.NoiseSprite.MakePixelPerfect();
    }

    private void PlayerJumped(object sender, System.EventArgs e)
    {
        // The special portrait holds for ten seconds, unless a landing brings back a default
        // portrait sooner.
        this.ShowSpecialChar(10);
    }

    private void PlayerJumpEnded(object sender, System.EventArgs e)
    {
        // Only the portrait timer is dropped; a pending InitDelayed still starts the noise loop.
        this.CancelInvoke("SetRandomDefaultChar");
        this.SetRandomDefaultChar();
    }

    private void NearMissed(object sender, System.EventArgs e)
    {
        this.ShowSpecialChar(1);
    }

    private IEnumerator ChangeNoise()
    {
        while (true)
        {
            // The index moves before the sprite is set, so with two noises the first frame shows
            // noise02, then noise0, and they alternate every NoiseDuration seconds.
            this.CurrentNoiseIndex++;
            if (this.CurrentNoiseIndex == this.Noises.Length)
            {
                this.CurrentNoiseIndex = 0;
            }

            this.NoiseSprite.spriteName = this.Noises[this.CurrentNoiseIndex];

            yield return new WaitForSeconds(this.NoiseDuration);
        }
    }

    private void ShowSpecialChar(float duration)
    {
        // Cancelling first keeps a single SetRandomDefaultChar chain pending; an older timer could
        // otherwise replace the special portrait early.
        this.CancelInvoke("SetRandomDefaultChar");

        this.CharacterSprite.spriteName = this.CurrentSpecialChar;
        this.Invoke("SetRandomDefaultChar", duration);
    }

    private void SetRandomDefaultChar()
    {
        // Integer Random.Range excludes its upper bound, so the index stays inside the array; with
        // two entries it is 0 or 1.
        this.CharacterSprite.spriteName = this.CurrentDefaultChars[Random.Range(0, this.CurrentDefaultChars.Length)];
        // Schedules itself again, so the portrait keeps changing until a CancelInvoke stops the
        // chain.
        this.Invoke("SetRandomDefaultChar",
            Random.Range(this.DefaultCharRandomRange.MinValue, this.DefaultCharRandomRange.MaxValue));
    }

    public void InitializeGame()
    {
        this.SetRandomDefaultChar();
        this.CharacterWobbleAnimation.Play();
        this.Invoke("InitDelayed", 3);
    }

    private void InitDelayed()
    {
        // If the object is inactive when the delay fires, the noise loop does not start for this
        // game.
        if (this.gameObject.active)
        {
            this.StartCoroutine(this.ChangeNoise());
        }
    }

    public void ResetGame()
    {
        // Drops every invoke, including a pending InitDelayed, so a reset within three seconds of
        // InitializeGame also keeps the noise from starting.
        this.CancelInvoke();
        this.StopAllCoroutines();
        this.CharacterWobbleAnimation.Stop();
    }
    #endregion
}
