/*
 * A mesh button with a BoxCollider that plays an optional click sound through SoundManager and
 * raises onTouchDown on press or onTouch on release. Both happen only while _controlEnable is set.
 */
using UnityEngine;

[AddComponentMenu("Bravo/GUI/MeshButton")]
[RequireComponent(typeof(BoxCollider))]
public class MeshButton : UIControl {
    public AudioClip buttonClickSound;

    #region DELEGATES
    public delegate void TouchDownHandler(DeviceInput _touchInfo, GameObject button);
    public delegate void TouchHandler(DeviceInput _touchInfo, GameObject button);
    /// <summary>
    /// ButtonState is not used by this class.
    /// </summary>
    public enum ButtonState { normal, hover, click }
    public event TouchHandler onTouch;
    public event TouchDownHandler onTouchDown;
    #endregion

    /// <summary>
    /// The click sound also plays in OnTouchDown, so one full press plays it twice.
    /// </summary>
    public override void OnTouchUp(DeviceInput touchInfo, GameObject _sender) {
        if (_controlEnable) {
            if (buttonClickSound != null) {
                SoundManager.Instance.Play2DSound(buttonClickSound);
            }
            if (onTouch != null) {
                // Listeners receive this button's own GameObject, not _sender.
                onTouch(touchInfo, gameObject);
            }
        }
    }

    public override void OnTouchDown(DeviceInput _touchInfo, GameObject _sender) {
        if (_controlEnable) {
            if (buttonClickSound != null) {
                SoundManager.Instance.Play2DSound(buttonClickSound);
            }
            if (onTouchDown != null) {
                onTouchDown(_touchInfo, gameObject);
            }
        }
    }
}
