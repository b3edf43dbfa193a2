/*
 * Shows an error pop-up with retry and cancel buttons and raises onRetryPurchase or
 * onCancelPurchase when one is tapped. Awake finds both buttons by child name, and OnEnable needs
 * them. Each enable subscribes to the buttons, enables them and replays a delayed grow-in. Each
 * tap disables both buttons. If time is stopped the panel hides at once; otherwise it shrinks
 * first and hides when the tween completes.
 */
using UnityEngine;

public class PopUpError : MonoBehaviour 
{
    public delegate void PopUpErrorHandler();
    SpriteButton retryButton; 
    SpriteButton cancelButton;

    public event PopUpErrorHandler onRetryPurchase;
    public event PopUpErrorHandler onCancelPurchase;

    void Awake()
    {
        // Both children are found by exact name; Awake runs before the first OnEnable, which uses
        // these references.
        retryButton = gameObject.transform.Find("Retry Button").GetComponent<SpriteButton>();
        if(retryButton == null) Debug.LogError("Retry Button reference not finded");

        cancelButton = gameObject.transform.Find("Cancel Button").GetComponent<SpriteButton>();
        if (cancelButton == null) Debug.LogError("Cancel Button reference not finded");
    }

    //Cuando se activa el menu
    void OnEnable() 
	{
		retryButton.onTouch += AcceptOnTouch;
		cancelButton.onTouch += CancelOnTouch;
		
		// Every enable resets scale to zero and grows it over 0.3 s after a 0.5 s delay, in real
		// time so that it also grows while the game is paused.
		transform.localScale = Vector3.zero;
		
		iTween.ScaleTo(gameObject,
                       iTween.Hash("x", 1,
                                   "y", 1,
                                   "z", 1,
                                   "time", 0.3f,
                                   "delay", 0.5f,
                                   "ignoretimescale", true));

		retryButton.Enable = true;
		cancelButton.Enable = true;

		LocalizationManager.getInstance().forcedLoadLanguageEvent();
	}

	void OnDisable()
	{
		retryButton.onTouch -= AcceptOnTouch;
		cancelButton.onTouch -= CancelOnTouch;
	}
	
	void CancelOnTouch( DeviceInput _touchInfo, GameObject _sender ) 
	{
		iTween.ShakeScale( cancelButton.gameObject, new Vector3(0.2f,0.2f,0.2f), 0.5f );
		if(onCancelPurchase != null)
		{
            onCancelPurchase();
        }

		// A zero time scale means the shrink tween, which runs on game time, would not advance, so
		// the panel is hidden directly instead.
		if(Time.timeScale <= 0.0f)
		{
			Deactivate();
		}
		else
		{
			iTween.ScaleTo(gameObject,
						   iTween.Hash("x", 0,
						               "y", 0,
						               "time", 0.3f,
						               "delay", 0.2f,
						               "oncomplete", "Deactivate") );
		}
		
		retryButton.Enable = false;
		cancelButton.Enable = false;
	}
	
	void AcceptOnTouch( DeviceInput _touchInfo, GameObject _sender ) 
	{
		iTween.ShakeScale(retryButton.gameObject, new Vector3(0.2f,0.2f,0.2f), 0.5f);
		if(onRetryPurchase != null)
		{
            onRetryPurchase();
		}
        
		
		if(Time.timeScale <= 0.0f)
		{
			Deactivate();
		}
		else
		{
			// When the tween completes, iTween calls Deactivate by its method name after the 0.2 s
			// delay and 0.3 s shrink.
			iTween.ScaleTo(gameObject,
						   iTween.Hash("x", 0,
						               "y", 0,
						               "time", 0.3f,
						               "delay", 0.2f,
						               "oncomplete", "Deactivate") );
		}
		
		retryButton.Enable = false;
		cancelButton.Enable = false;
	}
	
	public void Deactivate()
	{
		gameObject.SetActiveRecursively(false);
	}
}
