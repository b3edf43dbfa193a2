/*
 * Shows a modal upgrade confirmation that offers payment in credits or in coins, plus a cancel
 * button, and reports the choice through events. Activate writes both prices from a level cost,
 * enables each buy button only when its currency is sufficient, and grows the panel from zero
 * scale. Every button handler raises its event first, then disables all three buttons and shrinks
 * the panel. When the tween completes, iTween calls Deactivate by name, which hides the panel and
 * puts its scale back to one. Touch subscriptions are added on enable and removed on disable.
 */
using UnityEngine;
using System;

public class PopUpConfirmationUpgrade : MonoBehaviour {

    public SpriteButton buyWithCreditsButton;
    public SpriteButton buyWithCoinsButton;
    public SpriteButton cancelButton;

    public BravoTextEx2D title;
    public BravoTextEx2D message;
    public exSpriteFont creditsCostLabel;
    public exSpriteFont coinsCostLabel;

    /// <summary>
    /// The flag tells listeners which currency was chosen: true for the credits button, false for
    /// the coins button.
    /// </summary>
    public event Action<bool> onContinue;
    public event Action onCancel;

    void OnEnable()
    {
        buyWithCreditsButton.onTouch += BuyWithCreditsOnTouch;
        buyWithCoinsButton.onTouch += BuyWithCoinsOnTouch;
        cancelButton.onTouch += CancelOnTouch;

		LocalizationManager.getInstance().forcedLoadLanguageEvent();
	}

	void OnDisable()
	{
		buyWithCreditsButton.onTouch -= BuyWithCreditsOnTouch;
        buyWithCoinsButton.onTouch -= BuyWithCoinsOnTouch;
        cancelButton.onTouch -= CancelOnTouch;
	}

	void Update () 
	{
	}

	void CancelOnTouch( DeviceInput _touchInfo, GameObject _sender ) 
	{
		iTween.ShakeScale(_sender, new Vector3(0.2f, 0.2f, 0.2f), 0.50f);
		if(onCancel != null)
		{
			onCancel();
		}
		
		// The shrink waits 0.2 s and lasts 0.3 s, and iTween calls Deactivate by name when it
		// ends; renaming that method would leave the hidden panel active at zero scale.
		iTween.ScaleTo(gameObject,
                       iTween.Hash("x", 0,
                                   "y", 0,
                                   "time", 0.3f,
                                   "delay", 0.2f,
                                   "oncomplete", "Deactivate") );
        buyWithCreditsButton.Enable = false;
        buyWithCoinsButton.Enable = false;
        cancelButton.Enable = false;
	}

	void BuyWithCreditsOnTouch( DeviceInput _touchInfo, GameObject _sender ) 
	{
		iTween.ShakeScale(_sender, new Vector3(0.2f, 0.2f, 0.2f), 0.50f);
		if(onContinue != null)
		{
            onContinue(true);
        }
		
		iTween.ScaleTo(gameObject,
                       iTween.Hash("x", 0,
                                   "y", 0,
                                   "time", 0.3f,
                                   "delay", 0.2f,
                                   "oncomplete", "Deactivate") );
        // All three buttons are disabled together, so no other choice can be taken while the panel
        // shrinks; Activate turns them back on for the next use.
        buyWithCreditsButton.Enable = false;
        buyWithCoinsButton.Enable = false;
        cancelButton.Enable = false;
    }

    void BuyWithCoinsOnTouch(DeviceInput _touchInfo, GameObject _sender) 
	{
		iTween.ShakeScale(_sender, new Vector3(0.2f, 0.2f, 0.2f), 0.50f);
		if(onContinue != null)
		{
			onContinue(false);
		}
		
		iTween.ScaleTo(gameObject,
                       iTween.Hash("x", 0,
                                   "y", 0,
                                   "time", 0.3f,
                                   "delay", 0.2f,
                                   "oncomplete", "Deactivate") );
        buyWithCreditsButton.Enable = false;
        buyWithCoinsButton.Enable = false;
        cancelButton.Enable = false;
	}

	public void Activate(string _title, string _message, CostManager.LevelCost _upgradeCost, bool enoughCredits, bool enoughCoins)
	{
		title.SetKey(_title);
		message.SetKey(_message);
		creditsCostLabel.text = _upgradeCost.creditsCost.ToString();
		coinsCostLabel.text = _upgradeCost.coinsCost.ToString();

		// Each currency is checked on its own. With enough credits but too few coins, only the
		// credits button is usable and the coins price shows red.
		if(enoughCredits)
		{
			buyWithCreditsButton.Enable = true;
			creditsCostLabel.topColor = Color.yellow;
			creditsCostLabel.botColor = Color.yellow;
		}
		else
		{
			buyWithCreditsButton.Enable = false;
			creditsCostLabel.topColor = Color.red;
			creditsCostLabel.botColor = Color.red;
		}

		if(enoughCoins)
		{
			buyWithCoinsButton.Enable = true;
			coinsCostLabel.topColor = Color.yellow;
			coinsCostLabel.botColor = Color.yellow;
		}
		else
		{
			buyWithCoinsButton.Enable = false;
			coinsCostLabel.topColor = Color.red;
			coinsCostLabel.botColor = Color.red;
		}

		// The panel is activated and Cancel is re-enabled before the scale is zeroed, so the 0.3 s
		// grow starts from zero on a visible panel.
		gameObject.SetActiveRecursively(true);
		cancelButton.Enable = true;
		transform.localScale = Vector3.zero; 
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.3f) );
	}

	public void Deactivate()
	{
		gameObject.SetActiveRecursively(false);
		transform.localScale = Vector3.one; 
	}
}
