using UnityEngine;

public static class BravoMaths
{
	/// <summary>
	/// 1 when targetDir lies to the right of fwd around up, -1 to the left, 0 when in line.
	/// </summary>
	public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		float dir = Vector3.Dot(Vector3.Cross(fwd, targetDir), up);
		if (dir > 0f)
			return 1f;
		if (dir < 0f)
			return -1f;
		return 0f;
	}
}
