// Stand-in for the Unity engine: LineRenderer (its points, widths and colours as data, with the old 5.x
// SetWidth/SetColors/SetVertexCount calls).
using System;

namespace UnityEngine
{
	public sealed class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];

		public float startWidth { get; set; } = 1f;

		public float endWidth { get; set; } = 1f;

		public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);

		public Color endColor { get; set; } = new Color(1f, 1f, 1f, 1f);

		public bool useWorldSpace { get; set; } = true;

		// Resizing keeps the first points; new ones are at the origin.
		public int positionCount
		{
			get { return points.Length; }
			set
			{
				int count = Math.Max(0, value);
				Vector3[] resized = new Vector3[count];
				Array.Copy(points, resized, Math.Min(count, points.Length));
				points = resized;
			}
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= points.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			points[index] = position;
		}

		[Obsolete("Use startWidth and endWidth instead.")]
		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		[Obsolete("Use startColor and endColor instead.")]
		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}

		[Obsolete("Use positionCount instead.")]
		public void SetVertexCount(int count)
		{
			positionCount = count;
		}

		// The box around the points, widened by the line's width.
		internal override Bounds LocalBounds(out bool worldSpace)
		{
			worldSpace = useWorldSpace;
			if (points.Length == 0)
				return new Bounds(Vector3.zero, Vector3.zero);
			Bounds b = new Bounds(points[0], Vector3.zero);
			foreach (Vector3 p in points)
				b.Encapsulate(p);
			b.Expand(Math.Max(startWidth, endWidth));
			return b;
		}
	}
}
