/*
 * Sets the pro label text on refresh; when the menu appears right after one of the GameEndMenus,
 * it asks AdsManager to try showing an ad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainMenu : MenuBase
{
    public UILabel ProMenuLabel;

    public List<MenuType> GameEndMenus;

    public override void RefreshContent() {
        base.RefreshContent();

        // The label is optional, and it is updated only while a GameManager exists.
        if (ProMenuLabel && GameManager.Current != null) {
            ProMenuLabel.text = StoreManager.IsProVersion ? "BONUS" : "GO PRO";
        }
    }

    protected override void OnMenuShown(UITweener tween) {
        base.OnMenuShown(tween);

        if (MenuManager.LastMenu != null && GameEndMenus.Contains(MenuManager.LastMenu.Type)) {
            AdsManager.TryShowAd();
        }
    }
}
