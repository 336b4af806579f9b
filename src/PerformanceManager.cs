/*
 * Measures the frame rate for Duration seconds of real time and stores a device performance level.
 * From saved settings, PreInit schedules a check after 1 s, applies low quality, or restores high
 * quality. While a check runs, Update counts frames and calls Analyze once Duration has passed.
 * Analyze compares the average FPS with Threshold, saves Low or High together with flags that
 * record which tests have happened, and disables the ToDisable objects on Low. The other reset
 * hooks are empty.
 */
#region FOX

using UnityEngine;

#endregion

public class PerformanceManager : FoxBase, IAdvancedResetable, IResetable
{
	#region Variables

	public GameObject[]	ToDisable;
	public float Duration = 3;
	/// <summary>
	/// Average FPS below this value means Low.
	/// </summary>
	public float Threshold = 25;

	#endregion

	#region Properties

	private int TotalFrames { get; set; }
	private int CurrentSample { get; set; }

	private float StartTime { get; set; }
	private bool IsRunning { get; set; }

	/// <summary>
	/// Static and set only by SetQuality, so PreInit can skip calls that would change nothing.
	/// </summary>
	public static bool IsOptimized { get; set; }

	#endregion


	
	private void StartChecking()
	{
		// Enables the component so Update runs; Analyze disables it again.
		enabled = true;

		IsRunning = true;

		TotalFrames = 0;

		StartTime = Time.realtimeSinceStartup;


	}

	private void Update()
	{
		if( !IsRunning )
		{
			return;
		}

		if( Time.realtimeSinceStartup - StartTime >= Duration )
		{
			Analyze();
		}
		else
		{
			TotalFrames++;
		}
	}

	private void Analyze()
	{
		IsRunning = false;
		enabled = false;

		// For example, 60 frames in 3 s is 20 fps, which is below 25, so the level is Low.
		float fps = (float)TotalFrames / Duration;

		if( GameManager.Settings.Performance == DevicePerformance.Low )
		{
			// Read before the level is overwritten, so only the retest of a Low device sets this
			// flag.
			GameManager.Settings.HaveLoggedLowQualityFPS = true;
		}

		if( !TutorialManager.IsActive )
		{
			// A run during the tutorial does not count, so PreInit retests High devices later.
			GameManager.Settings.HaveTestedPerfInGameMode = true;
		}

		if( fps < Threshold )
		{
			SetQuality( false );

			GameManager.Settings.Performance = DevicePerformance.Low;
		}
		else
		{
			// A High result doesn't call SetQuality(true); a later PreInit restores the objects
			// when it finds High and IsOptimized.
			GameManager.Settings.Performance = DevicePerformance.High;
		}

		Debug.Log( string.Format( "Detected performance level: {0}  |  FPS: {1}  |  Model name: {2}", GameManager.Settings.Performance, fps, GameManager.DeviceModel ) );

		GameManager.SaveSettings();
	}

	private void SetQuality( bool useHighQuality )
	{
		foreach( GameObject go in ToDisable )
		{
			go.SetActiveRecursively( useHighQuality );
		}

		IsOptimized = !useHighQuality;
	}


	public void InitResurrection( Vector3 position )
	{

	}

	public void EndResurrection()
	{

	}

	#region Reset

	public void PreInit()
	{
		if( GameManager.Settings.Performance == DevicePerformance.Unitialized )
		{
			Invoke( "StartChecking", 1 );
		}
		else if( GameManager.Settings.Performance == DevicePerformance.High &&
			!GameManager.Settings.HaveTestedPerfInGameMode && !TutorialManager.IsActive )
		{
			Invoke( "StartChecking", 1 );
		}
		else if( GameManager.Settings.Performance == DevicePerformance.Low &&
			!GameManager.Settings.HaveLoggedLowQualityFPS )
		{
			// A Low device that has not logged a low-quality run is retested once with low quality
			// already applied.
			SetQuality( false );
			Invoke( "StartChecking", 1 );
		}
		else if( GameManager.Settings.Performance == DevicePerformance.Low && !IsOptimized )
		{
			SetQuality( false );
		}
		else if( GameManager.Settings.Performance == DevicePerformance.High && IsOptimized )
		{
			SetQuality( true );
		}
	}

	public void InitializeGame()
	{

	}

	public void PostInit()
	{

	}

	public void PreReset()
	{

	}

	public void ResetGame()
	{

	}

	public void PostReset()
	{

	}

	#endregion
}
