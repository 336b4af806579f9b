// Stand-in for Unity's Projector: projects nothing; keeps its material.
namespace UnityEngine
{
	/// <summary>A projected decal (shadow blob); only the material is kept.</summary>
	public class Projector : Behaviour
	{
		public Material material { get; set; }
	}
}
