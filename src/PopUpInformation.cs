/*
 * Shows a one-button information message and can block another camera's input while it is up.
 * Activate sets the texts, remembers whether it was opened from the revive flow, and flags the
 * message mesh for a rebuild. The continue tap calls Deactivate, which hides the panel, releases
 * the blocked input and raises onExit. It then reopens the revive menu or re-activates an open
 * credits store.
 */
using UnityEngine;
using System;

public class PopUpInformation : MonoBehaviour 
{
	public SpriteButton continueButton;

	public BravoTextEx2D title;
	public BravoTextEx2D message;
	
	public InputManager generalUICameraInput;
	bool isFromRevive;
    /// <summary>
    /// Set by Activate and cleared in the next Update, which rebuilds the message mesh once after
    /// the text key changes.
    /// </summary>
    bool updateMesh;

    public event Action onExit;

    // Use this for initialization
    void Start () 
	{
		transform.localScale = Vector3.one;
	}

	void OnEnable()
	{
		if(continueButton != null)
			continueButton.onTouch += ContinueOnTouch;
	}

	void OnDisable()
	{
		if(continueButton != null)
			continueButton.onTouch -= ContinueOnTouch;
	}

    void Update()
    {
        if (updateMesh)
        {
            updateMesh = false;
            message.UpdateMesh();
        }
    }

    void ContinueOnTouch( DeviceInput _touchInfo, GameObject _sender ) 
	{
		iTween.ShakeScale(_sender,
						  iTween.Hash("x", 0.2f,
						              "y", 0.2f,
						              "time", 0.5f,
						              "ignoretimescale", true));
		Deactivate();
		if(continueButton != null)
			continueButton.Enable = false;
	}

	public void Activate(string _title, string _message, bool _isFromRevive, InputManager _modalCameraInput = null)
	{
		title.SetKey(_title);
		message.SetKey(_message);
        updateMesh = true;

        isFromRevive = _isFromRevive;

        if (continueButton != null)
            continueButton.Enable = true;
		
		// The passed input manager replaces the field even when it is null; a call without one
		// blocks no input, and Deactivate then releases nothing.
		generalUICameraInput = _modalCameraInput;
		if(generalUICameraInput != null)
		{
			generalUICameraInput.ignoreInput = true;
		}
		
		gameObject.SetActiveRecursively(true);
		transform.localScale = Vector3.one; 
	}

	public void Deactivate()
	{
		gameObject.SetActiveRecursively(false);
		transform.localScale = Vector3.one;
		
		if(generalUICameraInput != null)
		{
			generalUICameraInput.ignoreInput = false;
		}

        if(onExit != null)
        {
            onExit();
        }

		// From revive, the Hud revive menu is reopened; otherwise, an active credits store inside
		// an active shop is re-activated.
		if(isFromRevive)
		{
		    Hud hud = FindObjectOfType(typeof(Hud)) as Hud;
		    if(hud != null)
		    {
			    hud.ShowReviveMenu();
		    }
		}
		else
		{
			ShopMenu shopMenu = FindObjectOfType(typeof(ShopMenu)) as ShopMenu;
			if (shopMenu != null)
			{
                Debug.Log("isActive? shop " + shopMenu.isActiveAndEnabled);
                if (shopMenu != null && shopMenu.isActiveAndEnabled && shopMenu.creditsStorePopup != null && shopMenu.creditsStorePopup.isActiveAndEnabled)
					shopMenu.creditsStorePopup.Activate();
		    }
		}
	}
}
