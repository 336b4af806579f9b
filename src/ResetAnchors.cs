/*
 * Records each anchor's relative offset at Start and writes those offsets back on InitializeGame,
 * undoing any change made during a game; ResetGame does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResetAnchors : FoxBase, IResetable
{
    #region Variables

    private Dictionary<UIAnchor, Vector2> StartOffsets { get; set; }

    #endregion

    #region Inspector variables

    public UIAnchor[] Anchors;

    #endregion

    #region Methods

    private void Start()
    {
        this.StartOffsets = new Dictionary<UIAnchor, Vector2>();
        foreach (var anchor in this.Anchors)
        {
            // Dictionary.Add throws on a repeated key, so every anchor in the array must be
            // distinct.
            this.StartOffsets.Add(anchor, anchor.relativeOffset);
        }
    }

    public void InitializeGame()
    {
        foreach (var anchor in this.Anchors)
        {
            anchor.relativeOffset = this.StartOffsets[anchor];
        }
    }

    public void ResetGame()
    {
    }

    #endregion
}
