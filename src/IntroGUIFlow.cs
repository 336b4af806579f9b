/*
 * A menu whose Hide waits one second and then deactivates every child of TweensRoot. It resets and
 * stops the tweeners gathered in Init, and then runs the base hide. Init must run before Hide, so
 * that the tweener list exists.
 */
using UnityEngine;

public class IntroGUIFlow : MenuBase
{
    public GameObject TweensRoot;

    private UITweener[] TweensToReset;
    
    public override void Init()
    {
        base.Init();

        TweensToReset = TweensRoot.GetComponentsInChildren<UITweener>(true);
    }

    void RewindAllComics()
    {
        NGUITools.SetActiveChildren(TweensRoot, false);

        foreach (UITweener Tween in TweensToReset)
        {
            Tween.ResetAndStop();
        }

        base.Hide(false);
    }

    private void StartGame()
    {
        Intro.Current.StopAudio();
        GameManager.Current.InitGame();
    }

    public override void Hide(bool force)
    {
        Invoke("RewindAllComics", 1F);
    }
}
