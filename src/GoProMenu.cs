/*
 * Each time the menu refreshes, it enables either the pro or the non-pro panels and button
 * collider, based on StoreManager.IsProVersion, and sets the static GoProShown flag to record that
 * the menu has been shown.
 */
using System;
using UnityEngine;

public class GoProMenu : MenuBase
{
    public UIPanel[] ProPanels;
    public Collider ProButtonCollider;
    public UIPanel[] NonProPanels;
    public Collider NonProButtonCollider;

	public static Boolean GoProShown { get; private set; }

    public override void RefreshContent() {
        base.RefreshContent();

    	foreach (UIPanel p in this.ProPanels) {
            p.enabled = StoreManager.IsProVersion;
    	}
        this.ProButtonCollider.enabled = StoreManager.IsProVersion;

        foreach (UIPanel p in this.NonProPanels) {
    		p.enabled = !StoreManager.IsProVersion;
        }

    	this.NonProButtonCollider.enabled = StoreManager.IsProVersion == false;

		GoProShown = true;
    }
}
