/*
 * Swaps the global fog settings around this camera's render and moves the skybox transform along
 * with a parent. Start copies the scene's fog into MainFogSettings; OnPreRender applies this
 * component's FogSettings and OnPostRender puts the copied ones back, so rendering after this
 * camera sees the scene fog again. ImmediateUpdate sets the rotation to the parent's plus Offset
 * and moves the skybox by a scaled share of the parent's movement since the previous call.
 */
using System;
using UnityEngine;

public class UpdateSkyboxCam : FoxBase
{
	public Vector3 Offset;
	public FogSettings FogSettings;
	public float TranslationMultiplier = 0.01f;
	private Vector3 LastPosition { get; set; }
	private Transform SkyboxTransform { get; set; }
	private FogSettings MainFogSettings { get; set; }

	// Use this for initialization
	void Start ()
	{
		SkyboxTransform = base.transform;
		MainFogSettings = new FogSettings();
		MainFogSettings.FogEnabled = RenderSettings.fog;
		MainFogSettings.FogColor = RenderSettings.fogColor;
		MainFogSettings.FogMode = RenderSettings.fogMode;
		MainFogSettings.LinearFogStart = RenderSettings.fogStartDistance;
		MainFogSettings.LinearFogEnd = RenderSettings.fogEndDistance;
		MainFogSettings.FogDensity = RenderSettings.fogDensity;
	}
	
	/// <summary>
	/// called by unity
	/// </summary>
	void OnPreRender()
	{
		UpdateSettings(FogSettings);
	}
	
	/// <summary>
	/// called by unity
	/// </summary>
	void OnPostRender()
	{
		UpdateSettings(MainFogSettings);
	}
	
	/// <summary>
	/// called by skybox offset script
	/// </summary> 
	public void ImmediateUpdate(Transform parent)
	{
		// apply immediately at desired parent transform
		if (parent == null)
		{
			return;
		}

		Vector3 rot = parent.eulerAngles + Offset;
		SkyboxTransform.rotation = Quaternion.Euler(rot);

		// apply parent translation
		Vector3 dist = parent.position - LastPosition;
		// With the default multiplier of 0.01, a parent move of 100 units shifts the skybox by 1
		// unit in world space.
		SkyboxTransform.Translate(dist * TranslationMultiplier, Space.World);
		// Stored so the next call moves the skybox only by the change since this one.
		LastPosition = parent.position;
	}

	/// <summary>
	/// updates global skybox fog settings from given settings
	/// </summary>
	private void UpdateSettings(FogSettings settings)
	{
		RenderSettings.fog = settings.FogEnabled;
		RenderSettings.fogColor = settings.FogColor;
		RenderSettings.fogMode = settings.FogMode;
		RenderSettings.fogStartDistance = settings.LinearFogStart;
		RenderSettings.fogEndDistance = settings.LinearFogEnd;
		RenderSettings.fogDensity = settings.FogDensity;
	}
}

[Serializable]
public class FogSettings
{
	public Color FogColor = new Color(66/255f, 45/255f, 63/255f, 1.0f);
	public bool FogEnabled = true;
	public FogMode FogMode = FogMode.ExponentialSquared;
	public float FogDensity = 0.06f;
	public float LinearFogStart = 0;
	public float LinearFogEnd = 300.0f;
}
