using UnityEngine;

/// <summary>
/// A button with a list of sprite states. Each tap moves to the next state, wrapping at the end,
/// before onTouch is raised, so handlers read the new state. Normal shows state 0, Enabled state
/// 1, and Disabled shows the disabled sprite and ignores touches.
/// </summary>
[RequireComponent(typeof(exSprite))]
public class ToggleSpriteButton : UIControl
{
	public enum ButtonState
	{
		Normal, Enabled, Disabled
	}

	public SpriteInfo[] states;
	public SpriteInfo buttonDisable;
	public AudioClip buttonClickSound;
	public int currentStateIndex;

	private exSprite cachedSprite;

	public delegate void TouchHandler(DeviceInput _touchInfo, GameObject _sender);
	public event TouchHandler onTouch;

	public int getCurrentStateIndex()
	{
		return currentStateIndex;
	}

	public void setState(int _index)
	{
		currentStateIndex = _index;
		if (states != null && _index >= 0 && _index < states.Length)
		{
			SetSprite(states[_index]);
		}
	}

	public void setState(ButtonState _state)
	{
		switch (_state)
		{
			case ButtonState.Normal:
				_controlEnable = true;
				setState(0);
				break;
			case ButtonState.Enabled:
				_controlEnable = true;
				setState(1);
				break;
			case ButtonState.Disabled:
				_controlEnable = false;
				SetSprite(buttonDisable);
				break;
		}
	}

	public override void OnTouchUp(DeviceInput _touchInfo, GameObject _sender)
	{
		if (_controlEnable)
		{
			int count = states != null && states.Length > 0 ? states.Length : 2;
			setState((currentStateIndex + 1) % count);

			if (buttonClickSound != null)
			{
				SoundManager.Instance.Play2DSound(buttonClickSound);
			}

			if (onTouch != null)
			{
				onTouch(_touchInfo, _sender);
			}
		}
	}

	private void SetSprite(SpriteInfo _sprite)
	{
		if (cachedSprite == null)
		{
			cachedSprite = GetComponent<exSprite>();
		}
		if (_sprite != null && _sprite.atlas != null)
		{
			int index = _sprite.atlas.GetIndexByName(_sprite.name);
			if (index != -1)
			{
				cachedSprite.SetSprite(_sprite.atlas, index, false);
			}
		}
	}
}
