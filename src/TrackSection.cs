using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A placeable piece of track. TrackBuilder chains sections end to end, PathFinder rides the ground
/// colliders that are its direct children, and its pooled content is taken from the PoolManager
/// while the player is near and given back once the section is passed.
/// </summary>
public class TrackSection : FoxBase
{
	public enum TrackSectionLevel
	{
		Normal,
		End
	}

	/// <summary>
	/// Sections sharing an ID share one MaxCount budget.
	/// </summary>
	public int ID;

	/// <summary>
	/// How often the section may be used in one track; -1 is unlimited.
	/// </summary>
	public int MaxCount = -1;

	public TrackSectionLevel Level;

	/// <summary>
	/// True for a rest section, placed between two game sections.
	/// </summary>
	public bool IsBetweenSection;

	public TutorialPractise Tutorial;

	/// <summary>
	/// The length of the path through the section in world units.
	/// </summary>
	public float SectionLength;

	/// <summary>
	/// The exit: the next section starts at its position with its rotation.
	/// </summary>
	public Transform SectionEnd;

	/// <summary>
	/// The entry point's offset from the pivot, in the section's own axes.
	/// </summary>
	public Vector3 PivotOffset;

	public TrackSectionHorizontalDirection HorizontalDirection;

	public TrackSectionVerticalDirection VerticalDirection;

	public SectionContent[] Content;

	public SectionContent[] DecoContent;

	/// <summary>
	/// Set once the section's meshes are replaced by pooled content.
	/// </summary>
	public bool IsMeshOptimized;

	public string Name
	{
		get { return name; }
	}

	public Transform CachedTransform { get; private set; }

	public bool IsPlaced { get; set; }

	public List<PowerCell> PowerCells { get; private set; }

	public int NumberOfPowerCells
	{
		get { return PowerCells.Count; }
	}

	public bool IsNonStraight
	{
		get { return HorizontalDirection != TrackSectionHorizontalDirection.Straight; }
	}

	public bool IsNonFlat
	{
		get { return VerticalDirection != TrackSectionVerticalDirection.Flat; }
	}

	public bool IsCurvedOrElevated
	{
		get { return IsNonStraight || IsNonFlat; }
	}

	private AreaBase[] Areas { get; set; }

	private Renderer[] Renderers { get; set; }

	private List<KeyValuePair<string, PoolObjectData>> PoolObjects { get; set; }

	private bool HasPoolObjects { get; set; }

	private Vector3 InitialPosition { get; set; }

	private Quaternion InitialRotation { get; set; }

	private string PrefsKey
	{
		get { return "TrackSection_" + Name + "_MaxCount"; }
	}

	/// <summary>
	/// Caches the section's parts and its pose in the scene, and reads a MaxCount saved by SaveToPrefs.
	/// </summary>
	public void Init()
	{
		CachedTransform = transform;
		InitialPosition = CachedTransform.position;
		InitialRotation = CachedTransform.rotation;
		MaxCount = PlayerPrefs.GetInt(PrefsKey, MaxCount);
		Areas = GetComponentsInChildren<AreaBase>(true);
		PowerCells = GetComponentList<PowerCell>(true);
		Renderers = GetComponentsInChildren<Renderer>(true);
		PoolObjects = new List<KeyValuePair<string, PoolObjectData>>();

		foreach (SectionContent content in Content)
		{
			content.Section = CachedTransform;
		}

		foreach (SectionContent content in DecoContent)
		{
			content.Section = CachedTransform;
		}
	}

	public void Place(Vector3 position, Quaternion rotation)
	{
		CachedTransform.position = position;
		CachedTransform.rotation = rotation;
	}

	public void Show()
	{
		SetRendererState(true);
	}

	public void Hide()
	{
		SetRendererState(false);
	}

	/// <summary>
	/// Takes the section's content from the pool; deferred to the next frame, the content goes where
	/// the section is by then. A section that holds its content already keeps it.
	/// </summary>
	public void PlacePoolObjects(bool deferred)
	{
		if (HasPoolObjects)
		{
			return;
		}

		HasPoolObjects = true;

		if (deferred)
		{
			StartCoroutine(PlacePoolObjectsNextFrame());
		}
		else
		{
			PlaceContent(Content);
			PlaceContent(DecoContent);
		}
	}

	/// <summary>
	/// Gives the section's content back to the pool, hidden.
	/// </summary>
	public void RestorePoolObjects()
	{
		StopAllCoroutines();

		foreach (KeyValuePair<string, PoolObjectData> placed in PoolObjects)
		{
			PoolManager.Current.ReturnObject(placed.Key, placed.Value);
		}

		PoolObjects.Clear();
		HasPoolObjects = false;
	}

	/// <summary>
	/// Turns the areas' IndexInSection into IndexInTrack, counting on from the sections before:
	/// power cells with powerCellIndex, the other areas with sectionIndex. Both hold the last index
	/// given so far.
	/// </summary>
	public void SetupIndexing(ref int sectionIndex, ref int powerCellIndex)
	{
		int areaCount = 0;
		int powerCellCount = 0;

		foreach (AreaBase area in Areas)
		{
			if (area.IndexInSection < 0)
			{
				continue;
			}

			if (area is PowerCell)
			{
				area.IndexInTrack = powerCellIndex + 1 + area.IndexInSection;
				powerCellCount = Mathf.Max(powerCellCount, area.IndexInSection + 1);
			}
			else
			{
				area.IndexInTrack = sectionIndex + 1 + area.IndexInSection;
				areaCount = Mathf.Max(areaCount, area.IndexInSection + 1);
			}
		}

		sectionIndex += areaCount;
		powerCellIndex += powerCellCount;
	}

	public void PreResetGame()
	{
		RestorePoolObjects();
	}

	/// <summary>
	/// Puts the section back where the scene has it, out of the way of the next track.
	/// </summary>
	public void ResetGame()
	{
		IsPlaced = false;
		Place(InitialPosition, InitialRotation);
		Show();
	}

	public void SaveToPrefs()
	{
		PlayerPrefs.SetInt(PrefsKey, MaxCount);
	}

	private IEnumerator PlacePoolObjectsNextFrame()
	{
		yield return null;

		PlaceContent(Content);
		PlaceContent(DecoContent);
	}

	private void PlaceContent(SectionContent[] contents)
	{
		foreach (SectionContent content in contents)
		{
			PoolObjectData placed = PoolManager.Current.PlaceObject(content);
			if (placed != null)
			{
				PoolObjects.Add(new KeyValuePair<string, PoolObjectData>(content.PoolID, placed));
			}
		}
	}

	private void SetRendererState(bool state)
	{
		foreach (Renderer sectionRenderer in Renderers)
		{
			sectionRenderer.enabled = state;
		}
	}
}

/// <summary>
/// One pooled object of a track section: the pool it comes from and its pose in the section, from
/// which its place in the world follows wherever the section is placed.
/// </summary>
[Serializable]
public class SectionContent
{
	public string PoolID;
	public string OriginalMeshName;
	public Vector3 LocalPosition;
	public Quaternion LocalRotation;
	public int LightmapIndex;
	public Vector4 LightmapOffset;

	/// <summary>
	/// The owning section's transform, set by TrackSection.Init.
	/// </summary>
	public Transform Section { get; set; }

	public Vector3 CurrentPosition
	{
		get { return Section.TransformPoint(LocalPosition); }
	}

	public Quaternion CurrentRotation
	{
		get { return Section.rotation * LocalRotation; }
	}
}
