/*
 * Copies alpha onto the widget every frame; if no widget is set, it uses the one on this object,
 * found at enable. On disable it applies alphaOnDisable once, unless that is -1, which keeps the
 * current alpha.
 */
using UnityEngine;

public class WidgetAlpha : MonoBehaviour
{
    public UIWidget widget;
    public float alpha = 1f;
    public float alphaOnDisable = -1f;

    void Update () 
    {
        widget.alpha = alpha;
    }

    void OnEnable()
    {
        if (widget == null)
        {
            widget = GetComponent<UIWidget>();
        }
    }

    void OnDisable()
    {
        if (alphaOnDisable == -1f)
        {
            return;
        }
        alpha = alphaOnDisable;
        Update();
    }
}
