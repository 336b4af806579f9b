using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Maintains object pools and instantiates objects on demand.
/// This class doesn't relate to model LODs (named Nearby, Far, Hidden - see: ModelLOD).
/// </summary>
public class PoolManager : FoxBase, IResetable
{
	/// <summary>
	/// Whether or not this controller should generate a default pool on the first run of the game. 
	/// </summary>
	public bool CreatePoolOnFirstGame = true;
	
	/// <summary>
	/// Awake adds each entry to ObjectPool under Data.UniqueID, so two entries with the same
	/// UniqueID make Awake throw on the duplicate key.
	/// </summary>
	public List<PoolSourceObject> ObjectMap;
	
	public int TotalInstanceCount = 0;
	
	/// <summary>
	/// Run resetting pool objects per frame instead of at once.
	/// </summary>
	public bool RunResetAsync = false;

	/// <summary>
	/// Gets a reference to the Singleton instance.
	/// </summary>
	public static PoolManager Current 
	{
		get
		{
			// Found by lookup on first use and cached. A lookup that finds nothing is retried on
			// the next access.
			if(_Current == null)
				_Current = GetObject<PoolManager>();
			
			return _Current;
		}
	}
	private static PoolManager _Current;
	
	/// <summary>
	/// Gets a dictionary of <see cref="PoolSourceObject"/>, indexed by <b>Object.PoolID</b>.
	/// </summary>
	public Dictionary<string, PoolSourceObject> ObjectPool
	{
		get;
		set;
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether a default pool has been instantiated.
	/// </summary>
	public static bool DefaultPoolCreated
	{
		get;
		private set;
	}

	/// <summary>
	/// Gets a reference to the transform component of this object.
	/// </summary>
	private Transform CachedTransform
	{
		get;
		set;
	}

	#region Event Management

	/// <summary>
	/// Initializes the manager.
	/// </summary>
	private void Awake()
	{
		// reference all transforms
		this.CachedTransform = this.transform;

		// init queues & add all pooled objects to the dictionary
		this.ObjectPool = new Dictionary<string, PoolSourceObject>();
		// Each source is registered and then initialised. Init needs this transform as the parent
		// of its pool root and enqueues the source's serialized DefaultPool.
		foreach(var sourceObj in this.ObjectMap)
		{
			this.ObjectPool.Add(sourceObj.Data.UniqueID, sourceObj);
			sourceObj.Init(this.CachedTransform);
		}
	}

	/// <summary>
	/// Handles the <see cref="TrackBuilder.SectionsLoaded"/> event.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void SectionsLoaded(object sender, System.EventArgs e)
	{
	}
	
	#endregion
	
	/// <summary>
	/// Analyzes all sections to find the maximum instance count of each object in one section, and
	/// adss up all counts to calculate the <see cref="TotalInstanceCount"/> property.
	/// <para>Has to be called before generating the default pool.</para>
	/// </summary>
	public static void CalculateInstanceCounts()
	{
		var counter_map = new Dictionary<PoolSourceObject, int>();
		Current.TotalInstanceCount = 0;
		
		// generate counter map
		foreach(var source_object in Current.ObjectMap)
		{
			counter_map.Add(source_object, 0);
			// Every source rescans every section, so the cost grows with sources × sections ×
			// content entries.
			foreach(var section in GetObjects<TrackSection>())
			{
				int instance_count = 0;
				foreach(var content in section.Content)
					if(content.PoolID == source_object.Data.UniqueID)
						instance_count++;
				
				foreach(var content in section.DecoContent)
					if(content.PoolID == source_object.Data.UniqueID)
						instance_count++;
			
				// Only a strictly higher count replaces the record, so SectionWithMaxCount keeps
				// the first section that reaches the maximum. For counts 3, 5, 5 it names the
				// second section.
				if(instance_count > counter_map[source_object])
				{
					counter_map[source_object] = Mathf.Max(counter_map[source_object], instance_count);
					source_object.SectionWithMaxCount = section.Name;
				}
			}
			
			// TotalInstanceCount is the sum of per-source maxima. With maxima 4 and 2 it is 6,
			// whichever sections they came from.
			source_object.MaxCountInOneSection = counter_map[source_object];
			Current.TotalInstanceCount += counter_map[source_object];
		}
	}

	/// <summary>
	/// Instantiates a default set of pooled objects based on all instances required within one track sector.
	/// </summary>
	public static void CreateDefaultPool()
	{
		// Counts every instance created across all sources, one step per instance.
		int progress = 0;
		foreach(var source_object in Current.ObjectMap)
			source_object.CreateDefaultPool(ref progress);
		
		// Pool sizes come from MaxCountInOneSection, so CalculateInstanceCounts must run before
		// this.
		DefaultPoolCreated = true;
	}
	
	/// <summary>
	/// Gets an object from the pool corresponding to the provided <see cref="ContentID"/>, and places it in the correct position.
	/// </summary>
	/// <param name="content"></param>
	/// <returns></returns>
	public PoolObjectData PlaceObject(SectionContent content)
	{
		// An unknown PoolID returns null in both editor and player, and only the editor logs it.
		// Callers must handle a null result.
		if(!this.ObjectPool.ContainsKey(content.PoolID))
		{
			if(Application.isEditor)
			{
				GameManager.LogError(string.Format("No such object found in pool: {0} ({1})", content.PoolID, content.OriginalMeshName));
				return null;
			}
			return null;
		}
		
		return this.ObjectPool[content.PoolID].PlaceObject(content);
	}

	/// <summary>
	/// Moves the been of given id into its relevant Pool queue and disables it.
	/// </summary>
	public void ReturnObject(string id, PoolObjectData obj)
	{
		// Unlike PlaceObject, an unknown id throws here instead of being ignored.
		if(!this.ObjectPool.ContainsKey(id)) 
			throw new Exception("No such object found in pool: " + id);
			
		this.ObjectPool[id].ReturnObject(obj);
	}
	
	#region IResetable Members

	public void InitializeGame()
	{
	}
	
	/// <summary>
	/// Returns all pooled objects.
	/// </summary>
	public void ResetGame()
	{
		// In async mode one source is reset per physics step, so play can resume while some
		// sources still show renderers.
		if(this.RunResetAsync)
			StartCoroutine(this.ResetGameAsync());
		else
		{
			foreach(var obj in this.ObjectPool.Values)
				obj.Reset();
		}
	}

	/// <summary>
	/// Resets game asynchronously for each source object.
	/// </summary>
	/// <returns></returns>
	private IEnumerator ResetGameAsync()
	{
		foreach(var obj in this.ObjectPool.Values)
		{
			obj.Reset();
			yield return new WaitForFixedUpdate();
		}
	}

	#endregion
	
	#region Editor functions
	
	/// <summary>
	/// Instantiates a copy of all object pool items, sets its position to World's center, parents it, and disables all renderers.
	/// </summary>
	public void FetchAllUniqueObjects()
	{
		// Only child 0 is destroyed. A root from an earlier run is replaced only if it sits at
		// that index.
		if(this.transform.childCount > 0)
			DestroyImmediate(this.transform.GetChild(0).gameObject);
		
		var pool_root = new GameObject("_sourceObjects"){transform = {parent = this.transform}}.transform;
		
		this.ObjectPool = new Dictionary<string, PoolSourceObject>();
		// Scene instances that share a UniqueID are grouped under one source. The first one found
		// is copied as the template.
		foreach(var obj in FoxBase.GetObjects<PoolObjectData>())
		{
			if(this.ObjectPool.ContainsKey(obj.UniqueID))
				this.ObjectPool[obj.UniqueID].ChildObjects.Add(obj.gameObject);
			else
			{
				// instantiate template GO
				var new_go = Instantiate(obj.gameObject) as GameObject;
				var pooled_object = new PoolSourceObject(new_go);
				
				new_go.transform.parent = pool_root;
				// The template sits at the world origin with renderers off, so it never shows in
				// the scene.
				new_go.transform.position = Vector3.zero;
				new_go.name = obj.gameObject.name;
				
				// disable renderers
				foreach(var rend in new_go.GetComponentsInChildren<Renderer>())
					rend.enabled = false;
				
				this.ObjectPool.Add(obj.UniqueID, pooled_object);
				pooled_object.ChildObjects.Add(obj.gameObject);
			}
		}
		
		if(this.ObjectMap == null)
			this.ObjectMap = new List<PoolSourceObject>();
		
		// ObjectMap is rebuilt from the dictionary, so its order follows dictionary enumeration.
		this.ObjectMap.Clear();
		this.ObjectMap.AddRange(this.ObjectPool.Values);
	}

	/// <summary>
	/// Destroys all not-disabled child pool items.
	/// </summary>
	public void DeleteAllChildInstances()
	{
		int counter = 0;
		foreach(var set in this.ObjectMap)
		{
			if(set.ChildObjects == null) continue;
			
			foreach(var obj in set.ChildObjects)
			{
				// These are the scene instances collected by FetchAllUniqueObjects, not pooled
				// copies.
				DestroyImmediate(obj);
				counter++;
			}
			set.ChildObjects.Clear();
		}
		
		Debug.Log("Destroyed objects: " + counter);
		// Every section is flagged, including sections that had no instances destroyed.
		foreach(var section in GetObjects<TrackSection>())
			section.IsMeshOptimized = true;
	}

	#endregion
}
