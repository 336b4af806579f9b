/*
 * On Awake, refreshes the panel, then keeps its clip centre while setting the clip width to 700
 * and the height to 65% of the root's manual height. A manual height of 1024 gives 665.6.
 */
using UnityEngine;

public class setRootRes : MonoBehaviour
{
    public UIRoot myUIRoot;
    public Transform myUI;
    public UIPanel panel;

    public Vector4 hello;

    private void Awake()
    {
        this.panel.Refresh();
        this.setPanel();
    }

    private void setPanel()
    {
        this.hello.x = this.panel.clipRange.x;
        this.hello.y = this.panel.clipRange.y;
        this.hello.z = 700f;
        this.hello.w = this.myUIRoot.manualHeight * 0.65f;
        this.panel.clipRange = this.hello;
    }
}
