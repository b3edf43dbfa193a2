/*
 * Animates a line-renderer laser each frame. The main texture scrolls one unit per second, a noise
 * texture scrolls at half that rate based on elapsed time, and the width pulses between 1 and 3.
 */
using UnityEngine;

public class LaserSight : MonoBehaviour {
    const float scrollDirection = 1;
    const float scrollSpeed = 0.5f;
    LineRenderer lineRenderer;

    void Start () {
        lineRenderer = gameObject.GetComponent<LineRenderer>();

        // The laser fades from opaque white at its start to fully transparent white at its end.
        lineRenderer.SetColors(Color.white, new Color (1,1,1,0));
    }

    void Update () {
        Vector2 offset = GetComponent<Renderer>().material.mainTextureOffset;
        offset.x -= Time.deltaTime * scrollDirection;
        GetComponent<Renderer>().material.mainTextureOffset = offset;

        GetComponent<Renderer>().material.SetTextureOffset("_NoiseTex", new Vector2(-Time.time * scrollDirection * scrollSpeed,0));

        float sinWidth = 2 + Mathf.Sin(Time.time);
        lineRenderer.SetWidth(sinWidth, sinWidth);
    }
    
}
