/*
 * Decides which popup, if any, follows the end of a run, and remembers it so it can be hidden
 * later. Start shuffles the inspector lists of death popups and advert popups once, so they are
 * tried in a random order. TryShowPopup checks in this order: the first-escape popup, then a skip
 * straight after a run that showed a popup, then death popups matching the end status, and last
 * the advert popups gated by player progress. Death popups keep a per-popup counter in
 * PlayerPrefs. Each advert popup component can activate only once, and its store product is looked
 * up only after the store confirms its items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class PopupManager : FoxBase
{
    /// <summary>
    /// Each entry is initialised in Start. TryShowPopup reads the shuffled copy, which holds these
    /// same component objects.
    /// </summary>
    public List<DeathPopupComponent> DeathPopupConnections;
    public List<AdPopupComponent> AdPopups;
    public PopupBase FirstTimeJumpPopup;

    private static PopupManager _Current;

    /// <summary>
    /// Lazily fetched through GetObject on first access and cached in _Current after that.
    /// </summary>
    public static PopupManager Current
    {
        get
        {
            if (_Current == null)
            {
                _Current = GetObject<PopupManager>();
            }

            return _Current;
        }
    }

    /// <summary>
    /// The popup shown most recently. CloseAnyPopups hides it but never clears it.
    /// </summary>
    public MenuBase CurrentPopup { get; set; }

    private List<DeathPopupComponent> ShuffledDeathPopups { get; set; }
    private List<AdPopupComponent> ShuffledAdPopups { get; set; }
    /// <summary>
    /// Set after a run in which a death popup or an advert popup was shown. The next TryShowPopup
    /// call clears it and shows nothing, so popups need at least one quiet run between them. The
    /// first-jump popup never touches this flag.
    /// </summary>
    private bool ShowedPopupLastTime { get; set; }

    private void Start()
    {
        // Death popups can be initialised at once. Advert popups wait for StoreItemsConfirmed
        // because their Init reads StoreManager.Items.
        foreach (DeathPopupComponent comp in DeathPopupConnections)
        {
            comp.Init();
        }

        // ShuffleList builds new lists, so the inspector lists keep their order. Because the
        // components are class instances, state set by Init is shared with the shuffled copies.
        ShuffledDeathPopups = ShuffleList(DeathPopupConnections);
        ShuffledAdPopups = ShuffleList(AdPopups);

        StoreManager.Current.ItemsConfirmed += StoreItemsConfirmed;
    }

    private void StoreItemsConfirmed(object sender, EventArgs e)
    {
        // These are the same instances that ShuffledAdPopups holds, so the Product set here is
        // what the StoreItem case in TryShowPopup checks.
        foreach (AdPopupComponent comp in AdPopups)
        {
            comp.Init();
        }
    }

    /// <summary>
    /// Returns true when a popup was shown and CurrentPopup now refers to it. cancelMenu is passed
    /// on as the menu to go to when the popup is dismissed.
    /// </summary>
    public bool TryShowPopup(GameEndStatus status, MenuType cancelMenu)
    {
        // Special case for when the player has jumped for the first time, show the popup no matter what
        if(GameManager.DidJumpLastTime && ScoreoidManager.HasPlayer && ScoreoidManager.Player.TotalEscapes == 1)
        {
            // Uses cancelMenu as both the proceed and the cancel target. The method returns before
            // ShowedPopupLastTime is read or written, so this popup can appear even right after
            // another one.
            FirstTimeJumpPopup.Show(cancelMenu, cancelMenu);
            CurrentPopup = FirstTimeJumpPopup;
            return true;
        }

        // Prevent showing any popups when the player has not seen a popup last time
        if (ShowedPopupLastTime)
        {
            ShowedPopupLastTime = false;
            return false;
        }

        bool result = false;

        // The first matching component that activates wins. Matching components tried before it
        // that reach their counter check still advance their stored death count, even when they
        // don't show.
        foreach (DeathPopupComponent comp in ShuffledDeathPopups)
        {
            if (comp.DeathReason == status)
            {
                result = comp.TryActivate(cancelMenu);

                if (result)
                {
                    CurrentPopup = comp.Popup;
                    break;
                }
            }
        }

        ShowedPopupLastTime = result;

        if (result)
        {
            return true;
        }

        // Prevent any ads appearing for the first few runs
        if (!ScoreoidManager.HasPlayer || ScoreoidManager.Player.TotalGames < 5 || CurrencyManager.HelpPopupShownLastRun)
        {
            return false;
        }

        // Each type has its own condition. If the condition fails, result stays false and the loop
        // moves on to the next component, and a type not listed in the switch never activates.
        foreach (AdPopupComponent comp in ShuffledAdPopups)
        {
            switch (comp.Type)
            {
                case PopupType.Badges:
                    // Needs at least 10 games, fewer than 30 completed achievements, and the
                    // badges page not yet shown.
                    if (ScoreoidManager.Player.TotalGames >= 10 && AchievementManager.NumberOfCompletedAchievements < 30 && !Badges.BadgesShown)
                    {
                        result = comp.TryActivate(cancelMenu);
                    }
                    break;
                
                case PopupType.StoreItem:
                    // Product is still null when no StoreItemName was set or when the store items
                    // have not been confirmed yet.
                    if (comp.Product != null && !comp.Product.IsPurchased)
                    {
                        // The proceed button leads to the Powerups menu, and cancelling leads to
                        // cancelMenu.
                        result = comp.TryActivate(MenuType.Powerups, cancelMenu);
                    }
                    break;

                case PopupType.GoPro:
                    if (!StoreManager.IsProVersion && !GoProMenu.GoProShown)
                    {
                        result = comp.TryActivate(MenuType.Powerups, cancelMenu);
                    }
                    break;

                case PopupType.Leaderboard:
                    // Only players whose best score is between 1 and 299999 are shown the
                    // leaderboard popup.
                    if (ScoreoidManager.Player.BestScore > 0 && ScoreoidManager.Player.BestScore < 300000)
                    {
                        result = comp.TryActivate(cancelMenu);
                    }   
                    break;

                case PopupType.Music:
                    if (!About.MusicPageVisited)
                    {
                        result = comp.TryActivate(cancelMenu);
                    }
                    break;
            }

            if (result)
            {
                CurrentPopup = comp.Popup;
                break;
            }
        }

        // Records whether an advert popup was shown, so the next call skips everything when it
        // was.
        ShowedPopupLastTime = result;

        return result;
    }

    public void CloseAnyPopups()
    {
        if (CurrentPopup != null)
        {
            CurrentPopup.Hide();
        }
    }

    /// <summary>
    /// Fisher–Yates shuffle on a copy of the list. For 3 items, i=0 swaps with a random index from
    /// 0 to 2, then i=1 swaps with index 1 or 2. The loop stops before the last slot because it
    /// could only swap with itself. An empty list comes back empty.
    /// </summary>
    public static List<T> ShuffleList<T>(List<T> sequence)
    {
        T[] temp = sequence.ToArray();

        System.Random r = new System.Random();

        for (int i = 0; i < temp.Length - 1; i++)
        {
            // The upper bound of Next is exclusive and the lower bound inclusive, so j can equal i
            // and leave that item in place.
            int j = r.Next(i, temp.Length);

            T value = temp[i];
            temp[i] = temp[j];
            temp[j] = value;
        }

        return new List<T>(temp);
    }

    /// <summary>
    /// Pairs a death reason with a popup about a powerup. With the default Interval of 5, the
    /// stored count starts at -1, so the first qualifying death shows the popup and sets the count
    /// to 0. The next five qualifying deaths raise it to 5, and the sixth shows it again.
    /// </summary>
    [Serializable]
    public class DeathPopupComponent
    {
        public GameEndStatus DeathReason;
        public PopupBase Popup;
        public PowerupType Powerup;
        public int Interval = 5;

        /// <summary>
        /// In-memory mirror of the PlayerPrefs value. -1 means the popup has never been shown.
        /// </summary>
        private int CurrentDeathCount { get; set; }

        private string Name
        {
            get
            {
                // Unity's bool conversion also treats a destroyed popup as missing. Because
                // PrefsKey reads Name, Init and TryActivate throw when Popup is unset.
                if (!Popup)
                {
                    throw new Exception("Popup can not be null on DeathPopupComponent");
                }

                return Popup.name;
            }
        }

        /// <summary>
        /// The key comes from the popup's object name, so components that share a popup also share
        /// one counter.
        /// </summary>
        private string PrefsKey { get { return "DeathCount_" + Name; } }

        private bool ShownInSession { get; set; }
        private PowerupBase ActualPowerup { get; set; }

        public void Init()
        {
            // Seeding -1 makes the first qualifying death on this device show the popup.
            if (!PlayerPrefs.HasKey(PrefsKey))
            {
                PlayerPrefs.SetInt(PrefsKey, -1);
            }

            ActualPowerup = PowerupManager.GetPowerupByType<PowerupBase>(Powerup);
            CurrentDeathCount = PlayerPrefs.GetInt(PrefsKey);
        }

        /// <summary>
        /// Returns false without counting when this component already showed once, when
        /// PowerupManager reports a usage state for the powerup, when the powerup is permanently
        /// available, or before store items are confirmed.
        /// </summary>
        public bool TryActivate(MenuType cancelMenu)
        {
            if (ShownInSession)
            {
                return false;
            }

            bool result = false;

            if (PowerupManager.GetPowerupUsageState(Powerup))
            {
                return false;
            }

            if (ActualPowerup.Availability == PowerupBase.PowerupAvailability.Permanent)
            {
                return false;
            }

            if (!StoreManager.StoreItemsConfirmed)
            {
                return false;
            }

            if (CurrentDeathCount == -1 || CurrentDeathCount >= Interval)
            {
                if (Popup != null)
                {
                    Popup.Show(cancelMenu, cancelMenu);
                }

                CurrentDeathCount = 0;
                result = true;
                ShownInSession = true;
            }
            else
            {
                ++CurrentDeathCount;
            }
         
            // Persisted on every counted call, so progress toward the next showing survives
            // restarts.
            PlayerPrefs.SetInt(PrefsKey, CurrentDeathCount);
         
            return result;
        }
    }

    /// <summary>
    /// An advert popup chosen by Type. A non-default StoreItemName links it to a store product.
    /// </summary>
    [Serializable]
    public class AdPopupComponent
    {
        public PopupBase Popup;
        public PopupType Type;
        public StoreItemName StoreItemName;

        public bool ShownInSession { get; private set; }
        public StoreItem Product { get; set; }

        public void Init()
        {
            // The default enum value means no product. Otherwise the key is "thejump." followed by
            // the enum name.
            if (StoreItemName != default(StoreItemName))
            {
                Product = StoreManager.Items["thejump." + StoreItemName];
            }
        }

        /// <summary>
        /// Dismissing goes to cancelMenu, and proceeding goes to MenuType.None.
        /// </summary>
        public bool TryActivate(MenuType cancelMenu)
        {
            return TryActivate(MenuType.None, cancelMenu);
        }

        public bool TryActivate(MenuType proceedMenu, MenuType cancelMenu)
        {
            if (ShownInSession)
            {
                return false;
            }

            // Marked before the null check, so a component without a popup still counts as shown
            // and returns true.
            ShownInSession = true;

            if (Popup != null)
            {
                Popup.Show(proceedMenu, cancelMenu);
            }

            return true;
        }
    }

    public enum PopupType
    {
        Badges,
        Music,
        GoPro,
        Leaderboard,
        StoreItem
    }
}
