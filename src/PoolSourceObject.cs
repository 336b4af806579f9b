using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Stores pool management info about a source GameObject.
/// </summary>
[Serializable]
public class PoolSourceObject {
	/// <summary>
	/// The source GameObject.
	/// </summary>
	public GameObject Object;
	/// <summary>
	/// Its PoolObjectData component, containing the object's metadata.
	/// </summary>
	public PoolObjectData Data;
	/// <summary>
	/// The maximum copies of this pool object needed on one track section.
	/// </summary>
	public int MaxCountInOneSection;
	/// <summary>
	/// The section where such a case appears.
	/// </summary>
	public string SectionWithMaxCount;
	/// <summary>
	/// A list of objects to which instances are pooled by default (on game start).
	/// </summary>
	public List<PoolObjectData> DefaultPool;

	/// <summary>
	/// A list of actual instances of this object type, that are children of the pool root.
	/// Only makes sense in editor.
	/// </summary>
	public List<GameObject> ChildObjects;

	/// <summary>
	/// Initializes a new instance of the <see cref="PoolSourceObject"/> class.
	/// </summary>
	/// <param name="obj"> </param>
	public PoolSourceObject(GameObject obj)
	{
		// Data is null when the object has no PoolObjectData component.
		this.Object = obj;
		this.Data = this.Object.GetComponent<PoolObjectData>();
		this.ChildObjects = new List<GameObject>();
	}

	#region Properties
	public string Name {
		get {
			return Object.name;
		}
	}
	#endregion

	#region Dynamics
	/// <summary>
	/// Created in Init. Until then PlaceObject, ReturnObject, Reset, and play-mode
	/// CreateDefaultPool fail on a null queue.
	/// </summary>
	private Queue<PoolObjectData> Pool { get; set; }
	/// <summary>
	/// Shared by default-pool and on-demand instances, so names from one source stay distinct.
	/// </summary>
	private int Counter { get; set; }
	private Transform PoolRoot { get; set; }
	/// <summary>
	/// Instantiates pool root and initializes reaming objects in the provided pool.
	/// </summary>
	/// <param name="root">The pool transform to use as parent of pool roots.</param>
	public void Init(Transform root)
	{
        this.Pool = new Queue<PoolObjectData>();
		this.PoolRoot = new GameObject(this.Name + "_pool").transform;
		this.PoolRoot.parent = root;
		
		// init default pools
		
		foreach(var instance in this.DefaultPool)
		{
			instance.Init();
			this.Pool.Enqueue(instance);
		}
	}

	/// <summary>
	/// Gets an object from the pool and instantiates a new one when empty, and places it in the provided section content position.
	/// </summary>
	/// <param name="content"></param>
	/// <returns></returns>
	public PoolObjectData PlaceObject(SectionContent content)
	{
		PoolObjectData data = null;
		
		// An empty queue creates a new instance, so the pool grows without an upper bound.
		if(this.Pool.Count > 0)
		{
			data = this.Pool.Dequeue();
			// A reused instance is only moved. Its parent stays the pool root.
			data.CachedTransform.position = content.CurrentPosition;		
			data.CachedTransform.rotation = content.CurrentRotation;
		}
		else
		{
			var obj = UnityEngine.Object.Instantiate(this.Object, content.CurrentPosition, content.CurrentRotation) as GameObject;
			
			data = obj.GetComponent<PoolObjectData>();
			data.name = this.Object.name + "_pooled_" + this.Counter++;
			
			data.Init();
			// Setting the parent keeps the world position given at instantiation.
			data.CachedTransform.parent = this.PoolRoot;
		}
		
		// enable renderers
		if(data.CachedRenderers != null)
		{
			data.SetRendererState(true);
			
			#region Assign lightmaps
			data.UpdateLightmaps(content.LightmapIndex, content.LightmapOffset);
			#endregion
		}
		
		return data;
	}

	/// <summary>
	/// Instantiates the amount of objects defined by the max count and assigns them to the default pool.
	/// </summary>
	public void CreateDefaultPool(ref int progress)
	{
		this.DefaultPool = new List<PoolObjectData>();
		
		// Covers calls made before Init, such as from the editor.
		if(this.PoolRoot == null)
		{
			this.PoolRoot = new GameObject(this.Name + "_pool").transform;
			this.PoolRoot.parent = PoolManager.Current.transform;
		}
		
		// The condition is <=, so this creates MaxCountInOneSection + 1 instances. A max of 3
		// gives 4 copies.
		for(int i = 0; i <= this.MaxCountInOneSection; i++)
		{
			var obj = UnityEngine.Object.Instantiate(this.Object, Vector3.zero, Quaternion.identity) as GameObject;
			
			var data = obj.GetComponent<PoolObjectData>();
			
			data.Init();
			data.name = this.Object.name + "_pooled_" + this.Counter++;
			
			// disable renderers
			data.SetRendererState(false);
			
			data.CachedTransform.parent = this.PoolRoot;
			// In edit mode copies go into the serialized DefaultPool, which Init enqueues later.
			// In play mode they go straight into the queue.
			if(!Application.isPlaying)
				this.DefaultPool.Add(data);
			else
				this.Pool.Enqueue(data);
			progress++;
		}
	}

	/// <summary>
	/// Returns the provided object to its pool and disables it.
	/// </summary>
	/// <param name="obj"></param>
	public void ReturnObject(PoolObjectData obj)
	{
		// Null is ignored.
		if(obj != null)
		{
			obj.SetRendererState(false);
			this.Pool.Enqueue(obj);
		}
	}

	/// <summary>
	/// Disables all instances.
	/// </summary>
	public void Reset()
	{
		// Only objects currently in the queue are hidden. Placed objects that were not returned
		// keep their renderers on.
		foreach(var obj in Pool)
			obj.SetRendererState(false);
	}
	#endregion
}
