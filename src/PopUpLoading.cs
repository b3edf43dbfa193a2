/*
 * Shows a loading pop-up with title and message keys and can block a given camera's input until
 * Deactivate lifts it. Awake looks up by child path any text reference not set in the inspector.
 */
using UnityEngine;

public class PopUpLoading : MonoBehaviour 
{
	InputManager generalUICameraInput;
    exSpriteAnimation loadingAnimation;

	public BravoTextEx2D title;
	public BravoTextEx2D message;

    void Awake()
    {
        if (title == null)
            title = gameObject.transform.FindChild("Texts/Title").GetComponent<BravoTextEx2D>();
        if (title == null)
            Debug.LogError("PopUpLoading Title reference not finded");

        if (message == null)
            message = gameObject.transform.FindChild("Texts/Message").GetComponent<BravoTextEx2D>();
        if (message == null)
            Debug.LogError("PopUpLoading Message reference not finded");
    }

    void OnEnable()
    {
        LocalizationManager.getInstance().forcedLoadLanguageEvent();
    }

	public void Activate(string _titleKey, string _messageKey, InputManager _modalCameraInput = null)
	{
		title.SetKey(_titleKey);
		message.SetKey(_messageKey);

		generalUICameraInput = _modalCameraInput;
		if(generalUICameraInput != null)
		{
			generalUICameraInput.ignoreInput = true;
		}

		gameObject.SetActiveRecursively(true);
		// While the game is paused, the scale is set to one directly because a tween on game time
		// would not advance; otherwise the panel grows from zero over 0.3 s.
		if(Time.timeScale <= 0)
		{
			transform.localScale = Vector3.one;
		}
		else
		{
			transform.localScale = Vector3.zero; 
			iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.3f) );
		}
	}

	public void Deactivate()
	{
		gameObject.SetActiveRecursively(false);
		transform.localScale = Vector3.one;
		
		if(generalUICameraInput != null)
		{
			generalUICameraInput.ignoreInput = false;
		}
	}
}
