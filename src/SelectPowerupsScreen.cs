/*
 * Powerup shop screen where the player fills slots with powerups before a run while a running
 * total cost is shown. Each powerup's checkbox works the inverse way: checked means the item is
 * not in a slot, and unchecked means it occupies one. Slot children are toggled by name to show
 * either the item or an "<empty>" marker. RefreshContent resets all items and slots, then either
 * replays the previous selection one item at a time or clears it. Proceed reserves the total cost
 * and starts the intro, and InitializeGame later confirms the purchase from the same Selected list
 * and TotalCost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectPowerupsScreen : MenuBase, IResetable
{
    [Serializable]
    public class PowerupSelectionComponent
    {
        public UICheckbox Checkbox;
        public PowerupType Type;
        public UISprite BackgroundSprite;
        public string DisplayName;
        public string Description;
        private string _Name;
        public int Price = 5000;

        public PowerupBase Powerup { get; private set; }
        private UILabel PriceLabel { get; set; }
        public string Name
        {
            get
            {
                if (_Name == null)
                {
                    // Cached after the first read: the checkbox parent's name with "Small"
                    // removed, so a parent named "MagnetSmall" gives "Magnet".
                    _Name = Checkbox.gameObject.transform.parent.name.Replace("Small", string.Empty);
                }

                return _Name;
            }
        }

        public void Init()
        {
            Powerup = PowerupManager.GetPowerupByType<PowerupBase>(Type);
            // Takes the first UILabel under the checkbox's parent, including inactive ones, as the
            // price label; Init must run before Reset, which writes to it.
            PriceLabel = Checkbox.transform.parent.GetComponentsInChildren<UILabel>(true)[0];
        }

        public void Reset(UIFont permanentFont)
        {
            PriceLabel.text = Price.ToString();
            // Checked is the resting, not-in-a-slot state.
            Checkbox.isChecked = true;

            // Permanent powerups show as ACTIVE on a gold circle; PowerupSelected flips clicks on
            // them back, so they are never charged.
            if (Powerup.Availability == PowerupBase.PowerupAvailability.Permanent)
            {
                BackgroundSprite.spriteName = "goldenCircle";
                PriceLabel.text = "ACTIVE";
                PriceLabel.font = permanentFont;
                PriceLabel.MakePixelPerfect();
            }
        }
    }

    public List<Transform> Slots;
    public PowerupSelectionComponent[] Powerups;
    public UILabel TotalCostLabel;
    public UILabel DescriptionLabel;
    public UILabel DefaultLabel;
    public UILabel NameLabel;
    public AudioClip BoughtItemClip;
    public AudioClip RefundItemClip;
    public UIFont PermanentPriceFont;
    public UITweener StartButton;
    /// <summary>
    /// Seconds to wait before the one-time info popup appears.
    /// </summary>
    public float InfoPopupDelay = 2f;

    /// <summary>
    /// Items currently in slots, in the order they were placed; the list is kept across visits so a
    /// selection can be replayed.
    /// </summary>
    private List<PowerupSelectionComponent> Selected { get; set; }
    private int TotalCost { get; set; }
    /// <summary>
    /// The value shown in TotalCostLabel, which AnimateTotalCost moves toward TotalCost.
    /// </summary>
    private int DisplayedTotalCost { get; set; }
    private bool IsAutoSelecting { get; set; }
    private bool HasInitialized { get; set; }

    protected void Start()
    {
        // Initialization waits until a PowerupManager exists; if Start returned early,
        // RefreshContent calls it again.
        if (HasInitialized)
        {
            return;
        }

        if (PowerupManager.Current == null)
        {
            return;
        }

        foreach (PowerupSelectionComponent powerup in Powerups)
        {
            powerup.Init();
        }

        Selected = new List<PowerupSelectionComponent>();
        HasInitialized = true;
    }

    public override void RefreshContent()
    {
        if (!HasInitialized)
        {
            Start();
        }

        foreach (PowerupSelectionComponent powerup in Powerups)
        {
            powerup.Reset(PermanentPriceFont);
        }

        foreach (Transform slot in Slots)
        {
            // Every slot is switched to its "<empty>" child; no refunds are made because TotalCost
            // is zeroed just below.
            SelectByName(slot, "<empty>");
        }

        TotalCost = DisplayedTotalCost = 0;
        TotalCostLabel.text = "0";
        ClearDetails();

        // Arriving from the music choice screen starts fresh; arriving from anywhere else with a
        // stored selection replays it.
        if (MenuManager.LastMenu.Type != MenuType.CharacterMusicChoice && Selected.Count > 0)
        {
            StartCoroutine(ReSelectItems());
        }
        else
        {
            StartButton.Play(true);
            Selected.Clear();
        }

        // The flag is set when the popup shows, so the popup appears on one visit only; the
        // CancelInvoke in Hide drops it if the menu closes first.
        if (!GameManager.Settings.PowerupsPopupShown)
        {
            Invoke("ShowInfoPopup", InfoPopupDelay);
        }
    }

    protected override void OnMenuShown(UITweener tween)
    {
        base.OnMenuShown(tween);

        // Ads show here only when nothing will be auto-selected; in the other case ReSelectItems
        // shows them when it finishes. The null check covers a Start that returned early.
        if (Selected != null && Selected.Count == 0 && MenuManager.LastMenu.Type != MenuType.CharacterMusicChoice)
        {
            AdsManager.TryShowAd();
        }
    }

    private void ShowInfoPopup()
    {
        MenuManager.GetMenuByType<PopupBase>(MenuType.PopupPowerupInfo).Show();
        GameManager.Settings.PowerupsPopupShown = true;
        GameManager.SaveSettings();
    }

    /// <summary>
    /// Replays the last selection with pauses between items so each pick is visible; meanwhile,
    /// IsAutoSelecting makes PowerupSelected undo any player clicks.
    /// </summary>
    private IEnumerator ReSelectItems()
    {
        IsAutoSelecting = true;

        DefaultLabel.text = "AUTO SELECTED";

        yield return new WaitForSeconds(0.9f);

        // A copy is taken because SelectPowerup adds back into Selected during the loop. Each
        // checkbox is unchecked first so SelectPowerup takes its select branch, and the loop stops
        // at the first item that finds no free slot.
        PowerupSelectionComponent[] lastSelection = Selected.ToArray();
        Selected.Clear();

        foreach (PowerupSelectionComponent comp in lastSelection)
        {
            comp.Checkbox.isChecked = false;
            if (!SelectPowerup(comp))
            {
                break;
            }

            ClearDetails();

            DefaultLabel.text = "AUTO SELECTED";

            yield return new WaitForSeconds(0.6f);
        }

        Invoke("ClearDetails", 0.5f);
        IsAutoSelecting = false;
        StartButton.Play(true);

        // Waits for the start button tween to finish before a possible ad.
        yield return new WaitForSeconds(StartButton.duration + 0.1f);

        if (MenuManager.LastMenu.Type != MenuType.CharacterMusicChoice)
        {
            AdsManager.TryShowAd();
        }
    }

    /// <summary>
    /// Matching is a case-insensitive substring test, so every child whose name contains the given
    /// name is activated and all other children are deactivated.
    /// </summary>
    private void SelectByName(Transform slot, string name)
    {
        for (int i = 0; i < slot.childCount; i++)
        {
            Transform child = slot.GetChild(i);

            // This is the one we want to select
            if (child.name.ToLower().Contains(name.ToLower()))
            {
                NGUITools.SetActive(child.gameObject, true);
            }
            // Deactivate any previous selection
            else
            {
                NGUITools.SetActive(child.gameObject, false);
            }
        }
    }

    /// <summary>
    /// Returns the first active child's name with "Large" removed, or an empty string if no child
    /// is active. For an emptied slot, this is the marker child's name, which matches no powerup.
    /// </summary>
    private string GetActive(Transform slot)
    {
        for (int i = 0; i < slot.childCount; i++)
        {
            Transform child = slot.GetChild(i);

            if (child.gameObject.active)
            {
                return child.name.Replace("Large", string.Empty);
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Click handler that finds the powerup whose checkbox object was clicked. While
    /// auto-selecting, or for permanent powerups, the click is undone by flipping the checkbox
    /// back.
    /// </summary>
    private void PowerupSelected(GameObject clicked)
    {
        PowerupSelectionComponent selected = null;
        foreach (PowerupSelectionComponent comp in Powerups)
        {
            if (comp.Checkbox.gameObject == clicked)
            {
                selected = comp;
            }
        }

        if (IsAutoSelecting || selected.Powerup.Availability == PowerupBase.PowerupAvailability.Permanent)
        {
            selected.Checkbox.isChecked = !selected.Checkbox.isChecked;
        }
        else
        {
            SelectPowerup(selected);
        }
    }

    /// <summary>
    /// Expects the checkbox to be already flipped to its new state, so checked here means the item
    /// is leaving its slot. Returns true only when the item was placed in a free slot.
    /// </summary>
    private bool SelectPowerup(PowerupSelectionComponent selected)
    {
        // Deselect item
        if (selected.Checkbox.isChecked)
        {
            selected.Checkbox.isChecked = false;
            foreach (Transform slot in Slots)
            {
                if (GetActive(slot).ToLower() == selected.Name.ToLower())
                {
                    // Emptying goes through ResetByName, which re-checks the box, subtracts the
                    // price and removes the item from Selected.
                    EmptySlot(slot.gameObject);
                    break;
                }
            }

            return false;
        }
        // Select other powerup
        else
        {
            Transform unusedSlot = GetNextUnusedSlot();
            if (unusedSlot != null)
            {
                SelectByName(unusedSlot, selected.Name);
                TotalCost += selected.Price;
                UpdateDetails(selected);
                Selected.Add(selected);
                return true;
            }
            else
            {
                // No free slot: the resting checked state is restored, so the item stays
                // unselected and nothing is charged.
                selected.Checkbox.isChecked = true;
                return false;
            }
        }
    }

    private void EmptySlot(GameObject obj)
    {
        foreach (Transform slot in Slots)
        {
            // Empties the given slot, refunding whatever it held.
            if (slot == obj.transform)
            {
                string activeChild = GetActive(slot);
                if (!string.IsNullOrEmpty(activeChild))
                {
                    ResetByName(activeChild);
                }

                SelectByName(slot, "<empty>");
            }
        }
    }

    /// <summary>
    /// Names are compared exactly here, while SelectPowerup compares without regard to case, so
    /// slot child names with "Large" removed must match Name exactly.
    /// </summary>
    private void ResetByName(string name)
    {
        foreach (PowerupSelectionComponent powerup in Powerups)
        {
            if (powerup.Name == name)
            {
                powerup.Checkbox.isChecked = true;
                TotalCost -= powerup.Price;
                UpdateDetails(powerup);
                Selected.Remove(powerup);
                break;
            }
        }
    }

    /// <summary>
    /// A slot counts as used if any child other than the "&lt;empty&gt;" marker is active.
    /// </summary>
    private Transform GetNextUnusedSlot()
    {
        // Returns the first slot in list order that has no active item child, so a slot whose
        // children are all inactive also counts as free. Null means every slot is taken.
        foreach (Transform slot in Slots)
        {
            bool slotUsed = false;

            for (int i = 0; i < slot.childCount; i++)
            {
                Transform child = slot.GetChild(i);

                if (child.gameObject.active && !child.name.ToLower().Contains("<empty>"))
                {
                    slotUsed = true;
                    break;
                }
            }

            if (!slotUsed)
            {
                return slot;
            }
        }

        return null;
    }

    private void UpdateDetails(PowerupSelectionComponent selected)
    {
        // StartCoroutine runs AnimateTotalCost up to its first yield, so DisplayedTotalCost has
        // already moved one step. For a refund from 5000 to 0 it is then 4800, still above
        // TotalCost, so the refund sound plays.
        StartCoroutine(AnimateTotalCost());
        NameLabel.text = selected.DisplayName;
        DescriptionLabel.text = selected.Description;

        DefaultLabel.gameObject.active = false;

        // Restarting the timer keeps the details visible for 5 seconds after the latest change.
        CancelInvoke("ClearDetails");
        Invoke("ClearDetails", 5f);

        if (DisplayedTotalCost > TotalCost)
        {
            UIAudioSource.PlayClip(RefundItemClip, GUIAudioSourceType.Other);
        }
        else
        {
            UIAudioSource.PlayClip(BoughtItemClip, GUIAudioSourceType.Other);
        }
    }

    /// <summary>
    /// Moves the displayed total toward TotalCost in equal steps, once per fixed update, for about
    /// half a second. With a fixed timestep of 0.02 s and 5000 to add, step is 5000 / 25 = 200.
    /// Clamping keeps it from overshooting in either direction.
    /// </summary>
    private IEnumerator AnimateTotalCost()
    {
        float startTime = Time.time;
        float duration = .5f;
        int add = (TotalCost - DisplayedTotalCost);
        int step = Mathf.RoundToInt(add / (duration / Time.fixedDeltaTime));

        while (Time.time - startTime < duration)
        {
            DisplayedTotalCost += step;

            if (step > 0)
            {
                DisplayedTotalCost = Mathf.Clamp(DisplayedTotalCost, 0, TotalCost);
            }
            else
            {
                DisplayedTotalCost = Mathf.Clamp(DisplayedTotalCost, TotalCost, int.MaxValue);
            }

            string text = DisplayedTotalCost.ToString();
            // Inserts a space before the last three digits, so 15000 becomes "15 000"; only one
            // space is added, so 1500000 becomes "1500 000".
            if (text.Length >= 4)
            {
                text = text.Insert(text.Length - 3, " ");
            }

            TotalCostLabel.text = text;
            yield return new WaitForFixedUpdate();
        }
    }

    private void ClearDetails()
    {
        NameLabel.text = string.Empty;
        DefaultLabel.gameObject.active = true;
        DefaultLabel.text = "SELECT UP TO 3 POWERUPS";
        DescriptionLabel.text = string.Empty;
    }

    private void Proceed()
    {
        // The intro and the enabling of powerups happen only if the reservation succeeds; disabled
        // powerups become available, and other availability states are kept.
        if (CurrencyManager.TryReserveCosts(TotalCost, true))
        {
            Intro.Current.StartIntro();
            foreach (PowerupSelectionComponent powerupComponent in Selected)
            {
                if (powerupComponent.Powerup.Availability == PowerupBase.PowerupAvailability.Disabled)
                {
                    powerupComponent.Powerup.Availability = PowerupBase.PowerupAvailability.Available;
                }
            }
        }
    }

    #region IResetable Members

    /// <summary>
    /// Confirms the reservation as a purchase, with one item per selected powerup and the same
    /// total that Proceed reserved.
    /// </summary>
    public void InitializeGame()
    {
        List<PowerupPurchaseItem> selections = new List<PowerupPurchaseItem>();

        foreach (PowerupSelectionComponent item in Selected)
        {
            selections.Add(new PowerupPurchaseItem()
            {
                Cost = item.Price,
                Type = item.Type
            });
        }

        CurrencyManager.ConfirmPurchase(selections, TotalCost);
    }

    public void ResetGame()
    {
    }

    #endregion

    public override void Hide(bool force)
    {
        base.Hide(force);

        StartButton.Play(false);
        // Cancels every pending Invoke on this component, including the info popup and
        // ClearDetails timers.
        CancelInvoke();
    }
}
