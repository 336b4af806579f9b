/*
 * Shows or hides one object through public calls and forces it active on Awake. refreshHeight
 * resets the drag panel's position and then shows the object. scrollBack springs the scrolly panel
 * toward a fixed local position with strength 2.5.
 */
using UnityEngine;

public class hidePanel : MonoBehaviour
{
    public GameObject showHideObject;
    public UIPanel myPanel;
    public UIDraggablePanel dragPanel;
    public UIDraggablePanel scrolly;

    public void Awake()
    {
        NGUITools.SetActive(showHideObject, true);
    }

    public void hideMyObject()
    {
        NGUITools.SetActive(showHideObject, false);
    }

    public void showMyObject()
    {
        NGUITools.SetActive(showHideObject, true);
    }

    public void refreshHeight()
    {
        dragPanel.ResetPosition();
        this.showMyObject();
    }

    public void scrollBack()
    {
        SpringPanel.Begin(scrolly.gameObject, new Vector3(0, -730, -20), 2.5f);
    }
}
