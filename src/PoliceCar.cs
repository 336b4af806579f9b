using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements chasing for the police, getting near to the player all the time.
/// </summary>
public class PoliceCar : FoxBase, IResetable
{
    // Static Fields ---------------------
    private static PoliceCar _Current;

    // Static Properties -------------------------------
    /// <summary>
    /// Gets the current instance.
    /// </summary>
    public static PoliceCar Current
    {
        get
        {
            if (_Current == null)
            {
                // Looked up once and cached; the lookup repeats on every access while the cache is
                // still null.
                _Current = FoxBase.GetObject<PoliceCar>();
            }
            return _Current;
        }
    }

    // Fields ------------------------------
    /// <summary>
    /// The new parent object that will be chased
    /// </summary>
    public Transform ChasedObject;
    /// <summary>
    /// the time that has to be chased
    /// </summary>
    public float DelayInSeconds = 0.3f;
    /// <summary>
    /// the speed to interpolate towards
    /// </summary>
    public float InterpolationSpeed = 5f;
    /// <summary>
    /// minimum distance
    /// </summary>
    public float MinDistance = 0.8f;
    /// <summary>
    /// maximum distance
    /// </summary>
    public float MaxDistance = 1.3f;

    // Private Properties ------------------------------
    /// <summary>
    /// a reference to the cached transform
    /// </summary>
    private Transform CachedTransform { get; set; }
    /// <summary>
    /// cached list of renderers
    /// </summary>
    private List<Renderer> CachedRenderers { get; set; }
    /// <summary>
    /// the saved positions
    /// </summary>
    private Queue<Vector3> Positions { get; set; }
    /// <summary>
    /// the saved rotations
    /// </summary>
    private Queue<Quaternion> Rotations { get; set; }
    /// <summary>
    /// a flag indicating whether we are yet running
    /// </summary>
    private bool IsRunning { get; set; }
    /// <summary>
    /// a flag indicating whether we are tracking
    /// </summary>
    private bool IsTracking { get; set; }
    /// <summary>
    /// the current and target distances for interpolation
    /// </summary>
    private float CurrentDistance { get; set; }
    private float TargetDistance { get; set; }

    // Event handling -------------------------------
    // Use this for initialization
    void Start()
    {
        // The queues are created here; InitializeGame clears them, so Start has to run first.
        Positions = new Queue<Vector3>();
        Rotations = new Queue<Quaternion>();
        
        // cache several important fields
        CachedTransform = base.transform;
        CachedRenderers = base.GetComponentList<Renderer>();

        // reset renderers
        foreach (var ren in CachedRenderers)
        {
            // Hidden until Update decides visibility.
            ren.enabled = false;
        }
    }

	/// <summary>
	/// Update is called once per frame
	/// </summary>
    void Update()
    {
		// toggle renderers only when not viewing from behind and not being in speed lock
		foreach (var ren in CachedRenderers)
		{
			// Re-evaluated every frame; if any single condition fails, the car is hidden for that
			// frame.
			ren.enabled =
				!GameCamera.Current.HasSpecialSettings &&
				GameCamera.Current.CurrentTargetOffset.z < 0.8f &&
				PathFinder.Current.State == PathFinder.PathFinderState.Active &&
				SpeedHandler.Current.CurrentSpeedLevelIndex < 2 &&
				!RescueManager.IsActive;

        }

		// update distance interpolation
		CurrentDistance = Mathf.Lerp(CurrentDistance, TargetDistance, Time.deltaTime * InterpolationSpeed);
    }

    /// <summary>
	/// The actual chasing routine. Called in guard manager
    /// </summary>
    public void Chase()
    {
        // do not update while game time is paused or is really low because it would make too much trouble
        if (Time.timeScale <= 0.3f)
        {
            // No samples are queued while time runs this slow, so the car holds still and its
            // history simply pauses.
            return;
        }

        // don't track on the first frame because our position and rotation isn't valid yet
        if (IsTracking)
        {
            // save last positions/rotations of target for delayed transform change
            Positions.Enqueue(ChasedObject.position);
            // Positions and rotations are enqueued and dequeued together, so they stay paired
            // sample by sample.
            Rotations.Enqueue(ChasedObject.rotation);
        }

        // return when no items
        if (Positions.Count == 0)
        {
            // Before StartTracking nothing has been queued, so the car is left where it is.
            return;
        }

		// only chase when activated by timer
        if (IsRunning)
        {
            // read next position and final interpolation
            Vector3 nextPos = Positions.Dequeue();
            float worldDist = Vector3.Distance(ChasedObject.position, nextPos);
            // The factor is CurrentDistance / worldDist, clamped to 0..0.99. A sample 4 units back
            // with distance 1 gives 0.25, a quarter of the way toward the old sample. A sample
            // nearer than CurrentDistance, or at the same spot, caps at 0.99.
            float factor = Mathf.Clamp(CurrentDistance / worldDist, 0.0f, 0.99f);

            // this is the heart of the system:
            // we don't just put the police car directly behind us, but actually using a follow delay based on chase distance
            Vector3 newPos = Vector3.Lerp(ChasedObject.position, nextPos, factor);
            CachedTransform.position = newPos;
            // Dequeued in step with the position above.
            CachedTransform.rotation = Rotations.Dequeue();
        }
    }

    private void StartTracking()
    {
        // enable tracking from from now on
        base.enabled = true;
        IsTracking        = true;
        // Until StartChase fires, samples only pile up, so the queue holds about DelayInSeconds
        // worth of Chase calls. After that, each call adds one and removes one, which keeps that
        // lag.
        base.Invoke("StartChase", DelayInSeconds);
    }

    private void StartChase()
    {
        IsRunning = true;
    }

    private void ChangeTargetDistance()
    {
        // get random distance
        TargetDistance = UnityEngine.Random.Range(MinDistance, MaxDistance);
    }

    #region IResetable Members

    public void InitializeGame()
    {
        // don't do anything when tutorial is active
        if (TutorialManager.IsActive)
        {
            return;
        }

        // Starts at the far end of the range and drifts from there.
        CurrentDistance = TargetDistance = MaxDistance;
        // Picks a new target distance every second; Update eases CurrentDistance toward it.
        base.InvokeRepeating("ChangeTargetDistance", 1.0f, 1.0f);

        // Tracking begins 5 seconds after initialization.
        base.Invoke("StartTracking", 5f);
        IsTracking = false;
        // Drops history from a previous run so no stale positions are replayed.
        Positions.Clear();
        Rotations.Clear();
    }

    public void ResetGame()
    {
        foreach (var ren in CachedRenderers)
        {
            ren.enabled = false;
        }

        base.enabled = false;
        IsTracking = false;
        IsRunning = false;
        // A run left within 5 s would otherwise start tracking between runs.
        base.CancelInvoke();
    }
    #endregion
}
