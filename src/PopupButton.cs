/*
 * Raises Clicked with itself on click, so PopupBase can tell proceed from cancel through EventType
 * and follow TargetMenu.
 */
using UnityEngine;

public class PopupButton : FoxBase
{
    #region Type definitions

    public delegate void PopupButtonClickedHandler(PopupButton button);

    public event PopupButtonClickedHandler Clicked;

    #endregion

    #region Inspector variables

    public PopupEventType EventType;
    public MenuType TargetMenu = MenuType.None;

    #endregion

    #region Methods

    protected virtual void OnClick()
    {
        if (this.Clicked != null)
        {
            this.Clicked(this);
        }
    }

    #endregion
}
