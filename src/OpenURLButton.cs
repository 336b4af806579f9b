/*
 * Chooses at Start which URL and which optional child sprite the button uses, then opens that URL
 * on click.
 */
using System;
using UnityEngine;

public class OpenURLButton : FoxBase
{
    #region Helper classes

    [Serializable]
    public class URLComponent
    {
        public string URL;
        public string SpriteName;
    }

    [Serializable]
    public class URLPlatformComponent : URLComponent
    {
        public RuntimePlatform Platform;
    }

    #endregion

    #region Inspector variables

    public URLComponent Default;
    public URLPlatformComponent[] Platforms;

    #endregion

    #region Variables

    public string CurrentURL { get; set; }

    #endregion

    #region Methods

    private void Start()
    {
        var current = this.Default;
        // Every entry is checked, so when several match the running platform the last match wins;
        // when none match, Default stays.
        foreach (var platform in this.Platforms)
        {
            if (Application.platform == platform.Platform)
            {
                current = platform;
            }
        }

        // An empty sprite name leaves the child sprite as it is; otherwise the first UISprite
        // among the children takes the name and is resized to its pixel size.
        if (!String.IsNullOrEmpty(current.SpriteName))
        {
            var sprite = this.GetComponentInChildren<UISprite>();
            sprite.spriteName = current.SpriteName;
            sprite.MakePixelPerfect();
        }

        this.CurrentURL = current.URL;
    }

    protected virtual void OnClick()
    {
        Application.OpenURL(this.CurrentURL);
    }

    #endregion
}
