/*
 * Shows a modal unlock confirmation that scales in from zero, with a credits price and a parts
 * count, and reports the player's choice through onContinue or onCancel. Activate fills the texts,
 * enables Continue only when enoughCredits is true, and starts the grow tween. Either button
 * handler raises its event, disables both buttons and shrinks the panel; the tween then calls
 * Deactivate, which hides the panel and restores unit scale. Button subscriptions exist only while
 * the object is enabled.
 */
using UnityEngine;
using System;

public class PopUpConfirmationUnlock : MonoBehaviour {

	public SpriteButton continueButton;
	public SpriteButton cancelButton;
	
	public BravoTextEx2D title;
	public BravoTextEx2D message;
	public exSpriteFont creditsCostLabel;	
	public exSpriteFont partsCostLabel;	

    /// <summary>
    /// Raised from the button handlers before the shrink tween starts, so listeners run while the
    /// panel is still visible.
    /// </summary>
    public event Action onContinue;
    public event Action onCancel;

    void OnEnable()
	{
		continueButton.onTouch += ContinueOnTouch;
		cancelButton.onTouch += CancelOnTouch;

		LocalizationManager.getInstance().forcedLoadLanguageEvent();
	}

	void OnDisable()
	{
		continueButton.onTouch -= ContinueOnTouch;
		cancelButton.onTouch -= CancelOnTouch;
	}

	void CancelOnTouch( DeviceInput _touchInfo, GameObject _sender ) 
	{
		iTween.ShakeScale(_sender, new Vector3(0.2f, 0.2f, 0.2f), 0.50f);
		if(onCancel != null)
		{
			onCancel();
		}
        // iTween calls Deactivate by method name when the 0.2 s delay and 0.3 s shrink finish, so
        // renaming that method leaves the panel active at zero scale.
        iTween.ScaleTo(gameObject,
                       iTween.Hash("x", 0,
                                   "y", 0,
                                   "time", 0.3f,
                                   "delay", 0.2f,
                                   "oncomplete", "Deactivate"));
        continueButton.Enable = false;
		cancelButton.Enable = false;
	}

	void ContinueOnTouch( DeviceInput _touchInfo, GameObject _sender ) 
	{
		iTween.ShakeScale(_sender, new Vector3(0.2f, 0.2f, 0.2f), 0.50f);
		if(onContinue != null)
		{
			onContinue();
		}
		
		iTween.ScaleTo(gameObject,
                       iTween.Hash("x", 0,
                                   "y", 0,
                                   "time", 0.3f,
                                   "delay", 0.2f,
                                   "oncomplete", "Deactivate") );
        continueButton.Enable = false;
        cancelButton.Enable = false;
    }

	public void Activate(string _title, string _message, int _numberOfParts, int _unlockPartCost, int _unlockCreditsCost, bool enoughCredits)
	{
		title.SetKey(_title);
		message.SetKey(_message);
		creditsCostLabel.text = _unlockCreditsCost.ToString();
		// Shows owned over required; for example, 3 parts held with a cost of 5 gives "3/5".
		partsCostLabel.text = _numberOfParts + "/" + _unlockPartCost.ToString();

		// Without enough credits, Continue stays disabled and the credits price turns red; Cancel
		// is re-enabled below because both handlers leave it disabled.
		if(enoughCredits)
		{
			continueButton.Enable = true;
			creditsCostLabel.topColor = Color.yellow;
			creditsCostLabel.botColor = Color.yellow;
		}
		else
		{
			continueButton.Enable = false;
			creditsCostLabel.topColor = Color.red;
			creditsCostLabel.botColor = Color.red;
		}
			
		cancelButton.Enable = true;
		gameObject.SetActiveRecursively(true);
		// Scale is zeroed after activation so the 0.3 s tween grows the panel from nothing to full
		// size.
		transform.localScale = Vector3.zero; 
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.3f) );
	}

	public void Deactivate()
	{
		gameObject.SetActiveRecursively(false);
		transform.localScale = Vector3.one; 
	}
}
