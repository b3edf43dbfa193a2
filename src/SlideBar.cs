/*
 * Turns drags of a separate anchor control into a value between minValue and maxValue along one
 * axis. Awake fixes the track from the anchor's starting position and its scaled length, and
 * OnEnable subscribes to the anchor's move and release events. Each move either shifts the anchor
 * freely or in whole steps, then resizes the optional clipped fill bar and raises
 * OnSlideBarValueChangeEvent. The value is read back from how far the anchor sits from its start,
 * so SetValue and SetPercentage only need to place the anchor. previousFrameAnchorPosition holds
 * the last drag sample, with Vector3.zero meaning none.
 */
using System;
using UnityEngine;

[AddComponentMenu("Bravo/GUI/SlideBar/Bar")]
public class SlideBar : MonoBehaviour
{
    /// <summary>
    /// Last drag position given to DragableAnchorMovedEvent; Vector3.zero marks that no sample is
    /// held, so the next move only records its position.
    /// </summary>
    private Vector3 previousFrameAnchorPosition;

    public SlideBarDragableAnchor dragableAnchor;


   
    [Header("Slide bar values")]
    public float minValue;
    public float maxValue;
    [Range(1, 1000)]
    [Tooltip("The length of SlideBar")]
    public float maxDistance;
    public Vector3 movementAxis;
    [HideInInspector]
    public Vector3 farthestAnchorPosition;
    [HideInInspector]
    public Vector3 originalAnchorPosition;
    public bool snap;
    public float snapUmbral;

    [Header("Masked bar")]
    public exClipping maskedBar;
    public bool hasMaskedBar;
    private float originalBarClipWidth;
    private float originalBarClipHeigth;

    private Transform myAnchorTransform;
    /// <summary>
    /// Number of snap steps, the value range truncated to an int: min 0 and max 10.5 give 10.
    /// </summary>
    private int minMaxDifference;
    /// <summary>
    /// Index of the step nearest the anchor, recomputed on each snapped move.
    /// </summary>
    private int currentPosition;

    public Vector3 minimumHandle;
    public Vector3 maximumHandle;
    private float previousDistanceFromOrigin;

    public delegate void OnSlideBarValueChange(SlideBar _targetSlideBar);
    public event OnSlideBarValueChange OnSlideBarValueChangeEvent;


    #region It is the logic of scrollbar

    void Awake()
    {
        //0. Update maxDistance according to sliderBar scale
        maxDistance = maxDistance * Vector3.Scale(transform.localScale, movementAxis).magnitude;

        //1. Stores the movement axis normalized
        movementAxis.Normalize();

        //2. Store the transform of the dragable anchor
        myAnchorTransform = dragableAnchor.transform;

        //3. Calculate the originals and farthest position of the anchor
        originalAnchorPosition = myAnchorTransform.transform.position;
        // Far end of the track, which IsMaximumReached measures against.
        farthestAnchorPosition = myAnchorTransform.position + (movementAxis * maxDistance);

        minMaxDifference = (int)(maxValue - minValue);

        currentPosition = 0;

        maximumHandle = myAnchorTransform.position + (movementAxis * maxDistance);
        minimumHandle = myAnchorTransform.position;

        if (maskedBar != null)
        {
            originalBarClipWidth = maskedBar.width;
            originalBarClipHeigth = maskedBar.height;
        }

        if (movementAxis == Vector3.zero)
            Debug.LogWarning("MovementAxis must be different to 0 so scrollbar can works");
    }

    void OnEnable()
    {
        // Awake has already run, so myAnchorTransform is set; removing the same handlers in
        // OnDisable keeps a disabled bar from reacting and avoids adding a handler twice across
        // enable cycles.
        dragableAnchor.onMove += DragableAnchorMovedEvent;
        dragableAnchor.onTouchUp += OnTouchUpEvent;
    }




    void OnDisable()
    {
        dragableAnchor.onTouchUp -= OnTouchUpEvent;
        dragableAnchor.onMove -= DragableAnchorMovedEvent;
    }





    // _input: The input that is moving the anchor.
    // _newPosition: The new position that the anchor is been moved
    public void DragableAnchorMovedEvent(DeviceInput _input, Vector3 _newPosition)
    {
        bool setPrevPosToZero = false;//this flat is true if the prevPosition is to be set to zero

        bool isSnapping = true;
        bool isAtThreshold = false;
        // The first move after a release or a snap only records its position, so the anchor does
        // not jump by the gap since the last drag.
        if (previousFrameAnchorPosition != Vector3.zero)
        {

            Vector3 direction = _newPosition - previousFrameAnchorPosition;
            // Keeps only the part of the drag along the movement axis, using the absolute axis so
            // the sign comes from the drag itself.
            Vector3 _newPositionMovedWithDirection = myAnchorTransform.position + Vector3.Scale(direction, new Vector3(Mathf.Abs(movementAxis.x), Mathf.Abs(movementAxis.y), Mathf.Abs(movementAxis.z)));

            if (snap)
            {
                // A drag no longer than snapUmbral, or one whose projected distance from the
                // origin equals the last one checked, counts as at threshold and moves nothing;
                // otherwise IsForward picks a step up or down.
                if (direction.magnitude > snapUmbral)
                {
                    float distanceFormOrigin = Vector3.Distance(_newPositionMovedWithDirection, originalAnchorPosition);
                    isSnapping = IsForward(direction);
                    isAtThreshold = distanceFormOrigin == previousDistanceFromOrigin;
                    previousDistanceFromOrigin = distanceFormOrigin;
                }
                else
                {
                    isAtThreshold = true;
                }

                // Example: maxDistance 200 with range 0 to 10 gives steps of 20; an anchor 65 from
                // the origin rounds to step 3, so a forward step moves it to 80 and a backward one
                // to 40.
                float distance = maxDistance / minMaxDifference;
                // The distance from the origin, so currentPosition counts steps from the origin.
                float currentDistance = GetCurrentPercentage() * maxDistance;


                currentPosition = Mathf.RoundToInt(currentDistance / distance);

                float upperStepDistance = distance * (currentPosition + 1);
                // The upper target stays within the track and at least one step from the origin;
                // the lower target never goes below the origin.
                upperStepDistance = Mathf.Clamp(upperStepDistance, distance, maxDistance);
                float lowerStepDistance = distance * (currentPosition - 1);
                lowerStepDistance = Mathf.Clamp(lowerStepDistance, 0, distance * (minMaxDifference));
                // Every snap branch clears the stored sample, so each step needs a fresh sample
                // and then a drag beyond snapUmbral before the next step.
                if (upperStepDistance <= maxDistance && isSnapping && !isAtThreshold)
                {
                    myAnchorTransform.position = originalAnchorPosition + movementAxis * upperStepDistance;
                    setPrevPosToZero = true;

                }
                else if (lowerStepDistance >= 0 && !isSnapping && !isAtThreshold)
                {

                    myAnchorTransform.position = originalAnchorPosition + (movementAxis * lowerStepDistance);
                    setPrevPosToZero = true;


                }
                else
                {
                    setPrevPosToZero = true;
                }

            }
            else
            {
                myAnchorTransform.position = _newPositionMovedWithDirection;


                // These checks clamp the anchor: at least maxDistance from the origin puts it on
                // the far end, and at least maxDistance from the far end, at or behind the origin,
                // puts it back on the origin.
                if (IsMinimumReached())
                {
                    myAnchorTransform.position = originalAnchorPosition + (movementAxis * maxDistance);
                }
                if (IsMaximumReached())
                {
                    myAnchorTransform.position = originalAnchorPosition;
                }

            }




            // The fill bar follows only when the axis is exactly unit up, down, left or right;
            // vertical axes scale its height, horizontal ones its width.
            if (maskedBar != null && (movementAxis == Vector3.up || movementAxis == Vector3.down))
            {
                maskedBar.height = originalBarClipHeigth * GetCurrentPercentage();
            }
            else if (maskedBar != null && (movementAxis == Vector3.left || movementAxis == Vector3.right))
            {
                maskedBar.width = originalBarClipWidth * GetCurrentPercentage();
            }

            // Raised on every move that had a stored sample, even when a snap step left the anchor
            // where it was.
            if (OnSlideBarValueChangeEvent != null)
            {
                OnSlideBarValueChangeEvent(this);
            }
        }

        if (!setPrevPosToZero)
        {
            previousFrameAnchorPosition = _newPosition;
        }
        else
        {
            previousFrameAnchorPosition = Vector3.zero;
        }
    }



    /*  
        The controller is been moved to the anchor position due to finger movement on the screen so we need check
        the distance from the origin position
        */
    bool IsMinimumReached()
    {
        float diffBetweenToAnchors = Vector3.Distance(myAnchorTransform.position, originalAnchorPosition);
        //if the diference is equalsTo or greatherThan the maximum allowed distance return true
        return diffBetweenToAnchors >= maxDistance;
    }

    bool IsMaximumReached()
    {
        float diffBetweenToAnchors = Vector3.Distance(myAnchorTransform.position, farthestAnchorPosition);
        //if the diference is equalsTo or greatherThan the maximum allowed distance return true
        return diffBetweenToAnchors >= maxDistance;
    }



    bool IsForward(Vector3 direction)
    {
        // Only x and y are compared and the larger decides; up or right counts as forward, and a
        // tie goes to the horizontal test.
        if (Mathf.Abs(direction.y) > Mathf.Abs(direction.x))//moving vertically
        {
            if (direction.y > 0)//moving upward
                return true;
            else//moving downward
                return false;
        }
        else //moving horizontally
        {
            if (direction.x > 0)//moving right
                return true;
            else//moving left
                return false;
        }
    }



    #endregion

    #region Public methods


    /// <summary>
    /// Returns the current float value of the slideBar between <b>minValue</b> and <b>maxValue</b>
    /// </summary>
    public float GetCurrentValue()
    {
        // Example: percentage 0.25 with range 10 to 50 gives 20; the clamp keeps results inside
        // the range.
        return Mathf.Clamp(((GetCurrentPercentage() * (maxValue - minValue)) + minValue), minValue, maxValue);
    }


    public int GetRoundedCurrentValue()
    {
        return Mathf.RoundToInt(GetCurrentValue());
    }

    public float GetCurrentPercentage()
    {
        // The distance is unsigned, so this measures how far the anchor is from its start in any
        // direction: 100 of 200 gives 0.5.
        float actualDistance = Vector3.Distance(myAnchorTransform.position, originalAnchorPosition);
        return actualDistance / maxDistance;
    }

    public float GetCurrentDistance()
    {
        // Distance left to the far end: percentage 0.25 of 200 leaves 150.
        return (1 - GetCurrentPercentage()) * maxDistance;
    }

    public void OnTouchUpEvent(DeviceInput _input)
    {
        // Dropping the sample makes the next drag start fresh instead of jumping by the gap since
        // this release.
        previousFrameAnchorPosition = Vector3.zero;
    }

    public void SetValue(float _value)
    {
        // An out-of-range value is logged but still applied after clamping.
        if (_value < minValue || _value > maxValue)
            Debug.LogError("You must assign a valid value for SlideBar between: " + minValue + " " + maxValue);

        _value = Mathf.Clamp(_value, minValue, maxValue);

        float totalRange = maxValue - minValue;
        float currentValueInRange = _value - minValue;

        // Example: 30 in range 10 to 50 gives 20 / 40 = 0.5.
        float percentage = currentValueInRange / totalRange;

        SetPercentage(percentage);
    }

    public void SetPercentage(float _newPercentage)
    {
        _newPercentage = Mathf.Clamp(_newPercentage, 0f, 1f);

        // Places the anchor directly; the value event is not raised and the drag sample is left as
        // it was.
        Vector3 anchorNewPosition = originalAnchorPosition + (movementAxis * maxDistance * _newPercentage);

        myAnchorTransform.position = anchorNewPosition;


        if (maskedBar != null && (movementAxis == Vector3.up || movementAxis == Vector3.down))
        {
            maskedBar.height = originalBarClipHeigth * GetCurrentPercentage();
        }
        else if (maskedBar != null && (movementAxis == Vector3.left || movementAxis == Vector3.right))
        {
            maskedBar.width = originalBarClipWidth * GetCurrentPercentage();
        }
    }


    #endregion
}
