/*
 * Relays the touch callbacks of a UIControl as events after running the base handling: moves go to
 * onMove with the new position, and both release and cancellation go to onTouchUp, so a listener
 * treats a cancelled touch as a release.
 */
using UnityEngine;

[AddComponentMenu("Bravo/GUI/SlideBar/Anchor")]
public class SlideBarDragableAnchor : UIControl
{

    public delegate void MoveHandler(DeviceInput _touchInfo, Vector3 _newPosition);
    public event MoveHandler onMove;

    public delegate void TouchUpHandler(DeviceInput _touchInfo);
    public event TouchUpHandler onTouchUp;


    public override void OnTouchMoved(DeviceInput _touchInfo, Vector3 _newPosition)
    {
        base.OnTouchMoved(_touchInfo, _newPosition);

        if (onMove != null)
        {
            onMove(_touchInfo, _newPosition);
        }
    }

    public override void OnTouchUp(DeviceInput _touchInfo, GameObject _sender)
    {
        base.OnTouchUp(_touchInfo, _sender);
        if (onTouchUp != null)
        {
            onTouchUp(_touchInfo);
        }
    }

    public override void OnTouchCancelled(DeviceInput _touchInfo)
    {
        base.OnTouchCancelled(_touchInfo);

        if (onTouchUp != null)
        {
            onTouchUp(_touchInfo);
        }
    }

}
