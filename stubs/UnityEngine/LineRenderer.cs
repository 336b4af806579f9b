// Stand-in for Unity's LineRenderer: draws nothing; keeps its points and widths.
namespace UnityEngine
{
	/// <summary>A line through points; the points and widths are kept.</summary>
	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];
		float startWidth = 1f;
		float endWidth = 1f;

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
	}
}
