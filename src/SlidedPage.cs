/*
 * Tabbed menu whose pages are alpha-tweened panels, each paired with a checkbox. Start takes the
 * first entry of Pages as the start page and hides every panel. Each refresh hides them again and
 * fades the start page in after FadeInDelay. A page selection goes through CheckSelected, which
 * subclasses override to veto a change, and CurrentPage tracks the page currently faded in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SlidedPage : MenuBase
{
    #region Nested classes

    [Serializable]
    public class SlidePageComponent {
        public TweenPanelAlpha Panel;
        public UICheckbox Button;
    }

    #endregion

	public List<SlidePageComponent> Pages;
    public float FadeInDelay = 0.65f;

	#region Initialization

	protected SlidePageComponent StartPage { get; set; }

    protected SlidePageComponent CurrentPage { get; set; }

	#endregion

	#region Unity callbacks
    
	// Use this for initialization
	void Start () {
		// Pages must hold at least one entry; the first one becomes the start page.
		StartPage = Pages[0];

        foreach (SlidePageComponent comp in Pages) {
            comp.Panel.Play(false);
            NGUITools.SetActiveChildren(comp.Panel.gameObject, false);
        }
	}

    #endregion

    public override void RefreshContent()
    {
        base.RefreshContent();

        StartPage.Button.isChecked = true;

        foreach (SlidePageComponent comp in Pages)
        {
            comp.Panel.Play(false);
            NGUITools.SetActiveChildren(comp.Panel.gameObject, false);
        }

        // Invoke uses the method name, so ShowStartPage must keep that name.
        Invoke("ShowStartPage", FadeInDelay);
    }

    private void ShowStartPage()
    {
        ChangePage(StartPage);
    }

    /// <summary>
    /// Maps a clicked object to its page through its TweenPanelAlpha; a vetoed selection puts the
    /// check back on the current page's checkbox.
    /// </summary>
    private void ChangePage(UnityEngine.Object selectedObj)
    {
        TweenPanelAlpha panel = (selectedObj as GameObject).GetComponent<TweenPanelAlpha>();

        SlidePageComponent selected = GetSlideComponent(panel);

        if (CheckSelected(selected))
        {
            if (selected != CurrentPage)
            {
                // selected is a SlidePageComponent, so this calls the protected overload rather
                // than recursing.
                ChangePage(selected);
            }
        }
        else
        {
            CurrentPage.Button.isChecked = true;
            selected.Button.isChecked = false;
        }
    }

    protected virtual bool CheckSelected(SlidePageComponent comp)
    {
        return true;
    }

    protected void ChangePage(SlidePageComponent selected)
    {
        selected.Panel.Play(true);
        selected.Button.isChecked = true;

        // Re-selecting the current page leaves its panel playing forward.
        if (CurrentPage != null && CurrentPage != selected)
        {
            CurrentPage.Panel.Play(false);
        }

        CurrentPage = selected;
    }

    public override void Hide(bool force)
    {
        base.Hide(force);

        if (CurrentPage != null)
        {
            CurrentPage.Panel.Play(false);
        }
    }

    protected SlidePageComponent GetSlideComponent(UICheckbox ckbox)
    {
        foreach (SlidePageComponent comp in Pages)
        {
            if (comp.Button == ckbox)
                return comp;
        }

        return null;
    }

    protected SlidePageComponent GetSlideComponent(TweenPanelAlpha panel)
    {
        foreach (SlidePageComponent comp in Pages)
        {
            if (comp.Panel == panel)
                return comp;
        }

        return null;
    }
}
