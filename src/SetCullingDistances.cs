/*
 * Sets per-layer culling distances on the cameras under this object at Start. In Direct mode each
 * setting's distance is written to every layer its mask selects, with later settings overwriting
 * earlier ones, and the 32-entry array is then given to each child camera; Configuration mode
 * changes nothing. LayerCullSetting pairs a mask with a distance and derives one layer index from
 * the mask.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SetCullingDistances : FoxBase
{
	public enum CullingScriptMode
	{
		Configuration,
		Direct
	}

	public CullingScriptMode Mode;
	public List<LayerCullSetting> Settings = new List<LayerCullSetting>();
	private float[] CullDistances = new float[32];
	private List<Camera> Cameras { get; set; }

	// Use this for initialization
	void Start ()
	{
		Cameras = base.GetComponentList<Camera>();
		SetDistancesNow();
	}

	void SetDistancesNow()
	{
		switch (Mode)
		{
			case CullingScriptMode.Configuration:
			{
				break;
			}
			case CullingScriptMode.Direct:
			{
				foreach (var setting in Settings)
				{
					// from http://answers.unity3d.com/questions/16155/camera-render-distance-per-object-layer-e.html
					// Every layer the mask selects takes the distance.
					for (int layerIndex = 0; layerIndex < CullDistances.Length; layerIndex++)
					{
						if ((setting.Layer.value & (1 << layerIndex)) != 0)
							CullDistances[layerIndex] = setting.CullDistance;
					}
				}

				SetDistances(CullDistances);
				break;
			}
		}
	}

	void SetDistances(float[] distances)
	{
		foreach (var cam in base.GetComponentsInChildren<Camera>())
		{
			cam.layerCullDistances = distances;
		}
	}
}

[Serializable]
public class LayerCullSetting
{
	public LayerMask Layer;
	public float CullDistance;

	public int LayerIndex
	{
		get
		{
			// Takes log base 2 of the mask value, so a mask of 256, selecting only layer 8, gives
			// 8.
			return Mathf.RoundToInt(Mathf.Log((float) Layer.value) / Mathf.Log(2));
		}
	}

	public string LayerName
	{
		get
		{
			return LayerMask.LayerToName(LayerIndex);
		}
	}
}
