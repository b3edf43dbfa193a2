/*
 * A pooled mark that appears where a rail beam hits a surface and hides itself after duration
 * seconds. The pool treats it as free while it is inactive.
 */
using UnityEngine;

public class RailgunMark : MonoBehaviour, IPoolable {
    Transform cachedTransform;
    public float duration;
    float timer;

    void Start () {
        cachedTransform = transform;
        gameObject.active = false;
    }
    
    void Update () {
        timer -= Time.deltaTime;
        timer = timer < 0 ? 0 : timer;
        if(timer == 0)
        {
            gameObject.active = false;
        }
    }

    public void SetAt(Vector3 position, Vector3 normal)
    {
        timer = duration;
        cachedTransform.rotation = Quaternion.LookRotation(normal);
        // The 0.1-unit lift along the normal makes the mark sit just off the surface.
        cachedTransform.position = position + normal * 0.1f;
        gameObject.active = true;
    }

    public bool IsAvailable()
    {
        return !gameObject.active;
    }
}
