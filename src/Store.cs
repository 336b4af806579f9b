/*
 * Store menu page: each refresh makes sure the store manager is initialised, counts a store visit
 * for a known player, and hides the restore panel with its colliders disabled.
 */
using UnityEngine;

public class Store : MenuBase {

    public GameObject RestoreOniOSPanel;

    public override void RefreshContent() {
        StoreManager.CheckForInit();
        
        if (ScoreoidManager.HasPlayer) ScoreoidManager.Player.NumberOfVisitsInStore += 1;
        NGUITools.SetActive(RestoreOniOSPanel, false);
        foreach (var col in RestoreOniOSPanel.GetComponentsInChildren<Collider>())
            col.enabled = false;
    }

    public void RestoreTransactions() {
        StoreManager.RestoreTransactions();
    }
}
