/*
 * Achievement badge menu. When achievements finish loading it adds one badge per achievement to
 * the grid. Each later refresh updates every badge, asks for a store review and marks the badges
 * as shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class Badges : MenuBase
{
	#region Properties

    public GameObject BadgesTarget;
    public GameObject BadgesPrefab;
    public UIGrid Grid;
    public GameObject PrefabRoot;

    private List<BadgeComponent> BadgeComponents { get; set; }

    public static bool BadgesShown { get; private set; }

    #endregion

	void Awake()
	{
        BadgeComponents = new List<BadgeComponent>();

        // Without an achievement manager no handler is attached, so no badges are ever built.
        if (AchievementManager.Current != null)
        {
            AchievementManager.Current.AchievementsLoaded += new System.EventHandler(AchievementsLoaded);
        }
	}

    void AchievementsLoaded(object sender, System.EventArgs e)
    {
		// The list is recreated on each load, so only badges from the latest load get refreshed.
		BadgeComponents = new List<BadgeComponent>();

        foreach (var achievement in AchievementManager.Achievements) {
            var badge = NGUITools.AddChild(BadgesTarget, BadgesPrefab);
            var comp = badge.GetComponent<BadgeComponent>();
            comp.Init(achievement);

            Grid.repositionNow = true;

			BadgeComponents.Add(comp);
        }

        // Deactivates every child of PrefabRoot once all badges have been created.
        NGUITools.SetActiveChildren(PrefabRoot, false);
    }

    public override void RefreshContent()
    {
        Grid.repositionNow = true;
        base.RefreshContent();

        // BadgeComponents stays empty until AchievementsLoaded has run.
        foreach (BadgeComponent comp in BadgeComponents)
        {
            comp.Refresh();
        }

        StoreManager.AskForReview();

        BadgesShown = true;
    }
}
