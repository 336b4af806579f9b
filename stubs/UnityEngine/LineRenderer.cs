// Stand-in for Unity's LineRenderer: draws nothing; keeps its points.
namespace UnityEngine
{
	/// <summary>A line through points; the points are kept.</summary>
	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}

		/// <summary>Line widths: nothing is drawn, so nothing to keep.</summary>
		public void SetWidth(float start, float end)
		{
		}
	}
}
