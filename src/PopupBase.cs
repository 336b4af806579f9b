/*
 * Runs a popup that finds its proceed and cancel buttons, keeps its panel disabled until shown and
 * records which button closed it. Callers pass actions and target menus through Show. When the
 * hide tween ends, OnMenuHidden runs the stored action, the menu switch and the script calls for
 * the clicked button, then switches to that button's own target menu and disables the panel again.
 * A confirmed store purchase counts as a proceed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupBase : MenuBase
{
    #region Inspector variables

    public UIInput PopupText;

    public ScriptCallComponent[] CallsOnProceed;
    public ScriptCallComponent[] CallsOnCancel;

    public bool HideOnButtonAction = true;
    public bool HideOnConfirmedPurchase = true;

    #endregion

    #region Events

    public event PopupButton.PopupButtonClickedHandler PopupButtonClicked;

    #endregion

    #region Variables

    private PopupButton ProceedButton { get; set; }

    private PopupButton CancelButton { get; set; }

    private Action ProceedAction { get; set; }

    private Action CancelAction { get; set; }

    private MenuType ProceedMenu { get; set; }

    private MenuType CancelMenu { get; set; }

    private PopupButton ClickedButton { get; set; }

    public string TextValue
    {
        get
        {
            if (this.PopupText != null)
            {
                return this.PopupText.text;
            }

            return null;
        }
    }

    private UIPanel Panel { get; set; }

    #endregion

    #region Methods

    private void Start()
    {
        // Menus start at None, so a popup shown through the plain Show switches no menu.
        this.ProceedMenu = this.CancelMenu = MenuType.None;
        // If several buttons share an event type, the last one found is the one used.
        foreach (var popupButton in this.GetComponentsInChildren<PopupButton>())
        {
            if (popupButton.EventType == PopupEventType.Proceed)
            {
                this.ProceedButton = popupButton;
            }
            else if (popupButton.EventType == PopupEventType.Cancel)
            {
                this.CancelButton = popupButton;
            }
        }

        this.Panel = this.GetComponent<UIPanel>();
        // The panel stays off until Show turns it on; OnMenuHidden turns it off again.
        this.Panel.enabled = false;

        if (this.CancelButton != null)
        {
            this.CancelButton.Clicked += this.ButtonClicked;
        }

        if (this.ProceedButton != null)
        {
            this.ProceedButton.Clicked += this.ButtonClicked;
        }

        foreach (var storeButton in this.GetComponentsInChildren<StoreButton>())
        {
            storeButton.PurchaseConfirmedOnButton += this.PurchaseConfirmed;
        }
    }

    private void PurchaseConfirmed(object sender, EventArgs e)
    {
        if (this.IsVisible && this.HideOnConfirmedPurchase)
        {
            // Counting the purchase as a proceed makes OnMenuHidden run the proceed path once the
            // hide finishes.
            this.ClickedButton = this.ProceedButton;
            this.Hide();
        }
    }

    private void ButtonClicked(PopupButton button)
    {
        // When an input field exists, proceed is ignored while HasValue is false; cancel always
        // goes through.
        if (button.EventType == PopupEventType.Proceed && this.PopupText && !this.PopupText.HasValue)
        {
            return;
        }

        // Stored before Hide because OnMenuHidden reads it only once the tween has finished.
        this.ClickedButton = button;

        if (this.HideOnButtonAction)
        {
            this.Hide();
        }

        // Listeners are told after hiding has started, whether or not HideOnButtonAction hid the
        // popup.
        if (this.PopupButtonClicked != null)
        {
            this.PopupButtonClicked(this.ClickedButton);
        }
    }

    public virtual void Show(Action proceedAction, Action cancelAction = null)
    {
        this.Show();

        // Every overload ends in the four-argument Show, which overwrites both actions and both
        // menus, so callbacks from an earlier Show never carry over.
        this.Show(proceedAction, cancelAction, MenuType.None, MenuType.None);
    }

    public virtual void Show(MenuType proceedMenu, MenuType cancelMenu)
    {
        this.Show();

        this.Show(null, null, proceedMenu, cancelMenu);
    }

    public virtual void Show(Action proceedAction, Action cancelAction, MenuType proceedMenu, MenuType cancelMenu)
    {
        this.Show();
        this.ProceedAction = proceedAction;
        this.CancelAction = cancelAction;
        this.ProceedMenu = proceedMenu;
        this.CancelMenu = cancelMenu;
    }

    public override void Show()
    {
        this.Panel.enabled = true;
        base.Show();
    }

    protected override void OnMenuHidden(UITweener tween)
    {
        base.OnMenuHidden(tween);

        // A hide not started by a button or a purchase runs nothing and leaves the panel enabled.
        if (!this.ClickedButton)
        {
            return;
        }

        switch (this.ClickedButton.EventType)
        {
            case PopupEventType.Proceed:
                if (this.ProceedAction != null)
                {
                    this.ProceedAction();
                }
                if (this.ProceedMenu != MenuType.None)
                {
                    MenuManager.SwitchMenu(this.ProceedMenu);
                }

                this.CallScripts(this.CallsOnProceed);
                break;
            case PopupEventType.Cancel:
                if (this.CancelAction != null)
                {
                    this.CancelAction();
                }
                if (this.CancelMenu != MenuType.None)
                {
                    MenuManager.SwitchMenu(this.CancelMenu);
                }

                this.CallScripts(this.CallsOnCancel);
                break;
        }

        // The button's own target menu is switched after the proceed or cancel handling, so it is
        // the last switch made.
        if (this.ClickedButton.TargetMenu != MenuType.None)
        {
            MenuManager.SwitchMenu(this.ClickedButton.TargetMenu);
        }
        this.ClickedButton = null;
        this.Panel.enabled = false;
    }

    private void CallScripts(IEnumerable<ScriptCallComponent> components)
    {
        if (components == null)
        {
            return;
        }

        foreach (var call in components)
        {
            // Unlike FoxForwardEvents there is no fallback target; a call without one is skipped
            // with a warning.
            if (!call.Target)
            {
                Debug.LogWarning("Target is null, skipping");
                continue;
            }
            var target = call.Target;
            var parameter = call.Parameter != null ? call.Parameter : this.gameObject;
            if (call.IncludeChildren)
            {
                target.BroadcastMessage(call.Method, parameter, call.MessageOptions);
            }
            else
            {
                target.SendMessage(call.Method, parameter, call.MessageOptions);
            }
        }
    }

    #endregion
}
