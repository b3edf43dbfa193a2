/*
 * Sets the main camera's orthographic size once at start for a 960x540 design at 30 pixels per
 * unit, enlarging it on screens narrower than 16:9.
 */
using UnityEngine;

public class ScalableCamera : MonoBehaviour {

    private void Start() {

        float targetAspectRatio = 960.0f / 540.0f;
        float pixelsPerUnit = 30.0f;

        float aspectRatio = (float)Screen.width / Screen.height;

        // For example, at 16:9 or wider the size is 270 / 2 / 30 = 4.5; at 4:3 it is 4.5 × 1.333 =
        // 6.
        if (aspectRatio >= targetAspectRatio)
            Camera.main.orthographicSize = (540.0f * 0.5f) / 2 / pixelsPerUnit;
        else {
            float bgScale = targetAspectRatio / aspectRatio;
            Camera.main.orthographicSize = (540.0f * 0.5f) / 2 / pixelsPerUnit * bgScale;
        }
    }
}
