/*
 * Eases a bar's horizontal scale toward a value proportional to value over max, while easing its
 * height to initScaleY. The bar starts at zero scale and follows each setAt target in Update.
 */
using UnityEngine;

public class StatsBar : MonoBehaviour
{

    public float maxValue;
    public float velocity;
    public Transform levelBarTransform;
    public float initScaleY;
    float targetValue;
    Vector3 currentValue;
    Transform cameraToLookAt;

    void Start()
    {

        levelBarTransform.localScale = Vector3.zero;
        currentValue = new Vector3(1, 0, 1);

        if (cameraToLookAt == null)
        {
            cameraToLookAt = Camera.main.transform;
        }
    }

    void Update()
    {


        currentValue = Vector3.Lerp(currentValue, new Vector3(targetValue, initScaleY, 1), Time.deltaTime * 5f);
        levelBarTransform.localScale = currentValue;
    }


    public void setAt(float value, float max)
    {
        // Not clamped: with maxValue 3, setAt(5, 10) targets 1.5 and a value above max overshoots;
        // a max of 0 yields an infinite or NaN target.
        targetValue = maxValue * value / max;
    }

}
