/*
 * Menu button whose click is handled in priority order: a no-connection popup, starting the
 * tutorial and game, a tutorial or regular popup, or a menu switch. Proceed picks the tutorial
 * target menu while a tutorial is active, and TargetMenu otherwise.
 */
using UnityEngine;

public class UIMenuMessage : FoxBase
{
    public MenuType TargetMenu;
    public PopupBase Popup;
    public PopupBase PopupInTutorial;

    public bool MustHaveInternet;

    public MenuType TargetMenuInTutorial = MenuType.None;

    public bool StartTutorialIfActive;

    protected virtual void OnClick()
    {
        if (MustHaveInternet && !ScoreoidManager.HasInternet)
        {
            MenuManager.ShowNoConnectionPopup();
        }
        else if (StartTutorialIfActive && TutorialManager.Current && TutorialManager.IsEnabled) {
            TutorialManager.StartTutorial();
            GameManager.Current.InitGame();
        }
        else if (TutorialManager.Current && TutorialManager.State == TutorialEnabledState.AutomaticOn && PopupInTutorial)
        {
            // In automatic tutorial mode, cancelling this popup falls through to the regular popup
            // or to TargetMenu.
            PopupInTutorial.Show(this.Proceed, this.TutorialPopupCancelled);
        }
        else if (TutorialManager.IsEnabled && PopupInTutorial)
        {
            PopupInTutorial.Show(this.Proceed, null);
        }
        else if (TutorialManager.IsActive && TargetMenuInTutorial != MenuType.None)
        {
            // Ends the current game with tutorial status before starting it again as a tutorial.
            GameManager.Current.EndGame(GameEndStatus.Tutorial, true);
            TutorialManager.StartTutorial();
            GameManager.Current.InitGame();
        }
        else if (Popup != null)
        {
            Popup.Show(Proceed, null);
        }
        else
        {   
            Proceed();
        }
    }

    protected void Proceed()
    {
        // A TargetMenuInTutorial of None always falls back to TargetMenu.
        if (TargetMenuInTutorial != MenuType.None && TutorialManager.Current && TutorialManager.IsActive)
        {
            MenuManager.SwitchMenu(TargetMenuInTutorial);
        }
        else
        {
            MenuManager.SwitchMenu(TargetMenu);
        }
    }

    void TutorialPopupCancelled()
    {
        if (Popup != null)
        {
            Popup.Show(this.Proceed, null);
        }
        else
        {
            MenuManager.SwitchMenu(TargetMenu);
        }
    }
}
