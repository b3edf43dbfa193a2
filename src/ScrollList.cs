/*
 * Scrolls a root transform of child elements along one axis in response to touch drags, with
 * momentum after release, resistance and spring-back past the ends, and optional snapping to the
 * element nearest a snap point. Touch callbacks move the root directly and sum a drag force.
 * OnTouchUp then calls Stop, which turns the average per-frame force into a velocity and enters
 * STOPPING. Update runs a per-frame state machine that decays that velocity and then springs back,
 * snaps or stops. The touch handlers and Update share the state, velocity and limit flags.
 * UpdateBounds must run, from Awake or InitializeScrollList, before the rest positions used for
 * spring-back are valid.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Unity adds a BoxCollider when this component is added, but Awake still logs an error if none is
/// found.
/// </summary>
[RequireComponent(typeof (BoxCollider))]
public class ScrollList : UIControl
{
    #region Declarations

    /// <summary>
    /// OnTouchUp casts a ray through this camera from the release point to find a tapped element.
    /// </summary>
    public Camera inputCamera;

    /// <summary>
    /// InitializeScrollList registers every element's planes with this clip, and Reset clears it.
    /// </summary>
    public exClipping softClip;
    /// <summary>
    /// This is the transform that actually moves; UpdateBounds reparents every element under it.
    /// </summary>
    public Transform scrollableRoot;

    /// <summary>
    /// Order matters: index 0 is tested against upperLimit and the last index against lowerLimit,
    /// and many paths index both ends directly.
    /// </summary>
    public GameObject[] scrollableElements;

    /// <summary>
    /// Awake sets this to Vector3.down for vertical lists and Vector3.right for horizontal ones.
    /// Movement directions are later compared to it and its negation by equality.
    /// </summary>
    [HideInInspector] public Vector3 scrollListAxis;
    public ScrollType scrollType;

    public Transform upperLimit;
    public Transform lowerLimit;

    /// <summary>
    /// With snapping on, SnapCloserElement runs once deceleration ends inside the limits. With
    /// snapInDirection also on, a fast flick moves one element past the nearest one instead of
    /// snapping to it.
    /// </summary>
    public bool snapping;
    public bool snapInDirection;

    /// <summary>
    /// This blocks drag, cancel and momentum handling. OnTouchUp still runs its base call and
    /// forwards taps.
    /// </summary>
    public bool disableScroll;

    public Transform snapPosition;

    /// <summary>
    /// UpdateBounds subtracts this when it computes the lower rest position.
    /// </summary>
    public float elementWidth;



    /// <summary>
    /// UpdateBounds resolves this name for each element; an unknown name (-1) only logs an error.
    /// </summary>
    public string scrollListLayer;

    /// <summary>
    /// Every ease factor is multiplied by deltaTime and used as a Lerp fraction. At 60 fps, 7 ×
    /// 0.016 ≈ 0.11, so about 11% of the remaining gap is covered per frame.
    /// </summary>
    public float fixingPositionEaseVelocity = 7f;
    public float decelerationEaseVelocity = 3f;
    /// <summary>
    /// Used in STOPPING instead of the normal rate whenever a limit has been passed, so overshoot
    /// dies out faster.
    /// </summary>
    public float hardDecelerationEaseVelocity = 5f;

    public float snappingEaseVelocity = 7f;
    /// <summary>
    /// Scales the touch delta into drag force in GetNormalizedInputForce. Awake multiplies it by
    /// 100 on iPhone, so the default 0.01 becomes 1.
    /// </summary>
    public float inputForceMultiplier = 0.01f;

    /// <summary>
    /// OnTouchMoved scales drag by 1 − distance/this, reaching zero at this distance past a limit.
    /// In STOPPING, velocity is dropped outright beyond it.
    /// </summary>
    public float maxDistanceFromLimit = 50f;

    private BoxCollider mainCollider;

    private ScrollStates scrollState = ScrollStates.STOPPED;

    /// <summary>
    /// The upper value is the root's local position captured the first time UpdateBounds runs;
    /// spring-back from the upper limit and Reset both return to it. The lower value is the
    /// spring-back target past the lower limit.
    /// </summary>
    private Vector3 scrollPositionUpperReminder;
    private Vector3 scrollPositionLowerReminder;

    /// <summary>
    /// Despite the name, this is a per-frame displacement that STOPPING adds to the root's world
    /// position.
    /// </summary>
    private Vector3 currentAcceleration = Vector3.zero;
    /// <summary>
    /// Stop adds new drag force only while the velocity's magnitude is under this. It is not
    /// applied as a clamp afterwards.
    /// </summary>
    private float maxAcceleration = 30f;

    /// <summary>
    /// This threshold has two uses: accumulated drag above it marks the touch as a drag rather than
    /// a tap, and an average release force below it gives no momentum. Awake raises it to 4 on
    /// iPhone.
    /// </summary>
    private float dragUmbral = 2f;

    private Vector3 lastScrollListPosition = Vector3.zero;

    /// <summary>
    /// Summed once per move event while not outOfBounds. It is reset on touch down and when a drag
    /// pushes further outward at maximum distance.
    /// </summary>
    private Vector3 accumulatedDragForce = Vector3.zero;

    /// <summary>
    /// Vector3.zero here means there is no previous sample, so the next move event yields a zero
    /// delta. Stop resets it.
    /// </summary>
    private Vector3 oldTouchPosition = Vector3.zero;

    private int indexToSnap = 0;

    /// <summary>
    /// Counts Update frames spent in MOVING and serves as the divisor for the average drag force.
    /// It is kept across Stop when snapInDirection is on, so SnapCloserElement can still use it.
    /// </summary>
    private int nFrames = 0;

    /// <summary>
    /// True when the last frame moved along scrollListAxis. It decides which of the two limits gets
    /// checked.
    /// </summary>
    private bool forwardDirection = false;

    /// <summary>
    /// SetUpperLimitFlag and SetLowerLimitFlag keep at most one of these set.
    /// </summary>
    private bool upperLimitExceeded = false;
    private bool lowerLimitExceeded = false;

    private Vector3 snappedPosition = Vector3.zero;

    /// <summary>
    /// UpdateDirectionStatus adds backward travel to this and subtracts forward travel.
    /// </summary>
    private float currentDistance = 0;

    /// <summary>
    /// Set when a drag keeps pushing outward at maximum distance past a limit; while it is set,
    /// drag force is not accumulated. Touch up, touch cancel or dragging back inward clears it.
    /// </summary>
    private bool outOfBounds = false;
    /// <summary>
    /// Once set by a drag past dragUmbral, it suppresses tap forwarding in OnTouchUp. It is cleared
    /// whenever Update sees STOPPED.
    /// </summary>
    private bool moved = false;

    /// <summary>
    /// Ensures the upper rest position is captured only once, even across later
    /// InitializeScrollList calls.
    /// </summary>
    private bool firstTime = true;

    public enum ScrollType
    {
        VERTICAL = 0,
        HORIZONTAL = 1,
    }

    /// <summary>
    /// MOVING while dragging, STOPPING while coasting, FIXING_POSITION while springing back,
    /// SNAPPING while easing onto an element, STOPPED when idle.
    /// </summary>
    private enum ScrollStates
    {
        MOVING = 0,
        FREE = 1,
        STOPPING = 2,
        STOPPED = 3,
        FIXING_POSITION = 4,
        SNAPPING = 5,
    }

    #endregion //Declarations

    #region Mono functions

    private void Awake()
    {
        mainCollider = GetComponent<BoxCollider>();

        if (mainCollider == null)
        {
            Debug.LogError("ERROR: ScrollList root node must have a boxcollider attached");
        }

        if (inputCamera == null)
        {
            Debug.LogError("ScrollList: " + name + " need inputCamera assigned");
        }

        // On iPhone, drag is amplified 100× and the drag threshold doubles.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            inputForceMultiplier = (inputForceMultiplier * 100.0f);
            dragUmbral = 4f;
        }

        if (scrollType == ScrollType.VERTICAL)
        {
            scrollListAxis = Vector3.down;
        }
        else
        {
            if (scrollType == ScrollType.HORIZONTAL)
            {
                scrollListAxis = Vector3.right;
            }
        }

        // Relies on scrollableElements set in the inspector. With fewer than two elements, both
        // rest positions keep their default values.
        UpdateBounds();
    }

    /// <summary>
    /// Clears motion state each time the component is enabled. Limit flags and rest positions are
    /// left as they are.
    /// </summary>
    public void OnEnable()
    {
        lastScrollListPosition = scrollableRoot.transform.position;
        currentAcceleration = Vector3.zero;
        indexToSnap = 0;
        forwardDirection = false;
        nFrames = 0;
        scrollState = ScrollStates.STOPPED;

    }

    /// <summary>
    /// Reparents every element under the root, assigns the list layer, then derives the lower rest
    /// position and, the first time only, the upper one.
    /// </summary>
    private void UpdateBounds()
    {
        foreach (GameObject element in scrollableElements)
        {
            element.transform.parent = scrollableRoot;

            int scrollListLayerIndex = LayerMask.NameToLayer(scrollListLayer);

            if (scrollListLayerIndex != -1)
            {
                element.layer = scrollListLayerIndex;
            }
            else
            {
                Debug.LogError("Layer: " + scrollListLayer + " not found in project layers. Add a new one in Edit/Project Settings/Tags");
            }
        }

        // The rest positions depend on the last element's world position against lowerLimit.
        if (scrollableElements.Length >= 2)
        {
            Vector3 tailPosition = scrollableElements[scrollableElements.Length - 1].transform.position;
            
            if (scrollType == ScrollType.VERTICAL)
            {
                // If the last element hangs below the lower limit, the root's rest y is |tail.y −
                // lower.y − elementWidth|. For example, tail.y −500, lower.y −200 and width 100
                // give |−500 + 200 − 100| = 400.
                if (tailPosition.y < lowerLimit.position.y)
                {
                    float finalYPosition = Mathf.Abs(tailPosition.y - lowerLimit.position.y - elementWidth);
                    scrollPositionLowerReminder = new Vector3(scrollableRoot.transform.localPosition.x,
                                                              finalYPosition,
                                                              scrollableRoot.transform.localPosition.z);
                }
                else
                {
                    // Otherwise the content fits, so the current position is the lower rest
                    // position.
                    scrollPositionLowerReminder = scrollableRoot.transform.localPosition;
                }

                
            }
            else
            {
                // Horizontal case: if the last element lies right of the limit, the rest x is
                // lower.x − tail.x − elementWidth. For example, 300 − 800 − 100 gives −600; this
                // replaces x rather than offsetting it.
                if (tailPosition.x > lowerLimit.position.x)
                {
                    float finalXPosition = lowerLimit.position.x - tailPosition.x - elementWidth;
                    scrollPositionLowerReminder = new Vector3(finalXPosition,
                                                              scrollableRoot.transform.localPosition.y,
                                                              scrollableRoot.transform.localPosition.z);
                }
                else
                {
                    scrollPositionLowerReminder = scrollableRoot.transform.localPosition;
               }
            }

            if(firstTime)
            {
                scrollPositionUpperReminder = scrollableRoot.transform.localPosition;
                firstTime = false;
            }
        }
    }

    /// <summary>
    /// Checks the state blocks in a fixed order, so a state change in one block can let a later
    /// block run in the same frame. For example, STOPPING → SNAPPING starts easing at once, and
    /// STOPPING → STOPPED clears moved.
    /// </summary>
    private void Update()
    {
        float deltaTime = Time.deltaTime;

        if (scrollState == ScrollStates.FIXING_POSITION)
        {
            // Eases toward the stored rest position and declares STOPPED within 0.1 units. Since
            // only one flag is set at a time, only one of these two blocks acts.
            if (upperLimitExceeded)
            {
                scrollableRoot.transform.localPosition = Vector3.Lerp(scrollableRoot.transform.localPosition, scrollPositionUpperReminder, fixingPositionEaseVelocity * deltaTime);

                if (Vector3.Distance(scrollableRoot.transform.localPosition, scrollPositionUpperReminder) < 0.1f)
                {
                    upperLimitExceeded = false;
                    scrollState = ScrollStates.STOPPED;
                }
            }

            if(lowerLimitExceeded)
            {
                scrollableRoot.transform.localPosition = Vector3.Lerp(scrollableRoot.transform.localPosition, scrollPositionLowerReminder, fixingPositionEaseVelocity * deltaTime);

                if (Vector3.Distance(scrollableRoot.transform.localPosition, scrollPositionLowerReminder) < 0.1f)
                {
                    lowerLimitExceeded = false;
                    scrollState = ScrollStates.STOPPED;
                }
            }
        }

        if (scrollState == ScrollStates.STOPPING)
        {
            float stoppingEaseVelocity = decelerationEaseVelocity;

            float currentDistanceToLimit = 0;

            // Only the limit on the current travel side is checked, because of forwardDirection.
            if (UpperLimitReatched())
            {
                SetUpperLimitFlag();

                currentDistanceToLimit = Vector3.Distance(scrollableElements[0].transform.position, upperLimit.transform.position);

                stoppingEaseVelocity = hardDecelerationEaseVelocity;
            }

            if (LowerLimitReatched())
            {
                SetLowerLimitFlag();

                stoppingEaseVelocity = hardDecelerationEaseVelocity;
                
                currentDistanceToLimit = Vector3.Distance(scrollableElements[scrollableElements.Length - 1].transform.position, lowerLimit.transform.position);
            }

            // Past maxDistanceFromLimit the coast ends immediately instead of decaying.
            if (currentDistanceToLimit > maxDistanceFromLimit)
            {
                currentAcceleration = Vector3.zero;
            }

            // Exponential decay: at 3 × 0.016 ≈ 0.048, the velocity loses about 5% per frame at 60
            // fps, and it is zeroed once it drops to 0.05 or less.
            currentAcceleration = Vector3.Lerp(currentAcceleration, Vector3.zero, stoppingEaseVelocity * deltaTime);

            if (currentAcceleration.magnitude <= 0.05f)
            {
                currentAcceleration = Vector3.zero;
            }

            // Once motion has ended, an overshoot springs back first. Otherwise the list snaps or
            // simply stops.
            if (currentAcceleration == Vector3.zero)
            {
                if (upperLimitExceeded || lowerLimitExceeded)
                {
                    scrollState = ScrollStates.FIXING_POSITION;
                }
                else if (snapping)
                {
                    SnapCloserElement();
                }
                else
                {
                    scrollState = ScrollStates.STOPPED;
                }
            }

            // World-space move, unlike the local positions used by dragging, snapping and
            // spring-back.
            scrollableRoot.position += currentAcceleration;
        }

        if (scrollState == ScrollStates.SNAPPING)
        {
            scrollableRoot.localPosition = Vector3.Lerp(scrollableRoot.localPosition, snappedPosition, snappingEaseVelocity * deltaTime);

            if (Vector3.Distance(scrollableRoot.localPosition, snappedPosition) < 0.1f)
            {
                scrollableRoot.localPosition = snappedPosition;
                scrollState = ScrollStates.STOPPED;
            
            }
        }

        if (scrollState == ScrollStates.STOPPED)
        {
            currentAcceleration = Vector3.zero;   
            moved = false;
        }

        // Frames are counted only while dragging, and Stop divides by this count.
        if (scrollState == ScrollStates.MOVING)
        {
            nFrames += 1;
        }
    }

    /// <summary>
    /// Marks the first and last elements with 20-unit crosses in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        if(scrollableElements != null && scrollableElements.Length > 0 && scrollableElements[0] != null)
        {
            DrawPoint(scrollableElements[0].transform.position, Color.white);
            DrawPoint(scrollableElements[scrollableElements.Length - 1].transform.position, Color.white);
        }
    }

    private void DrawPoint(Vector3 _position, Color _color)
    {
        Debug.DrawLine(_position, _position + Vector3.up * 20f, _color);
        Debug.DrawLine(_position, _position + Vector3.left * 20f, _color);
        Debug.DrawLine(_position, _position + Vector3.right * 20f, _color);
        Debug.DrawLine(_position, _position + Vector3.down * 20f, _color);
    }

    #endregion

    #region Touch Methods

    public override void OnTouchDown(DeviceInput _touchInfo, GameObject _sender)
    {
        if(!disableScroll)
        {
            base.OnTouchDown(_touchInfo, _sender);
            accumulatedDragForce = Vector3.zero;   
        }
    }

    /// <summary>
    /// A release without a real drag is treated as a tap on whatever lies under the pointer; after
    /// that, the list always begins coasting through Stop.
    /// </summary>
    public override void OnTouchUp(DeviceInput _touchInfo, GameObject _sender)
    {
        base.OnTouchUp(_touchInfo, _sender); 

        if (moved == false)
        {
            if (scrollableElements != null && scrollableElements.Length > 0)
            {
                Vector3 screenPosition = new Vector3(_touchInfo.position.x, _touchInfo.position.y, 0);

                Ray ray = inputCamera.ScreenPointToRay(screenPosition);

                // Unity does not sort RaycastAll results by distance, so the element picked is the
                // first one in the returned array.
                RaycastHit[] allHitInfoUntyped = Physics.RaycastAll(ray);

                foreach (RaycastHit hitInfo in allHitInfoUntyped)
                {
                    UIControl elementUnderRay = hitInfo.transform.GetComponent<UIControl>();

                    // ScrollList objects are skipped so the list's own collider is not
                    // retriggered.
                    if (elementUnderRay != null && elementUnderRay.GetComponent<ScrollList>() == null)
                    {
                        StartCoroutine(ElementTouchedCoroutine(_touchInfo, elementUnderRay));
                        break;
                    }
                }
            }
        }

        outOfBounds = false;
        Stop();
    }

    /// <summary>
    /// Simulates a tap on the element: down, then up 0.1 seconds later.
    /// </summary>
    IEnumerator ElementTouchedCoroutine(DeviceInput _touchInfo, UIControl _elementUnderRay)
    {
        _elementUnderRay.OnTouchDown(_touchInfo, _elementUnderRay.gameObject);

        yield return new WaitForSeconds(0.1f);

        _elementUnderRay.OnTouchUp(_touchInfo, _elementUnderRay.gameObject);
    }

    public override void OnTouchCancelled(DeviceInput _touchInfo)
    {
        if(!disableScroll)
        {
            base.OnTouchCancelled(_touchInfo);
            Stop();
            outOfBounds = false;
        }
    }

    /// <summary>
    /// Needs at least two elements. It moves the root by the axis-masked touch delta, damped by
    /// distance past a limit, and accumulates drag force for Stop.
    /// </summary>
    public override void OnTouchMoved(DeviceInput _touchInfo, Vector3 _newPosition)
    {
        if(!disableScroll && scrollableElements.Length > 1)
        {
            base.OnTouchMoved(_touchInfo, _newPosition);

            // On the first sample of a touch the delta is zero, so the list does not jump.
            if (oldTouchPosition == Vector3.zero)
            {
                oldTouchPosition = _newPosition;
            }

            var delta = (_newPosition - oldTouchPosition);
            oldTouchPosition = _newPosition;

            // For example, a vertical list uses the mask (0, 1, 0), keeping only the y part of
            // each vector.
            Vector3 scrollAxisReminder = new Vector3(Mathf.Abs(scrollListAxis.x),
                                                      Mathf.Abs(scrollListAxis.y),
                                                      Mathf.Abs(scrollListAxis.z));

            delta.Scale(scrollAxisReminder);

            // A single event moves at most 300 units.
            delta = Vector3.ClampMagnitude(delta, (300));

            float inputMultiplier = 1.0f;

            // Only the sign along the axis matters here. It is compared exactly with
            // ±scrollListAxis below to tell outward drags from inward ones.
            Vector3 normalizedInputForce = new Vector3(InputHandler.Touches[0].deltaPosition.normalized.x,
                                                       (InputHandler.Touches[0].deltaPosition.normalized.y),
                                                       0);

            normalizedInputForce.Scale(scrollAxisReminder);

            float currentDistanceToLimit = 0;

            // At a limit, the distance past it is recorded and momentum is dropped. Leaving the
            // limit clears the flag unless the drag is pinned out of bounds.
            if (UpperLimitReatched())
            {
                SetUpperLimitFlag();

                currentDistanceToLimit = Vector3.Distance(scrollableElements[0].transform.position, upperLimit.transform.position);
            
                currentAcceleration = Vector3.zero;
            
            }else if(!outOfBounds)
            {
                upperLimitExceeded = false;
            }

            if (LowerLimitReatched())
            {
                SetLowerLimitFlag();

                currentDistanceToLimit = Vector3.Distance(scrollableElements[scrollableElements.Length - 1].transform.position, lowerLimit.transform.position);
                
                currentAcceleration = Vector3.zero;
            
            }else if(!outOfBounds)
            {
                lowerLimitExceeded = false;
            }

            // For example, 25 units past a limit with a maximum of 50 gives 1 − 0.5, so the drag
            // moves half as far.
            inputMultiplier *= (1 - (currentDistanceToLimit / maxDistanceFromLimit));

            // Dragging back inward from an overshoot applies the full, undamped delta.
            if (upperLimitExceeded && normalizedInputForce.normalized == scrollListAxis * -1)
            {
                outOfBounds = false;
                scrollableRoot.transform.localPosition += delta;
            }
            else if (lowerLimitExceeded && normalizedInputForce.normalized == scrollListAxis)
            {
                outOfBounds = false;
                scrollableRoot.transform.localPosition += delta;
            }
            else
            {
                // Under maximum distance the damped delta applies. At or beyond it, a further
                // outward drag is ignored and pins outOfBounds, discarding momentum.
                if (currentDistanceToLimit < maxDistanceFromLimit)
                {
                    scrollableRoot.transform.localPosition += delta * inputMultiplier;
                }
                else if(!outOfBounds)
                {
                    if (upperLimitExceeded && normalizedInputForce.normalized == scrollListAxis)
                    {
                        outOfBounds = true;
                        currentAcceleration = Vector3.zero;
                        accumulatedDragForce = Vector3.zero;
                    }

                    if (lowerLimitExceeded && normalizedInputForce.normalized == scrollListAxis * -1)
                    {
                        outOfBounds = true;
                        currentAcceleration = Vector3.zero;
                        accumulatedDragForce = Vector3.zero;
                    }
                }
            }

            scrollState = ScrollStates.MOVING;

            Vector3 normalizedInputfixedPosition = GetNormalizedInputForce();

            if (!outOfBounds)
            {
                accumulatedDragForce += normalizedInputfixedPosition;   
            }

            // Direction is derived from the root's actual movement this event, not from the
            // finger.
            UpdateDirectionStatus();

            lastScrollListPosition = scrollableRoot.position;
            
            if (accumulatedDragForce.magnitude > dragUmbral)
            {
                moved = true;
            }
        }
    }

    /// <summary>
    /// Converts the drag into coasting velocity. At the limits or below the threshold, it coasts
    /// with zero velocity, so Update moves straight to spring-back, snapping or STOPPED.
    /// </summary>
    private void Stop()
    {
        if (disableScroll)
            return;

        if (scrollableElements.Length <= 0)
            return;

        // Both ends are tested regardless of travel direction, so an overshoot is caught even
        // while idle.
        if (LimitReatched(scrollableElements[0].transform.position, upperLimit.position, true))
        {
            SetUpperLimitFlag();
        }

        if (LimitReatched(scrollableElements[scrollableElements.Length - 1].transform.position, lowerLimit.position, false))
        {
            SetLowerLimitFlag();
        }

        scrollState = ScrollStates.STOPPING;

        // For example, (0, 6, 0) accumulated over 3 frames averages (0, 2, 0). With a threshold of
        // 2 this is not below it, so it becomes velocity. When nFrames is 0 the factor is
        // infinite; a zero x component then becomes NaN, which the check below catches.
        Vector3 nDragForce = accumulatedDragForce * (1f / nFrames);
        oldTouchPosition = Vector3.zero;

        if (!upperLimitExceeded && !lowerLimitExceeded)
        {
            if (currentAcceleration.magnitude < maxAcceleration)
            {
                currentAcceleration += nDragForce;
            }
        }

        if (float.IsNaN(nDragForce.x) || (nDragForce.magnitude < dragUmbral) || upperLimitExceeded || lowerLimitExceeded)
        {
            currentAcceleration = Vector3.zero;
        }

        if (!snapInDirection)
        {
            nFrames = 0;
        }
    }

    /// <summary>
    /// Picks the element nearest snapPosition, with ties keeping the earlier index. With
    /// snapInDirection, an average drag force above 2 moves one step opposite the travel direction
    /// from it.
    /// </summary>
    private void SnapCloserElement()
    {
        float prevDistance = float.MaxValue;

        int index = 0;

        foreach (GameObject element in scrollableElements)
        {
            float distanceToSnap = Vector3.Distance(element.transform.position, snapPosition.position);

            if (distanceToSnap < prevDistance)
            {
                prevDistance = distanceToSnap;
                indexToSnap = index;
            }

            index += 1;
        }

        if (snapInDirection)
        {
            float nDragForce = 0f;

            if (nFrames != 0)
            {
                nDragForce = accumulatedDragForce.magnitude * (1f / nFrames);
            }

            // A strong flick at an end index calls nothing and leaves the state at STOPPING.
            // nFrames is then 0, so the next frame lands here again with zero force and snaps
            // normally.
            if (nDragForce > 2f)
            {
                if (forwardDirection && indexToSnap > 0)
                {
                    MovePrevious(indexToSnap);
                }
                else if (!forwardDirection && indexToSnap < scrollableElements.Length - 1)
                {
                    MoveNext(indexToSnap);
                }
            }
            else
            {
                Snap(indexToSnap);
            }

            nFrames = 0;
        }
        else
        {
            Snap(indexToSnap);
        }
    }

    /// <summary>
    /// Only the scroll-axis component of the offset is applied, so the cross-axis position is
    /// unchanged.
    /// </summary>
    public void Snap(int _elementIndex)
    {
        GameObject element = scrollableElements[_elementIndex];

        scrollState = ScrollStates.SNAPPING;

        // For example, with the snap point at y 0 and the element at y −120 on a vertical list,
        // the mask keeps (0, 120, 0) and the target is the root's local position plus that.
        Vector3 dist = snapPosition.position - element.transform.position;
        dist.Scale(new Vector3(Mathf.Abs(scrollListAxis.x), Mathf.Abs(scrollListAxis.y), Mathf.Abs(scrollListAxis.z)));

        snappedPosition = scrollableRoot.localPosition + dist;
    }

    #endregion

    #region Scroll restrictions

    /// <summary>
    /// Returns the first touch's delta, masked to the scroll axis and multiplied by
    /// inputForceMultiplier, or zero unless that touch is in the Moved phase. The result keeps the
    /// delta's magnitude. For example, (3, 10) on a vertical list at 0.01 gives (0, 0.1, 0).
    /// </summary>
    private Vector3 GetNormalizedInputForce()
    {
        Vector3 nDragForce = Vector3.zero;

        if (InputHandler.TouchCount >= 1 && InputHandler.Touches[0].phase == DeviceInput.Phase.Moved)
        {
            Vector3 delta = new Vector3(
               InputHandler.Touches[0].deltaPosition.x,
               InputHandler.Touches[0].deltaPosition.y);

            Vector3 scrollableAxis = new Vector3(Mathf.Abs(scrollListAxis.x),
                                                  Mathf.Abs(scrollListAxis.y),
                                                  Mathf.Abs(scrollListAxis.z));

            delta.Scale(scrollableAxis);

            nDragForce = delta * inputForceMultiplier;
        }

        return nDragForce;
    }

    /// <summary>
    /// Any movement not equal to scrollListAxis counts as backward. Unity's Vector3 equality
    /// tolerates tiny differences, so a normalized axis-aligned move matches.
    /// </summary>
    private void UpdateDirectionStatus()
    {
        float frameDistance = (scrollableRoot.transform.position - lastScrollListPosition).magnitude;
        Vector3 frameDirection = (scrollableRoot.transform.position - lastScrollListPosition).normalized;

        if (frameDirection != Vector3.zero)
        {
            if (frameDirection == scrollListAxis)
            {
                currentDistance -= frameDistance;
                forwardDirection = true;
            }
            else
            {
                currentDistance += frameDistance;
                forwardDirection = false;
            }
        }
    }

    /// <summary>
    /// Reports a limit only while not STOPPED and travelling backward, using the last element.
    /// </summary>
    private bool LowerLimitReatched()
    {
        bool limitReached = false;

        if (scrollState != ScrollStates.STOPPED
            && scrollableElements.Length >= 1
            && !forwardDirection)
        {
            limitReached = LimitReatched(scrollableElements[scrollableElements.Length - 1].transform.position, lowerLimit.position, false);
        }

        return limitReached;
    }

    /// <summary>
    /// Mirror of LowerLimitReatched: forward travel, checked against the first element.
    /// </summary>
    private bool UpperLimitReatched()
    {
        bool limitReached = false;

        if (scrollState != ScrollStates.STOPPED
            && forwardDirection)
        {
            limitReached = LimitReatched(scrollableElements[0].transform.position, upperLimit.position, true);
        }

        return limitReached;
    }

    /// <summary>
    /// The sign of BravoMaths.AngleDir for the limit-to-element offset decides. Inverting it for
    /// the upper limit makes the two limits count as reached on opposite sides.
    /// </summary>
    private bool LimitReatched(Vector3 _elementPosition, Vector3 _scrollLimit, bool _upper)
    {
        bool limitReached;

        Vector3 posCenter = _elementPosition;
        
        Vector3 direction = posCenter - _scrollLimit;

        float angle = 0f;

        if (scrollType == ScrollType.VERTICAL)
        {
            angle = BravoMaths.AngleDir(direction, Vector3.right, Vector3.forward);
        }

        if (scrollType == ScrollType.HORIZONTAL)
        {
            angle = BravoMaths.AngleDir(direction, Vector3.up, Vector3.forward);
        }

        if (_upper)
        {
            angle *= -1;
        }

        if (angle < 0)
        {
            limitReached = true;
        }
        else
        {
            limitReached = false;
        }

        return limitReached;
    }

    /// <summary>
    /// Setting one flag always clears the other; the call does nothing if the flag is already set.
    /// </summary>
    private void SetUpperLimitFlag()
    {
        if (upperLimitExceeded == false)
        {
            upperLimitExceeded = true;
            lowerLimitExceeded = false;
        }
    }

    private void SetLowerLimitFlag()
    {
        if (lowerLimitExceeded == false)
        {
            lowerLimitExceeded = true;
            upperLimitExceeded = false;
        }
    }

    #endregion

    #region Moving and modifying scrollableElements

    /// <summary>
    /// Every overload converts its input to a GameObject array and passes it to the array version.
    /// </summary>
    public void InitializeScrollList(List<MonoBehaviour> _scrollableElements)
    {
        GameObject[] scrollableGameObject = Array.ConvertAll(_scrollableElements.ToArray(), item => item.gameObject);

        InitializeScrollList(scrollableGameObject);
    }

    public void InitializeScrollList(MonoBehaviour[] _scrollableElements)
    {
        GameObject[] scrollableGameObject = Array.ConvertAll(_scrollableElements, item => item.gameObject);

        InitializeScrollList(scrollableGameObject);
    }

    public void InitializeScrollList(List<GameObject> _scrollableElements)
    {
        InitializeScrollList(_scrollableElements.ToArray());
    }
    /// <summary>
    /// Replaces the element set, registers clipping, then recomputes bounds. The upper rest
    /// position from the first call is kept.
    /// </summary>
    public void InitializeScrollList(GameObject[] _scrollableElements)
    {
        scrollableElements = _scrollableElements;

        foreach (GameObject element in _scrollableElements)
        {
            Utils.AddAllExPlanesToClippin(element, softClip);
        }

        UpdateBounds();
    }

    /// <summary>
    /// Returns to the start position and forgets the elements without destroying them.
    /// scrollableElements is empty afterwards until it is initialised again.
    /// </summary>
    public void Reset()
    {
        // The root returns to its start only when there were elements.
        if (scrollableElements.Length > 0)
        {
            scrollableRoot.transform.localPosition = scrollPositionUpperReminder;
        }

        scrollableElements = new GameObject[0];
        currentAcceleration = Vector3.zero;
        softClip.Clear();
        
    }

    /// <summary>
    /// Destroys every element but leaves the array holding the destroyed references; Unity carries
    /// out Destroy at the end of the frame.
    /// </summary>
    public void Clear()
    {
        foreach (GameObject element in scrollableElements)
        {
            Destroy(element);
        }
    }

    public void ResetPosition()
    {
        scrollableRoot.transform.localPosition = (scrollPositionUpperReminder);
    }

    /// <summary>
    /// Valid indices run from 0 to Length − 2. Out of range, it only logs and does not snap.
    /// </summary>
    private void MoveNext(int _indexElement)
    {
        if (_indexElement > scrollableElements.Length - 2)
        {
            Debug.LogError("Max index to move is: " + (scrollableElements.Length - 1));
        }
        else
        {
            Snap(_indexElement + 1);
        }
    }

    public void MovePrevious(int _indexElement)
    {
        if (_indexElement < 1)
        {
            Debug.LogError("Min index to move is: " + 1);
        }
        else
        {
            Snap(_indexElement - 1);
        }
    }

    /// <summary>
    /// Finds the first element by reference; an unknown object only logs.
    /// </summary>
    public void Delete(GameObject _elementToDelete)
    {
        int index = 0;

        bool elementFinded = false;

        foreach (var element in scrollableElements)
        {
            if (element == _elementToDelete)
            {
                elementFinded = true;
                break;
            }
            ++index;
        }

        if (!elementFinded)
        {
            Debug.LogError(_elementToDelete.name + " not finded in scrollableElements");
        }
        else
        {
            Delete(index);
        }
    }

    /// <summary>
    /// Following elements close the gap by the spacing between the deleted element and the next
    /// one. For example, deleted at y 0 and next at y −100 gives direction (0, 1, 0) and distance
    /// 100, so each later element rises 100 and the lower rest position drops 100. Deleting the
    /// last element shifts nothing.
    /// </summary>
    public void Delete(int _indexToDelete)
    {
        Vector3 deletedElementPosition = scrollableElements[_indexToDelete].transform.localPosition;

        if (_indexToDelete < scrollableElements.Length - 1)
        {
            var directionToElimination = (deletedElementPosition - scrollableElements[_indexToDelete + 1].transform.localPosition).normalized;

            var distanceToEliminate = Vector3.Distance(deletedElementPosition, scrollableElements[_indexToDelete + 1].transform.localPosition);

            for (var it = _indexToDelete + 1; it < scrollableElements.Length; ++it)
            {
                scrollableElements[it].transform.localPosition += directionToElimination * distanceToEliminate;
            }

            scrollPositionLowerReminder -= (directionToElimination * distanceToEliminate);
        }

        Destroy(scrollableElements[_indexToDelete]);

        scrollableElements = RemoveIndices(scrollableElements, _indexToDelete);
    }

    /// <summary>
    /// Copies every entry except RemoveAt into an array one shorter, keeping order.
    /// </summary>
    private GameObject[] RemoveIndices(GameObject[] IndicesArray, int RemoveAt)
    {
        GameObject[] newIndicesArray = new GameObject[IndicesArray.Length - 1];

        int i = 0;

        int j = 0;

        while (i < IndicesArray.Length)
        {
            if (i != RemoveAt)
            {
                newIndicesArray[j] = IndicesArray[i];
                j++;
            }
            i++;
        }


        return newIndicesArray;
    }

#endregion

    #region Auxiliar methods

    /// <summary>
    /// Get the dimensions of an object, returns its height and width
    /// </summary>
    /// <param name="_root"> Main object attached to every renderer</param>
    /// <param name="_totalSize">The bigger size from top to down</param>
    /// <returns>The total size of an object</returns>
    private Vector2 GetObjectSize(Transform _root, Vector2 _totalSize)
    {
        // Starting at float.MinValue keeps an object without a renderer from raising the total.
        Vector2 objectSize = new Vector2(float.MinValue, float.MinValue);

        Renderer renderer = _root.GetComponent<Renderer>();

        if (renderer != null)
        {
            float xSize = renderer.bounds.max.x - renderer.bounds.min.x;
            float ySize = renderer.bounds.max.y - renderer.bounds.min.y;

            objectSize = new Vector2(xSize, ySize);
        }

        if (objectSize.x > _totalSize.x)
        {
            _totalSize = new Vector2(objectSize.x, _totalSize.y);
        }

        if (objectSize.y > _totalSize.y)
        {
            _totalSize = new Vector2(_totalSize.x, objectSize.y);
        }

        // Width and height are maximised separately over all descendants, so they may come from
        // different renderers.
        foreach (Transform child in _root)
        {
            objectSize = GetObjectSize(child, _totalSize);
            
            if (objectSize.x > _totalSize.x)
            {
                _totalSize = new Vector2(objectSize.x, _totalSize.y);
            }

            if (objectSize.y > _totalSize.y)
            {
                _totalSize = new Vector2(_totalSize.x, objectSize.y);
            }
        }

        return _totalSize;
    }

    #endregion
}
