using UnityEngine;

/// <summary>
/// Edits the text of a FixedSpriteFont. Mobile uses the touch keyboard; other platforms read
/// Input.inputString. currentText holds the real text, while the display may be masked.
/// </summary>
[RequireComponent(typeof(exSpriteFont))]
[RequireComponent(typeof(FixedSpriteFont))]
[AddComponentMenu("Bravo/Text/InputField")]
public class InputField : UIControl {
    
    private FixedSpriteFont textComponent;

    /// <summary>
    /// If allow Empty Strings the InputField wont restore the alst valid string.
    /// </summary>
    public bool allowEmptyStrings = false;
    /// <summary>
    /// Password format.
    /// </summary>
    public bool isPassword = false;
    /// <summary>
    /// Keyboard Type on Mobiles.
    /// </summary>
    public TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default;
    /// <summary>
    /// A button to touch to start writting on Pc.
    /// </summary>
    public SpriteButton OptionalEditButton;

    private TouchScreenKeyboard openedKeyboard;
    private string originalText = string.Empty;
    private string currentText = string.Empty;
    private bool opened = false;

    #region EVENTS

    //Event to listen to when the input field is closed, hidding the keyboard
    public event OnInputFieldHandler OnInputFieldEvent;
    public delegate void OnInputFieldHandler(string _inputFieldText);
    
    #endregion

    public void Awake() {
        textComponent = GetComponent<FixedSpriteFont>();
    }

    void OnEnable() {
        if (OptionalEditButton != null) {
            // This subscription is paired with the one removed in OnDisable, so the handler is
            // never added twice.
            OptionalEditButton.onTouch += HandleOptionalEditButtononTouch;
        }

        if (textComponent == null) {
            textComponent = GetComponent<FixedSpriteFont>();
        }

        // currentText is reloaded from the displayed text every time the field is enabled; a
        // password field shows only the mask, so it keeps its real text.
        if (!isPassword) {
            currentText = textComponent.text;
        }
    }

    void OnDisable() {
        // An edit still open is cancelled.
        if (opened) {
            StopWritting(true);
        }
        if (openedKeyboard != null) {
            // Closes the keyboard so it doesn't stay open after the field is disabled.
            openedKeyboard.active = false;
            openedKeyboard = null;
        }
        if (OptionalEditButton != null) {
            OptionalEditButton.onTouch -= HandleOptionalEditButtononTouch;
        }
    }

    /// <summary>
    /// When an edit button is set, taps on the field itself are ignored. A tap while the field is
    /// open cancels the edit.
    /// </summary>
    public override void OnTouchUp(DeviceInput _touchInfo, GameObject _sender) {
        if (OptionalEditButton == null) {
            base.OnTouchUp(_touchInfo, _sender);
            if (opened) {
                StopWritting(true);
            }
            else {
                StartWritting();
            }
        }               
    }

    private void HandleOptionalEditButtononTouch(DeviceInput _input, GameObject _sender) {
        if (opened) {
            StopWritting(true);
        }
        else {
            StartWritting();
        }
    }

    /// <summary>
    /// On mobile, a finished keyboard commits the text; until then its text is copied in every
    /// frame. Elsewhere, backspace deletes the last character, Enter or Return commits, and any
    /// other character is appended.
    /// </summary>
    void Update() {
        if ((openedKeyboard != null) && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) {
            if (opened && openedKeyboard.done) {
                Write(openedKeyboard.text);
                StopWritting(openedKeyboard.wasCanceled);
            }
            // After a commit, opened is false, so this is skipped in the same frame.
            if (opened && !openedKeyboard.done) {
                Write(openedKeyboard.text);
            }
        }
        else {                   
            if (opened && (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)) {
                foreach (char letter in Input.inputString) {
                    if (letter == "\b"[0]) {
                        if (GetCurrentText().Length > 0) {
                            Write(GetCurrentText().Substring(0, GetCurrentText().Length - 1));
                        }
                    }
                    else if (letter == "\n"[0] || letter == "\r"[0]) {
                        StopWritting(false);
                    }
                    else {
                        Append(letter + string.Empty);
                    }            
                }
            }
        }
    }

    public void StartWritting() {
        Debug.Log("STARTT");
        openedKeyboard = TouchScreenKeyboard.Open(GetCurrentText(), keyboardType);
        // originalText is kept for cancelling and for restoring an empty result.
        originalText = GetCurrentText();
        opened = true;
    }

    /// <summary>
    /// Cancel writes originalText back and raises no event. A commit restores originalText if the
    /// result is empty and empty strings are not allowed. It then raises OnInputFieldEvent with the
    /// real text, not the mask.
    /// </summary>
    private void StopWritting(bool cancel) {
        opened = false;
        Debug.Log("STOP");
        if (cancel) {
            Write(originalText);
        }
        else {
            if (string.IsNullOrEmpty(GetCurrentText()) && !allowEmptyStrings) {
                Write(originalText);
            }

            if (OnInputFieldEvent != null) {
                OnInputFieldEvent(GetCurrentText());
            }           
        }

        if (GetComponent<Collider>() != null) {
            GetComponent<Collider>().bounds.Encapsulate(textComponent.GetComponent<Renderer>().bounds);            
        }
    }

    public string GetCurrentText() {
        return currentText;
    }

    /// <summary>
    /// The real text goes into currentText, and the display gets one asterisk per character, so
    /// "abc" shows as "***".
    /// </summary>
    public void Write(string _text) {
        currentText = _text;
        if (isPassword) {
            string passwordMask = string.Empty;
            for (int i = 0; i < _text.Length; i++) {
                passwordMask += "*";
            }            
            textComponent.setText(passwordMask);
        }
        else {
            textComponent.setText(_text);
        }        
    }

    private void Append(string _textToAdd) {
        Write(GetCurrentText() + _textToAdd);
    }
}
