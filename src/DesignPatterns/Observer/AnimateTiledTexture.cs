/*
 * Plays a sprite-sheet animation by stepping the texture offset of a material shared between
 * instances through a grid of frames. A static dictionary keeps the visible instances of each
 * material. The first one to become visible starts the frame coroutine, and later ones only join
 * the list, so one loop drives the shared material. When the last visible instance leaves,
 * coroutines are stopped on every instance using that material. In the editor, quitting writes
 * back the scale and offset read when the material's loop began.
 */
using UnityEngine;
using System.Collections;

namespace DesignPatterns.Observer
{
	class AnimateTiledTexture : MonoBehaviour, IResetable
	{
		public bool EnabledFromStart;
		public string TextureProperty = "_MainTex";
		public int columns = 2;
		public int rows = 2;
		
		public float framesPerSecond = 10f;
		
		AnimateTiledTexture MainInstance { get; set; }
		static System.Collections.Generic.Dictionary<Material, System.Collections.Generic.List<AnimateTiledTexture>> ActiveMaterials { get; set; }
		
		int index = 0;
		Material AnimatedMaterial;
		void Awake()
		{
			
			if (renderer != null)
			{
				AnimatedMaterial = renderer.sharedMaterial;
			}
			else {
				AnimatedMaterial = GetComponent<Projector>().material;
			}
			
			
			
			if(ActiveMaterials == null)
				ActiveMaterials = new System.Collections.Generic.Dictionary<Material, System.Collections.Generic.List<AnimateTiledTexture>>();
			
			// Each frame is one cell, so 2 columns and 2 rows give a scale of 0.5 by 0.5.
			Vector2 scale = new Vector2(1f / columns, 1f / rows);
			AnimatedMaterial.SetTextureScale(TextureProperty, scale);
			// Random start frame from 0 to rows*columns-1, since the int Range excludes its
			// maximum.
			index = UnityEngine.Random.Range(0, rows*columns);
			enabled = EnabledFromStart;
		}
		
		void OnBecameVisible()
		{
			
			
			// First sighting of this material: the new list gets this instance, and this instance
			// runs the loop.
			if(!ActiveMaterials.ContainsKey(AnimatedMaterial))
			{
				ActiveMaterials.Add(AnimatedMaterial, new System.Collections.Generic.List<AnimateTiledTexture>());
				ActiveMaterials[AnimatedMaterial].Add(this);
				enabled = EnabledFromStart = true;
				StartCoroutine(UpdateTiling());
				
				OriginalSize = AnimatedMaterial.GetTextureScale(TextureProperty);
				OriginalOffset = AnimatedMaterial.GetTextureOffset(TextureProperty);
			}
			else
			{
				// The list exists but was emptied, so this instance restarts the stopped loop.
				if(ActiveMaterials[AnimatedMaterial].Count == 0)
				{
					enabled = true;
					StartCoroutine(UpdateTiling());
				}
				ActiveMaterials[AnimatedMaterial].Add(this);
			}
			
		}
		
		void OnBecameInvisible()
		{
			OnDisable();
		}
		
		void OnDisable()
		{
			if (ActiveMaterials == null || !ActiveMaterials.ContainsKey(AnimatedMaterial))
				return;
			
			ActiveMaterials[AnimatedMaterial].Remove(this);
			// Stops only once no visible instance still uses this material, on whichever instance
			// runs the loop.
			if(ActiveMaterials[AnimatedMaterial].Count == 0) {
				foreach (AnimateTiledTexture user in FindObjectsOfType(typeof(AnimateTiledTexture)))
					if (user.AnimatedMaterial == AnimatedMaterial)
						user.StopAllCoroutines();
				enabled = false;
			} 
			
			
		
		}
		
		IEnumerator UpdateTiling()
		{
			while(true) {
				index++;
				if (index >= rows*columns)
					index = 0;
				
				// split into horizontal and vertical index
				Vector2 offset = new Vector2((float)index / columns - (index / columns), //x index
				                             (float)(index / columns) / rows); //y index
				 
				AnimatedMaterial.SetTextureOffset(TextureProperty, offset);
				// At 10 frames per second each frame lasts 0.1 seconds.
				yield return new WaitForSeconds(1f / framesPerSecond);
			}
		}
		#region IResetable implementation
		public void InitializeGame ()
		{
			
		}
		public void ResetGame ()
		{
			StopAllCoroutines();
		}
		#endregion
		
		private Vector2 OriginalSize, OriginalOffset;
		void OnApplicationQuit ()
		{
			StopAllCoroutines();
			if (Application.isEditor)
			{
				if ( OriginalOffset != Vector2.zero )
					AnimatedMaterial.SetTextureOffset(TextureProperty, OriginalOffset);
				if (OriginalSize != Vector2.zero)
					AnimatedMaterial.SetTextureScale(TextureProperty, OriginalSize);	
			}
			
			// Dropping the dictionary lets the next Awake build a fresh one.
			ActiveMaterials = null;
		}
	}
}
