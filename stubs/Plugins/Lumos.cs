// Stand-in for the Lumos analytics plug-in: a scene component; its sends are logged.
using UnityEngine;

/// <summary>
/// Analytics: the scene's instance, kept across levels; SendQueued logs what would be sent with the
/// recording flags and whether the session timer is paused.
/// </summary>
public class Lumos : MonoBehaviour
{
	public static Lumos instance;

	public bool recordErrors;
	public bool recordLogs;
	public bool recordWarnings;

	bool timerPaused;

	void Awake()
	{
		if (instance && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static void PauseTimer()
	{
		if (instance)
		{
			instance.timerPaused = true;
		}
	}

	public static void ResumeTimer()
	{
		if (instance)
		{
			instance.timerPaused = false;
		}
	}

	public void SendQueued()
	{
		Debug.Log("Lumos: send queued data (timer " + (timerPaused ? "paused" : "running") + ", recording logs " + recordLogs + ", warnings " + recordWarnings + ", errors " + recordErrors + ")");
	}
}
