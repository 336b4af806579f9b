using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Describes a magnet powerup.
/// </summary>
public class MagnetPowerup : PowerupBase 
{
	public GameObject MagnetSphere;
	public Camera MagnetCamera;
	public Camera GameCamera;
	/// <summary>
	/// Maximum radius of the magnet powerup.
	/// </summary>
	public float Radius = 10f;
	/// <summary>
	/// The strength of magnetic pull.
	/// </summary>
	public float MagnetStrength = 1f;
	public float FlashingFrequency = 3f;
	/// <summary>
	/// Passed to each attracted cell with the strength and radius.
	/// </summary>
	public Vector3 TargetOffset = new Vector3(0f, 0, 1f);

	private Material MagnetMaterial { get; set; }
	private Transform CachedTransform { get; set; }
	private Player Player { get; set; }

	private List<PowerCell> ActivatedCells { get; set; }

	#region Event Management

	/// <summary>
	/// Initializes references.
	/// </summary>
	private void Start()
	{
		this.CachedTransform = this.transform;
		this.Player = GetComponent<Player>();
		
		// The shared material is changed, so the flashing affects every renderer using it.
		// Deactivate restores alpha 0.5.
		this.MagnetMaterial = this.MagnetSphere.renderer.sharedMaterial;
		this.ActivatedCells = new List<PowerCell>();
	}
	#endregion

	#region Functions

	/// <summary>
	/// Activates Magnet mode, which attracts and collects all power cells within a certain radius.
	/// </summary>
	public override void Activate()
	{
		// handle timer
		base.Activate();

		// Activate leaves the camera on. Only LateUpdate keeps its field of view matched to the
		// game camera.
		MagnetCamera.enabled = true;
		// handle visual state
		MagnetSphere.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Starts an animation to make the magnet fade away.
	/// </summary>
	public override void Deactivate()
	{
		// handle timer
		base.Deactivate();
		
		// handle visual state
		MagnetCamera.enabled = false;
		this.MagnetSphere.SetActiveRecursively(false);
		
		var clr = this.MagnetMaterial.GetColor("_TintColor");
		clr.a = 0.5f;
		this.MagnetMaterial.SetColor("_TintColor", clr);
		
		foreach(var item in this.ActivatedCells)
			item.DeactivateMagnet();
	}

	public override void InitializeGame()
	{
		base.InitializeGame();
		
		this.ActivatedCells.Clear();
		
		// The sphere may be unassigned, so it is checked before hiding.
		if(this.MagnetSphere != null)
			this.MagnetSphere.SetActiveRecursively(false);
	}

	#endregion
		
	/// <summary>
	/// Handles applying the effect.
	/// </summary>
	private void LateUpdate()
	{
		if(!this.IsActive) return;
		
		MagnetCamera.fov = this.GameCamera.fov;
		
		// Keeps the sphere world-aligned whatever its parent's rotation.
		this.MagnetSphere.transform.rotation = Quaternion.identity;

		if(State == PowerupState.FinisingUp)
		{
			var clr = this.MagnetMaterial.GetColor("_TintColor");
			// Alpha swings between 0 and 0.5. At frequency 3 a full cycle takes 1/3 s.
			clr.a = Mathf.PingPong(Time.time*FlashingFrequency, 0.5f);
			this.MagnetMaterial.SetColor("_TintColor", clr);			
		}
		
		// get all power cells in near player's sections
		foreach(var cell in TrackBuilder.Current.CurrentGameSection.PowerCells)
		{
			// Only cells that are disabled and not yet triggered are pulled.
			if(cell.enabled || cell.Triggered) continue;
			
			// suck in if near
			if((cell.CachedTransform.position - this.CachedTransform.position).magnitude <= this.Radius)
			{
				// target player
				cell.ActivateMagnet(this.MagnetStrength, this.Radius, this.TargetOffset);
				// Recorded so Deactivate can release every pulled cell. The list is cleared only
				// in InitializeGame.
				this.ActivatedCells.Add(cell);
			}
		}
	}
}
