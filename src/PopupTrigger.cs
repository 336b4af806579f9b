/*
 * A click shows the linked popup with the configured proceed and cancel menus and no actions.
 */
using UnityEngine;

public class PopupTrigger : FoxBase
{
    #region Inspector variables
        
    public PopupBase Popup;
    public MenuType ProceedMenu = MenuType.None;
    public MenuType CancelMenu = MenuType.None;
        
    #endregion
        
    #region Methods

    private void OnClick()
    {
        this.Popup.Show(this.ProceedMenu, this.CancelMenu);
    }

    #endregion
}
