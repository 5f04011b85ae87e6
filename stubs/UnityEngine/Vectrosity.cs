// Stand-in for the Vectrosity asset (Unity store: lines drawn in 3D), headless: lines keep their points and draw nothing, see README.
using UnityEngine;

namespace Vectrosity
{
	public enum LineType
	{
		Continuous,
	}

	public enum Joins
	{
		Weld,
	}

	public class VectorLine
	{
		Vector3[] points;

		public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType, Joins joins)
		{
			this.points = points;
		}

		public bool continuousTexture { get; set; }
		public float maxWeldDistance { get; set; }

		public void MakeSpline(Vector3[] splinePoints)
		{
			points = splinePoints;
		}

		public void Draw3D()
		{
		}

		public static void SetCamera3D(Camera camera)
		{
		}

		public static void Destroy(ref VectorLine line)
		{
			line = null;
		}
	}
}
