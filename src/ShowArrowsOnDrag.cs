using Object = System.Object;
using UnityEngine;

/// <summary>
/// When dragging the panel containing the cards, 
/// the arrows are hidden to improve experience and then shown again
/// when the object idles for a certain time
/// </summary>
public class ShowArrowsOnDrag : FoxBase
{
    public UIDraggablePanel Panel;

    public UIPanel ShowMoreArrows;

    public float Delay = 4F;

    private void Start()
    {
        Panel.onDragFinished += new UIDraggablePanel.OnDragFinished(DragEnded);
    }

    /// <summary>
    /// NGUI sends this while dragging. It cancels any pending show so the arrows stay hidden
    /// mid-drag.
    /// </summary>
    private void OnDrag()
    {
        if (IsInvoking("ShowArrows"))
        {
            CancelInvoke("ShowArrows");
        }

        ShowMoreArrows.enabled = false;
    }

    private void DragEnded()
    {
        if (IsInvoking("ShowArrows"))
        {
            CancelInvoke("ShowArrows");
        }

        // Each drag end restarts the timer, so the arrows return Delay seconds after the last drag
        // (4 by default).
        Invoke("ShowArrows", Delay);
    }

    private void ShowArrows()
    {
        ShowMoreArrows.enabled = true;
    }
}
