using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Invincibility mode, which shows the ghost road and shield while active.
/// </summary>
public class InvinciblePowerup : PowerupBase 
{
	/// <summary>
	/// An instance of the Ghost Road.
	/// </summary>
	public Transform GhostRoad;
	public Transform Shield;
	
	/// <summary>
	/// The main Game camera reference.
	/// </summary>
	public Camera GameCam;
	/// <summary>
	/// Main Game camera's GhostRoad component.
	/// </summary>
	public Camera GhostRoadCam;
	/// <summary>
	/// Defines how a ghost road builds up over time before being displayed.
	/// </summary>
	public float VerticalOffset = 0.02f;

	public float FlashingFrequency = 3f;

	private Material ShieldMaterial { get; set; }
	private List<Renderer> Renderers { get; set; }

	/// <summary>
	/// Gets a reference to PathFinder object.
	/// </summary>
	private PathFinder PathFinder { get; set; }
	
	/// <summary>
	/// Gets offset of the Ghost road to path finder.
	/// </summary>
	private Vector3 OffsetToFinder { get; set; }

	#region Event Management

	/// <summary>
	/// INITIALIZATION
	/// </summary>
	private void Start()
	{
		// The shared material is changed, so every renderer using it flashes. Deactivate restores
		// alpha 0.5.
		ShieldMaterial = Shield.renderer.sharedMaterial;
		Renderers = new List<Renderer>();
		// Only renderers enabled at Start are collected. Renderers that start disabled are never
		// touched.
		foreach(var rend in GhostRoad.GetComponentsInChildren<Renderer>())
			if(rend.enabled)
				Renderers.Add(rend);

		foreach(var rend in Shield.GetComponentsInChildren<Renderer>())
			if(rend.enabled)
				Renderers.Add(rend);
		
		this.PathFinder = GetObject<PathFinder>();

		// Hides the collected renderers one per frame.
		StartCoroutine(this.SetRendererStateAsync(false));
		
		this.OffsetToFinder = this.PathFinder.CachedTransform.position - this.GhostRoad.position;
	}	

	/// <summary>
	/// Updates the ghost road camera and makes the shield flash while finishing up.
	/// </summary>
	private void Update()
	{
		if(!IsActive) return;
		if(this.PathFinder == null) return;
		// Re-evaluated every frame, so this overrides the enabling in Activate while jumping or
		// between sections.
		this.GhostRoadCam.enabled = !Player.Current.IsJumping && !TrackBuilder.Current.CurrentSection.IsBetweenSection;
		this.GhostRoadCam.fov = GameCam.fov;
		
		if(State == PowerupState.FinisingUp)
		{
			var clr = ShieldMaterial.GetColor("_TintColor");
			// Alpha swings between 0 and 0.5. At frequency 3 a full cycle takes 1/3 s.
			clr.a = Mathf.PingPong(Time.time*FlashingFrequency, 0.5f);
			ShieldMaterial.SetColor("_TintColor", clr);
		}
	}
	#endregion

	/// <summary>
	/// Activates invincible mode.
	/// </summary>
	public override void Activate()
	{
		SpeedHandler.Current.MaximizeSpeed();
		GhostRoadCam.enabled = true;
		
		// handle timer
		base.Activate();
		
		// handle visual state
		this.StopAllCoroutines();
		StartCoroutine(this.SetRendererStateAsync(true));
	}

	/// <summary>
	/// Deactivates invincible mode smoothly.
	/// </summary>
	public override void Deactivate()
	{
		GhostRoadCam.enabled = false;
		base.Deactivate();
		
		this.StopAllCoroutines();
		StartCoroutine(this.SetRendererStateAsync(false));
		
		var clr = ShieldMaterial.GetColor("_TintColor");
		clr.a = 0.5f;
		ShieldMaterial.SetColor("_TintColor", clr);
	}

	private IEnumerator SetRendererStateAsync(bool state)
	{
		foreach(var rend in Renderers)
		{
			rend.enabled = state;
			// One renderer per frame, so N renderers take N frames to switch.
			yield return new WaitForEndOfFrame();
		}
	}
}
