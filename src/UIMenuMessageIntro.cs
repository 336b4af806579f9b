/*
 * Button variant that starts the game and opens TargetMenuOnDisabledIntro when intros are disabled
 * or the previous menu was not CharacterMusicChoice; otherwise it proceeds as normal.
 */
using System;
using UnityEngine;

public class UIMenuMessageIntro : UIMenuMessage
{
    public MenuType TargetMenuOnDisabledIntro = MenuType.HUD;

    protected override void OnClick()
    {
        if (GameManager.Settings.IntroState == IntroEnabledState.Disabled || MenuManager.LastMenu.Type != MenuType.CharacterMusicChoice) {
            GameManager.Current.InitGame();
            MenuManager.SwitchMenu(TargetMenuOnDisabledIntro);
        }
        else 
        {
            Proceed();    
        }
    }
}
