/*
 * Scrolls a texture offset on one shared material of this renderer each frame while the object is
 * visible. A static dictionary lists, per material, the instances currently visible; becoming
 * visible adds this one and enables it only if that material's list was new or empty, and becoming
 * invisible removes it and disables it once the list empties. The first Awake creates the
 * dictionary and records the starting offset, which is put back on quit in the editor.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollingUVs : MonoBehaviour
{
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";
	public bool EnabledFromStart;
	
	Vector2 uvOffset = Vector2.zero;
	
	// Private Properties ------------------------------
	private static Dictionary<Material, List<ScrollingUVs>> ActiveMaterials { get; set; }
	private static Vector2 OriginalOffset { get; set; }
	private bool IsMainInstance { get; set; }
	private Material AnimatedMaterial { get; set; }

	void Awake()
	{
		AnimatedMaterial = renderer.sharedMaterials[materialIndex];
		enabled = EnabledFromStart;
		if (ActiveMaterials == null)
		{
			IsMainInstance = true;
			ActiveMaterials = new Dictionary<Material, List<ScrollingUVs>>();
			OriginalOffset = AnimatedMaterial.GetTextureOffset(textureName);
		}
	}

	void OnBecameVisible()
	{
		if (!ActiveMaterials.ContainsKey(AnimatedMaterial))
		{
			ActiveMaterials.Add(AnimatedMaterial, new List<ScrollingUVs>());
			ActiveMaterials[AnimatedMaterial].Add(this);
			base.enabled = true;
		}
		else
		{
			if (ActiveMaterials[AnimatedMaterial].Count == 0)
			{
				base.enabled = true;
			}
        	ActiveMaterials[AnimatedMaterial].Add(this);
		}
	}

	void OnBecameInvisible()
	{
		// in case Awake hasn't been called yet
		if (ActiveMaterials == null)
		{
			IsMainInstance = true;
			ActiveMaterials = new Dictionary<Material, List<ScrollingUVs>>();
			OriginalOffset = AnimatedMaterial.GetTextureOffset(textureName);
		}

		// disable when the object isn't visible at all
		if (!ActiveMaterials.ContainsKey(AnimatedMaterial))
		{
			return;
		}
		ActiveMaterials[AnimatedMaterial].Remove(this);
		if (ActiveMaterials[AnimatedMaterial].Count == 0)
		{
			base.enabled = false;
		}
	}

	void LateUpdate() 
	{
		// The offset is kept per instance and never wrapped; at the default rate of (1, 0) it
		// gains 1 in x per second.
		uvOffset += (uvAnimationRate * Time.deltaTime);
		AnimatedMaterial.SetTextureOffset(textureName, uvOffset);
	}

	void OnApplicationQuit()
	{
		if (Application.isEditor)
		{
			AnimatedMaterial.SetTextureOffset(textureName, OriginalOffset);
		}
		// Clearing the static map lets the next Awake rebuild it and record the starting offset
		// again.
		ActiveMaterials = null;
	}
}
