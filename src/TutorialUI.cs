/*
 * Displays tutorial messages and overlay sprites. ShowMessage clears whatever is showing, plays
 * the text animation forward with the new text, activates the first overlay of the matching type,
 * and schedules ClearMessage after the message's duration. ClearMessage plays the same animation
 * backwards and hides the active overlay. HideAll removes the text, the overlays and the fade
 * object at once, without animating.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialUI : FoxBase
{
    #region Nested classes

    [Serializable]
    public class TutorialOverlayComponent
    {
        public TutorialOverlayType Type;
        public GameObject Sprite;

        public List<Animation> SpriteAnimations { get; set; }

        public void Init()
        {
            // Caches every Animation under the overlay sprite so ShowMessage can start them
            // together.
            SpriteAnimations = new List<Animation>(Sprite.GetComponentsInChildren<Animation>());
        }
    }

    #endregion

    public UILabel MessageLabel;
    public GameObject MessageObject;
    public GameObject Fade;

    public TutorialOverlayComponent[] Overlays;

    #region Properties

    #region Private Properties

    private Animation TextAnimation { get; set; }

    #endregion

    private static TutorialUI _Current;

    public static TutorialUI Current {
        get {
            // Looked up on first access and cached; a destroyed instance compares equal to null,
            // which triggers a new lookup.
            if (_Current == null)
            {
                _Current = FoxBase.GetObject<TutorialUI>();
            }

            return _Current;
        }
    }

    #endregion

    
    private TutorialOverlayComponent CurrentOverlay;

    void Start()
    {
        // Without a tutorial manager, the overlays and TextAnimation are never set up.
        if (TutorialManager.Current == null) { return; }

        TutorialManager.Current.PractiseChanged += new TutorialManager.PractiseChangedHandler(PractiseChanged);
        
        foreach (TutorialOverlayComponent overlay in Overlays)
        {
            overlay.Init();
        }

        TextAnimation = MessageObject.animation;

        Fade.SetActiveRecursively(false);
    }

    private void PractiseChanged(TutorialPractise practise)
    {
    }

    public void ShowMessage(TutorialMessageComponent msg)
    {
        ClearMessage();

        // Cancels the pending ClearMessage of an earlier message, along with any other Invoke on
        // this component.
        CancelInvoke();

        // Turns literal backslash-n sequences into real line breaks, writing the result back into
        // the passed message.
        msg.Message = msg.Message.Replace("\\n", Environment.NewLine);

        if (!String.IsNullOrEmpty(msg.Message))
        {
            TextAnimation.Stop();

            // Speed 1 undoes the reversed speed that ClearMessage left on every state.
            foreach (AnimationState state in TextAnimation)
            {
                state.speed = 1;
            }

            MessageObject.SetActiveRecursively(true);
            TextAnimation.Play();
            MessageLabel.text = msg.Message.ToUpper();
        }
        else { MessageLabel.text = String.Empty; }

        if (msg.Overlay != TutorialOverlayType.None)
        {
            foreach (TutorialOverlayComponent overlayComp in Overlays)
            {
                if (overlayComp.Type == msg.Overlay)
                {
                    overlayComp.Sprite.SetActiveRecursively(true);

                    foreach (Animation spriteAni in overlayComp.SpriteAnimations)
                    {
                        spriteAni.Play();
                    }

                    CurrentOverlay = overlayComp;

                    break;
                }
            }
        }

        // Runs even for an empty message, so an overlay shown on its own still disappears after
        // Duration.
        Invoke("ClearMessage", msg.Duration);
    }


    public void ClearMessage()
    {
        TextAnimation.Stop();

        foreach (AnimationState state in TextAnimation)
        {
            // Speed -1 from normalized time 1 plays the text animation from its end back to its
            // start.
            state.speed = -1;
            state.normalizedTime = 1;
        }

        TextAnimation.Play();

        if (CurrentOverlay != null && CurrentOverlay.Sprite != null)
        {
            CurrentOverlay.Sprite.SetActiveRecursively(false);
        }

        CurrentOverlay = null;
    }

    public void HideAll()
    {
        MessageLabel.text = String.Empty;

        foreach (TutorialOverlayComponent overlay in Overlays)
        {
            overlay.Sprite.SetActiveRecursively(false);
        }

        Fade.SetActiveRecursively(false);
    }
}
