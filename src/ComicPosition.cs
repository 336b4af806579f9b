/*
 * One second after Start, moves ObjectToMove to half the UI root's manual height; for a height of
 * 720 that is y = 360.
 */
using UnityEngine;

public class ComicPosition : MonoBehaviour
{
    #region Inspector variables

    public Transform ObjectToMove;

    public UIRoot UIRoot;

    #endregion

    #region Methods

    private void Start()
    {
        this.Invoke("SetSpritePosition", 1);
    }

    private void SetSpritePosition()
    {
        this.ObjectToMove.localPosition = new Vector3(0, this.UIRoot.manualHeight / 2, 0);
    }

    #endregion
}
