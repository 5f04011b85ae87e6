// Stand-in for the iTween asset (Unity store), headless: only ShakePosition, which moves nothing, see README.
using UnityEngine;

public class iTween
{
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
	}
}
