using UnityEngine;

/// <summary>
/// Also runs in the editor so bones can be inspected without entering Play mode.
/// </summary>
[ExecuteInEditMode]
public class BoneDebug : MonoBehaviour
{
	/// <summary>
	/// Recursively draws, for each child bone, a white line to its parent trimmed by 10% at both
	/// ends, plus its local X, Y and Z axes 0.05 units long.
	/// </summary>
	private void drawbone(Transform t)
	{
		foreach (Transform transform in t)
		{
			float d = 0.05f;
			Vector3 a = new Vector3(d, 0f, 0f);
			Vector3 a2 = new Vector3(0f, d, 0f);
			Vector3 a3 = new Vector3(0f, 0f, d);
			a = transform.rotation * a;
			a2 = transform.rotation * a2;
			a3 = transform.rotation * a3;
			Debug.DrawLine(t.position * 0.1f + transform.position * 0.9f, t.position * 0.9f + transform.position * 0.1f, Color.white);
			Debug.DrawLine(transform.position, transform.position + a, Color.red);
			Debug.DrawLine(transform.position, transform.position + a2, Color.green);
			Debug.DrawLine(transform.position, transform.position + a3, Color.blue);
			this.drawbone(transform);
		}
	}

	private void Update()
	{
		this.drawbone(base.transform);
	}
}
