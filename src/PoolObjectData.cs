using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Describes an object to be pooled.
/// </summary>
public class PoolObjectData : FoxBase 
{
	/// <summary>
	/// Generates a random 10-character ID.
	/// </summary>
	public string UniqueID = System.Guid.NewGuid().ToString().Substring(0, 10);
	
	/// <summary>
	/// Gets THIS object's position.
	/// </summary>
	public Vector3 Position
	{
		get
		{
			return this.transform.position;
		}
	}
	
	/// <summary>
	/// Gets THIS object's rotation.
	/// </summary>
	public Quaternion Rotation
	{
		get
		{
			return this.transform.rotation;
		}
	}
	
	/// <summary>
	/// Gets a GameObject relative to this PoolObjectData.
	/// </summary>
	public GameObject CachedGameObject
	{
		get;
		private set;
	}

	public List<Renderer> CachedRenderers
	{
		get;
		private set;
	}

	public Transform CachedTransform
	{
		get;
		private set;
	}

	/// <summary>
	/// Initializes cached references.
	/// </summary>
	public void Init()
	{
		// Must run before CachedTransform or CachedRenderers are used, since both stay null until
		// then.
		this.CachedGameObject = this.gameObject;
		this.CachedTransform = this.transform;
		this.CachedRenderers = this.GetComponentList<Renderer>(true);
		
		// Throws for objects with no renderer, so every pooled object needs at least one.
		if(this.CachedRenderers.Count == 0)
			throw new System.Exception("Failed on "+this.UniqueID);
	}

	/// <summary>
	/// Enables/disables all renderers.
	/// </summary>
	/// <param name="state"></param>
	public void SetRendererState(bool state)
	{
		// Calls before Init do nothing.
		if(this.CachedRenderers == null) return;
		
		foreach(var rend in this.CachedRenderers)
		{
			rend.enabled = state;
		}
	}

	public void UpdateLightmaps(int index, Vector4 offset)
	{
		if(this.CachedRenderers == null) return;
		
		foreach(var rend in this.CachedRenderers)
		{
			// Every renderer gets the same lightmap index and tiling offset.
			rend.lightmapTilingOffset = offset;
			rend.lightmapIndex = index;
		}
	}
}
