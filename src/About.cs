/*
 * Slide-page menu that accepts every page change and sets a static flag once the music panel is
 * selected.
 */
using UnityEngine;

public class About : SlidedPage
{
	#region Properties

    public TweenPanelAlpha MusicPage;

    public static bool MusicPageVisited { get; private set; }

    #endregion

    protected override bool CheckSelected(SlidePageComponent comp)
    {
        if (comp.Panel == MusicPage)
        {
            MusicPageVisited = true;
        }

        return true;
    }
}
