/*
 * Builds a helix of up to 200 line-renderer vertices along a weapon's aim. CreateSpiral moves the
 * object to the given transform, computes every vertex and records the first one that reaches the
 * requested length. Update then waits 0.25 seconds and advances currentIndex at 500 vertices per
 * second up to that vertex.
 */
using UnityEngine;

public class Spiral : MonoBehaviour {
	LineRenderer spiralLineRenderer;
	Vector3[] positions;
	int nVertices = 200;
	int finalIndex;
    float currentIndex;
    float shotDurationTimer;
    bool updateSpiral;
    
    void Start () {
		spiralLineRenderer = gameObject.GetComponent<LineRenderer>();

		if(spiralLineRenderer != null){
			spiralLineRenderer.SetVertexCount(nVertices);
		}
        // CreateSpiral relies on this array and on the LineRenderer found here, so Start must run
        // before it.
        positions = new Vector3[nVertices];
	}

    void Update () {
        if(updateSpiral)
        {
            shotDurationTimer -= Time.deltaTime;
            shotDurationTimer = shotDurationTimer < 0 ? 0 : shotDurationTimer;
            if (shotDurationTimer == 0)
            {
                // At 500 vertices per second, a finalIndex of 40, for example, is reached after
                // 0.08 seconds.
                currentIndex += 500*Time.deltaTime;
                currentIndex = currentIndex >= finalIndex ? finalIndex : currentIndex;
                for (int i = 0; i < currentIndex; i++)
                {
                    Vector3 position = positions[(int)currentIndex];
                    spiralLineRenderer.SetPosition(i, position);
                }

                if(currentIndex == finalIndex)
                {
                    updateSpiral = false;
                }
            }
        }
	}
    
    public void CreateSpiral(Transform _transform, float length)
    {        
        currentIndex = 0;
        updateSpiral = true;
        shotDurationTimer = 0.25f;
        transform.position = _transform.position;
        transform.rotation = _transform.rotation;

        float t = 0;

        Vector3 point = transform.position;
        point -= transform.up;
        point += transform.right * 0.5f;

        Vector3 firstPoint = point;

        spiralLineRenderer.SetPosition(0, point);
        positions[0] = point;

        finalIndex = nVertices - 1;
        bool updatedFinalPoint = false;
        for (int i = 1; i < nVertices; i++)
        {
            // Each vertex turns 0.83 radians, about 7.6 vertices per turn. Summing unit steps at
            // that angle traces a circle of radius 1 / (2 sin 0.415), about 1.24, while moving 0.5
            // forward per vertex.
            t += 0.83f;

            float x = Mathf.Sin(t);
            float y = Mathf.Cos(t);

            point += transform.forward * 0.5f;
            point += transform.up * x;
            point += transform.right * y;

            float dist = (point - firstPoint).magnitude;
            // The first vertex at least length from the start becomes finalIndex, and every later
            // vertex copies it, so the rest of the line collapses onto that point. If no vertex
            // reaches length, finalIndex stays 199.
            if(dist >= length && !updatedFinalPoint)
            {
                finalIndex = i;
                updatedFinalPoint = true;
                positions[i] = point;
                spiralLineRenderer.SetPosition(i, point);
            }

            if(dist < length)
            {
                positions[i] = point;
                spiralLineRenderer.SetPosition(i, point);
            }
            else
            {
                positions[i] = positions[finalIndex];
                spiralLineRenderer.SetPosition(i, positions[finalIndex]);
            }
        }
    }
}
