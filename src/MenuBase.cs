/*
 * Base class for menu screens that are shown and hidden as a unit. Init collects the tweens of the
 * chosen groups and the anchors to manage, and must run before Show or Hide, because both use
 * those lists. Show activates objects, refreshes content through the RefreshContent hook and plays
 * the tweens forward. Hide plays the tweens in reverse unless it is forced. The tween with the
 * latest end time reports completion, which raises MenuShown or MenuHidden; with no tweens, these
 * events fire at once. Anchors stay enabled while tweens run and are switched off once showing
 * completes.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuBase : FoxBase
{
    [System.Serializable]
    public class ObjectActivationComponent
    {
        public GameObject Object;
        public bool IncludeChildren;
    }

    public delegate void MenuStateChangedHandler(MenuBase menu);

    public MenuType Type;
    public AnimationClip CameraAnimationClip;
    public List<ObjectActivationComponent> ObjectsToActivate;
    public bool DisableAnchorsWhenAnimationDone;
    public bool SupportsBack = true;

    public int HierarchyDepth = 1;
    /// <summary>
    /// Only tweens whose tweenGroup is in this list are driven by the menu; by default that is
    /// group 0 alone.
    /// </summary>
    public List<int> TweenGroups = new List<int>(new int[] { 0 });
    public bool ActivateOnShow = true;
    public bool DeactivateOnHide = true;
    public bool RewindOnHide = true;
    public MenuType TargetMenuOnBack = MenuType.None;

    public UITweener LongestTween { get; set; }
    public List<UITweener> Tweens { get; set; }
    public int DisplayCount { get; set; }
    public bool HasBeenDisplayed { get { return DisplayCount > 0; } }
    public bool IsVisible { get; private set; }
    private List<UIAnchor> Anchors { get; set; }

    // EVENTS
    public event MenuStateChangedHandler MenuShown;
    public event MenuStateChangedHandler MenuHidden;

    public virtual void Init()
    {
        Tweens = new List<UITweener>();
        foreach (UITweener tween in GetComponentList<UITweener>(true))
        {
            if (TweenGroups.Contains(tween.tweenGroup))
            {
                Tweens.Add(tween);
            }
        }

        // Starting from float.MinValue means the first tween always wins. The tween with the
        // largest duration plus delay ends last (for example, 0.3+0.2 beats 0.4+0), so its
        // onFinished marks the whole animation as done. With no tweens, LongestTween is not set
        // here.
        float maxDelay = float.MinValue;
        foreach (UITweener tween in Tweens)
        {
            float newDelay = tween.duration + tween.delay;

            if (newDelay > maxDelay)
            {
                maxDelay = newDelay;
                LongestTween = tween;
            }
        }

        Anchors = new List<UIAnchor>();
        // Anchors are collected only when this flag is set; otherwise the enable and disable loops
        // in Show, Hide and OnMenuShown do nothing.
        if (DisableAnchorsWhenAnimationDone)
        {
            foreach (UIAnchor anchor in GetComponentsInChildren<UIAnchor>())
            {
                if (anchor.DisableWhenAnimationDone)
                {
                    Anchors.Add(anchor);
                }
            }
        }
    }

    public virtual void RefreshContent()
    {
    }

    public virtual void Show()
    {
        DisplayCount++;
        this.enabled = true;
        if (ActivateOnShow)
        {
            SetActive(true);
        }
        foreach (UIAnchor anchor in Anchors)
        {
            anchor.enabled = true;
        }

        RefreshContent();

        if (Tweens.Count > 0)
        {
            if (LongestTween != null)
            {
                // onFinished is assigned rather than added, so it replaces the hide callback set
                // by an earlier Hide on the same tween.
                LongestTween.onFinished = OnMenuShown;
            }

            PlayTweens(true);
        }
        else
        {
            // With no tweens, completion is raised synchronously, so MenuShown handlers run before
            // IsVisible becomes true.
            OnMenuShown(null);
        }


        // IsVisible turns true when the show starts, not when its animation finishes.
        IsVisible = true;
    }

    public void Hide()
    {
        Hide(false);
    }

    public virtual void Hide(bool force)
    {
        foreach (UIAnchor anchor in Anchors)
        {
            anchor.enabled = true;
        }

        // Forcing, turning off RewindOnHide, or having no tweens skips the reverse animation and
        // completes the hide at once.
        if (!force && RewindOnHide && Tweens.Count > 0)
        {
            if (LongestTween != null)
            {
                LongestTween.onFinished = OnMenuHidden;
            }

            PlayTweens(false);
        }
        else
        {
            OnMenuHidden(null);
        }

        IsVisible = false;
    }

    protected virtual void OnMenuShown(UITweener tween)
    {
        if (MenuShown != null)
        {
            MenuShown(this);
        }

        foreach (UIAnchor anchor in Anchors)
        {
            anchor.enabled = false;
        }
    }

    protected virtual void OnMenuHidden(UITweener tween)
    {
        if (DeactivateOnHide)
        {
            SetActive(false);
        }

        if (MenuHidden != null)
        {
            MenuHidden(this);
        }
    }

    private void SetActive(bool newState)
    {
        // Each direction is gated by its own flag here as well, so the call does nothing when
        // activation or deactivation is turned off.
        if (newState && !ActivateOnShow)
        {
            return;
        }

        if (!newState && !DeactivateOnHide)
        {
            return;
        }

        if (ObjectsToActivate != null && ObjectsToActivate.Count > 0)
        {
            foreach (ObjectActivationComponent component in ObjectsToActivate)
            {
                // NGUITools.SetActive changes the object together with its children; the else
                // branch sets only the object's own active flag.
                if (component.IncludeChildren)
                {
                    NGUITools.SetActive(component.Object, newState);
                }
                else
                {
                    component.Object.active = newState;
                }
            }
        }
        else
        {
            // Without an explicit list, every child of this object is switched, but not this
            // object itself.
            NGUITools.SetActiveChildren(this.gameObject, newState);
        }
    }

    private void PlayTweens(bool forward)
    {
        foreach (UITweener tween in Tweens)
        {
            tween.Play(forward);
        }
    }

    /// <summary>
    /// Base menus do not handle back and return false; overrides receive the stack of menus and
    /// return true when they handle it.
    /// </summary>
    public virtual bool TryGoBack(Stack<MenuBase> hierarchy)
    {
        return false;
    }
}
