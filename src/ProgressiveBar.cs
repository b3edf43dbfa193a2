/*
 * Animates a bar's vertical scale toward a clamped target and can optionally face the camera.
 * Update eases the current scale toward (2, target, 1) each frame at a rate of five times the
 * frame time, so the bar grows smoothly from zero after Start. LateUpdate applies the billboard
 * rotation after movement for the frame is done.
 */
using UnityEngine;

public class ProgressiveBar : MonoBehaviour
{

    public float maxValue;
    public float velocity;
    public Transform levelBarTransform;
    public bool isBillboard;
    float targetValue;
    Vector3 currentValue;
    Transform cachedTransform;
    Transform cameraToLookAt;
    Quaternion originalRotation;

    void Start()
    {

        levelBarTransform.localScale = Vector3.zero;
        currentValue = new Vector3(1, 0, 1);

        cachedTransform = transform;
        originalRotation = cachedTransform.rotation;

        if (cameraToLookAt == null)
        {
            cameraToLookAt = Camera.main.transform;
        }
    }

    void Update()
    {

        currentValue = Vector3.Lerp(currentValue, new Vector3(2, targetValue, 1), Time.deltaTime * 5f);
        levelBarTransform.localScale = currentValue;

    }

    void LateUpdate()
    {
        if (isBillboard && Camera.main != null)
        {
            // Composes the camera's rotation with the rotation held at Start, so the bar keeps its
            // authored tilt relative to the view.
            cachedTransform.rotation = cameraToLookAt.rotation * originalRotation;
        }
    }

    /// <summary>
    /// Takes a fraction of the full bar: with maxValue 4, setAt(0.5) targets 2 and setAt(1.5) is
    /// clamped to 4; negative input becomes 0.
    /// </summary>
    public void setAt(float value)
    {
        targetValue = value * maxValue;

        targetValue = targetValue > maxValue ? maxValue : targetValue;
        targetValue = targetValue < 0 ? 0 : targetValue;

    }

}
