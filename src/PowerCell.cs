using TempestVisualization;
using UnityEngine;

/// <summary>
/// This is a general powercell that can be put into a level both as a handpicked item as well as an item placed 
/// by a powercell field
/// </summary>
public class PowerCell : AreaBase
{
    #region Fields

    float CurrentValue;

    #endregion

    #region Properties

    /// <summary>
    /// The transform that actually needs to be moved when the player gains magnetism - others are too heavy and 
    /// would put a stronger strain on the system
    /// </summary>
    public Transform VisualTransform { get; set; }

    float MagnetStrength { get; set; }

    float Radius { get; set; }

    /// <summary>
    /// Get/set the target during magnetized state 
    /// </summary>
    public Vector3 TargetOffset { get; set; }

    Vector3 InitialChildPosition { get; set; }     

    #endregion

    #region Methods

    #region Unity

    protected override void Start()
    {
        base.Start();
        VisualTransform = SpecialPivot;
        InitialChildPosition = VisualTransform.localPosition;
        enabled = false;
    }

    protected override void DelayedInit()
    {
        base.DelayedInit();

        // CachedRenderer equals the parent cell transform - thus it isn't updated and an additional get is required
        //
        foreach (Renderer childRenderer in SpecialPivot.GetComponentsInChildren<Renderer>())
        {
            EnabledRenderers.Add(childRenderer);
        }
    }

    void LateUpdate()
    {
        Vector3 targetPos = Player.Current.CachedTransform.position + 
			(Player.Current.CachedTransform.TransformDirection(TargetOffset));

        CurrentValue += Time.deltaTime;            
        // The blend factor grows with elapsed time, so the cell closes in faster each frame; with
        // strength 2 and radius 4, it reaches 1 after 2 seconds and snaps onto the target.
        VisualTransform.position = Vector3.Lerp(VisualTransform.position, targetPos, CurrentValue * MagnetStrength / Radius);
        CachedTransform.position = Vector3.Lerp(CachedTransform.position, targetPos, CurrentValue * MagnetStrength / Radius);
    }

    #endregion

    #region Methods

    public void ActivateMagnet(float strength, float radius, Vector3 offset)
    {            
        TargetOffset = offset;
        // Lane checks are turned off while the cell flies, and they are turned back on in
        // DeactivateMagnet.
        CheckLaneIndex = false;
        MagnetStrength = strength;
        CurrentValue = 0.0f;
        Radius = radius;

        enabled = true;
        // Detached so the visual moves in world space, independent of the cell's parent.
        VisualTransform.parent = null;
    }

    public void DeactivateMagnet()
    {
        // Reattaches the visual to the cell and resets its local position; the start position was
        // recorded as a local position.
        VisualTransform.parent = CachedTransform;
        VisualTransform.localPosition = InitialChildPosition;

        CheckLaneIndex = true;
        enabled = false;
    }

    protected override void OnTriggerEnter(Collider col)
    {
        base.OnTriggerEnter(col);
        DeactivateMagnet();
    }

    public override void InitializeGame()
    {
        base.InitializeGame();

		// In the tutorial, collected cells come back; otherwise they stay disabled.
		if (TutorialManager.IsActive)
		{
			HitAction = AreaHideType.HideAndReenable;
		}
		else
		{
			HitAction = AreaHideType.HideAndDisable;
		}
    }

    #endregion
    #endregion    
}
