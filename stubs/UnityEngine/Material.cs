// Stand-in for Unity's Material: keeps the colours, textures and texture offsets/scales set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A material's properties by name. Nothing is drawn; values read back as set (an unset colour is
	/// clear black, an unset texture scale is one).
	/// </summary>
	public class Material : Object
	{
		Dictionary<string, Color> Colors = new Dictionary<string, Color>();
		Dictionary<string, Vector2> Offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> Scales = new Dictionary<string, Vector2>();

		public Material()
		{
		}

		/// <summary>A copy of another material (as Renderer.material makes).</summary>
		public Material(Material source)
		{
			name = source.name;
			Colors = new Dictionary<string, Color>(source.Colors);
			mainTexture = source.mainTexture;
			Offsets = new Dictionary<string, Vector2>(source.Offsets);
			Scales = new Dictionary<string, Vector2>(source.Scales);
		}

		public Texture mainTexture { get; set; }

		public Color GetColor(string propertyName)
		{
			Color value;
			return Colors.TryGetValue(propertyName, out value) ? value : new Color(0, 0, 0, 0);
		}

		public void SetColor(string propertyName, Color color)
		{
			Colors[propertyName] = color;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 value;
			return Offsets.TryGetValue(propertyName, out value) ? value : new Vector2(0, 0);
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			Offsets[propertyName] = offset;
		}

		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 value;
			return Scales.TryGetValue(propertyName, out value) ? value : new Vector2(1, 1);
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			Scales[propertyName] = scale;
		}
	}
}
