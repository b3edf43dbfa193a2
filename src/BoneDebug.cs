/*
 * Every frame, in edit mode as well as play mode, recursively walks the transforms under this
 * object and draws debug lines for each child: a bone from its parent, plus its local axes in red,
 * green and blue.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BoneDebug : MonoBehaviour
{
	private void drawbone(Transform bone)
	{
		foreach (Transform child in bone)
		{
			float axisLength = 0.05f;
			Vector3 xAxis = new Vector3(axisLength, 0f, 0f);
			Vector3 yAxis = new Vector3(0f, axisLength, 0f);
			Vector3 zAxis = new Vector3(0f, 0f, axisLength);
			xAxis = child.rotation * xAxis;
			yAxis = child.rotation * yAxis;
			zAxis = child.rotation * zAxis;
			// Blending the endpoints 90/10 shortens the white line by a tenth of the bone length
			// at each end.
			Debug.DrawLine(bone.position * 0.1f + child.position * 0.9f, bone.position * 0.9f + child.position * 0.1f, Color.white);
			Debug.DrawLine(child.position, child.position + xAxis, Color.red);
			Debug.DrawLine(child.position, child.position + yAxis, Color.green);
			Debug.DrawLine(child.position, child.position + zAxis, Color.blue);
			this.drawbone(child);
		}
	}

	private void Update()
	{
		this.drawbone(base.transform);
	}
}
