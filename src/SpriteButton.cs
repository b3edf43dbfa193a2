/*
 * Swaps the look of an exSprite as a button is pressed, released, cancelled or disabled, and
 * reports a release through onTouch. Awake records the sprite's current atlas element or texture
 * as the normal look, setState picks the SpriteInfo for a state, and setSpriteInfo applies it
 * either from an atlas by element name or as a single texture. Touch handlers act only while
 * _controlEnable is set, and currentState changes only when a look was actually applied.
 */
using UnityEngine;

/// <summary>
/// Component which permits to change between SpriteButton's states (normal, hover, click, disable)
/// You can assign diferent textures or spritesheet elements for every state
/// </summary>
[RequireComponent(typeof(exSprite))]
[AddComponentMenu("Bravo/GUI/SpriteButton")]
public class SpriteButton : UIControl
{
    public enum ButtonState
    {
        Normal, Hover, Click, Selected
    }

    public SpriteInfo buttonNormal;
    public SpriteInfo buttonHover;
    public SpriteInfo buttonClick;
    public SpriteInfo buttonDisable;

    public AudioClip buttonClickSound;

    #region private fields
    private ButtonState currentState;
    private exSprite cachedSprite;
    #endregion

    #region public methods and properties

    public delegate void TouchHandler(DeviceInput _touchInfo, GameObject _sender);
    public event TouchHandler onTouch;

    public override bool Enable
    {
        // The value always reaches the base, but the look changes only when buttonDisable has a
        // non-empty name: enabling restores the normal look, disabling shows buttonDisable.
        set { base.Enable = value; 
              if ((buttonDisable != null) && (buttonDisable.name != string.Empty))
              {
                 if (base.Enable)
                 {
                    setState(ButtonState.Normal);
                 }
                 else
                 {
                    // The disabled look, from an atlas or a single texture, is set straight on the
                    // sprite without changing currentState.
                    if (cachedSprite != null)
                    {
                      setSpriteInfo(buttonDisable);
                    }
                 }
              }
            }
    }

    public override void OnTouchDown(DeviceInput _touchInfo, GameObject _sender)
    {
        if(_controlEnable)
        { 
            setState(ButtonState.Click);
        }
    }

    /// <summary>
    /// A press ends here: the normal look returns, the click sound plays, then onTouch fires, so
    /// listeners see the button already released.
    /// </summary>
    public override void OnTouchUp(DeviceInput _touchInfo, GameObject _sender)
    {
        if(_controlEnable)
        { 
            setState(ButtonState.Normal);

            if(buttonClickSound != null)
            {
                SoundManager.Instance.Play2DSound(buttonClickSound);
            }
        
            if (onTouch != null)
            {
                onTouch(_touchInfo, _sender);
            }
        }
    }

    /// <summary>
    /// A cancelled touch restores the normal look without sound or onTouch.
    /// </summary>
    public override void OnTouchCancelled(DeviceInput _touchInfo)
    {
        if(_controlEnable)
        { 
            setState(ButtonState.Normal);
        }
    }

    /// <summary>
    /// Whatever the inspector set on buttonNormal is replaced by the sprite's current look, so the
    /// normal state matches the sprite as placed.
    /// </summary>
    protected virtual void Awake()
    {
        currentState = ButtonState.Normal;
        cachedSprite = gameObject.GetComponent<exSprite>();
        buttonNormal = new SpriteInfo();
        if (cachedSprite.useAtlas)
        {
            buttonNormal.name = cachedSprite.atlas.elements[cachedSprite.index].name;
            buttonNormal.textureGUID = cachedSprite.textureGUID;
            buttonNormal.atlas = cachedSprite.atlas;
            buttonNormal.singleTexture = null;
        }
        else
        {
            buttonNormal.singleTexture = cachedSprite.GetComponent<Renderer>().material.mainTexture;
            if (buttonNormal.singleTexture != null)
            {
                buttonNormal.name = buttonNormal.singleTexture.name;
                buttonNormal.textureGUID = cachedSprite.textureGUID;
                buttonNormal.atlas = null;
            }
            else
            {
                // With neither an atlas nor a texture there is no normal look, and later
                // setState(Normal) calls only log a warning.
                buttonNormal = null;
            }
        }
    }

    /// <summary>
    /// Change the status of SpriteButton (Normal, Hover or Click)
    /// </summary>
    /// <param name="_state">desired state of SpriteButton</param>
    public void setState(ButtonState _state)
    {
        // Fetched here as well so setState works if called before Awake.
        if (cachedSprite == null)
        {
            cachedSprite = gameObject.GetComponent<exSprite>();
        }
        bool isStateSetted = false;

        switch (_state)
        {
            case ButtonState.Hover:
                isStateSetted = setSpriteInfo(buttonHover);
                break;
            case ButtonState.Click:
            // Selected reuses the click look.
            case ButtonState.Selected:
                isStateSetted = setSpriteInfo(buttonClick);
                break;
            case ButtonState.Normal:
            default:
                isStateSetted = setSpriteInfo(buttonNormal);
                break;
        }

        // On failure the sprite and currentState stay as they were.
        if (isStateSetted)
        {
            currentState = _state;
        }
        else
        {
            Debug.LogWarning("Not defined index for state: " + _state);
        }
    }


    private bool setSpriteInfo(SpriteInfo _sprite)
    {
        if (_sprite != null)
        {
            // An atlas takes precedence over singleTexture; a name missing from the atlas,
            // reported as -1, makes the call fail.
            if (_sprite.atlas != null)
            {
                int index = _sprite.atlas.GetIndexByName(_sprite.name);
                if (index != -1)
                {
                    cachedSprite.SetSprite(_sprite.atlas, index, false);
                    return true;
                }
            }
            else if (_sprite.singleTexture != null)
            {
                cachedSprite.GetComponent<Renderer>().material.mainTexture = _sprite.singleTexture;
                // The sprite takes the texture's pixel size, so state textures of different sizes
                // change the button's size.
                cachedSprite.width = _sprite.singleTexture.width;
                cachedSprite.height = _sprite.singleTexture.height;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the current state of SpriteButton
    /// </summary>
    /// <returns>The current state of SpriteButton (Normal, Hover or Click)</returns>
    public ButtonState getState()
    {
        return currentState;
    }
    #endregion

}
/// <summary>
/// Describes one look, either an atlas with an element name or a single texture; textureGUID is
/// copied in Awake but not read by setSpriteInfo.
/// </summary>
[System.Serializable]
public class SpriteInfo
{
    public string name;
    public string textureGUID;
    public exAtlas atlas;
    public Texture singleTexture;
}
