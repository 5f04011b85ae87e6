// Stand-in for the Vectrosity asset (Unity store: lines drawn in 3D), headless: lines draw nothing, see README.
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
		public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType, Joins joins)
		{
		}

		public bool continuousTexture { get; set; }
		public float maxWeldDistance { get; set; }

		public void MakeSpline(Vector3[] splinePoints)
		{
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
