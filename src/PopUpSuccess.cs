/*
 * Shows a success popup whose accept button raises onCompletedPurchase and then closes it,
 * animating in and out with iTween unless time is stopped.
 */
using UnityEngine;

public class PopUpSuccess : MonoBehaviour
{
	private SpriteButton continueButton;
	public delegate void PopUpSuccessHandler();
	public event PopUpSuccessHandler onCompletedPurchase;

	void Awake()
	{
		continueButton = gameObject.transform.Find("Accept Button").GetComponent<SpriteButton>();
		if (continueButton == null)
		{
			Debug.LogError("Accept Button reference not finded");
		}
	}
	
	void OnEnable()
	{
		continueButton.onTouch += AcceptOnTouch;	
		
		// Scale tweens don't advance at a time scale of zero, so a paused game shows the popup at
		// full size at once.
		if (Time.timeScale <= 0){
			transform.localScale = Vector3.one;
		}
		else{
			transform.localScale = Vector3.zero;
			iTween.ScaleTo(gameObject,iTween.Hash("x",1,"y",1,"z",1,"time",0.3f, "delay",0.5f));
		}
		
		continueButton.Enable = true;
		LocalizationManager.getInstance().forcedLoadLanguageEvent();
	}
	
	void OnDisable()
	{
		continueButton.onTouch -= AcceptOnTouch;
	}

	void AcceptOnTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		iTween.ShakeScale(continueButton.gameObject,new Vector3(0.2f,0.2f,0.2f),0.5f);
		
		if (onCompletedPurchase != null)
		{
			onCompletedPurchase();
		}
		
		if (Time.timeScale <= 0){
			Deactivate();
		}
		else{
			// iTween calls Deactivate by name when the shrink ends, so that method's name must
			// stay.
			iTween.ScaleTo(gameObject,iTween.Hash("x",0,"y",0,"time",0.3f, "delay",0.2f,"oncomplete","Deactivate"));
		}
		// Stays disabled until the next OnEnable, so repeat taps during the closing tween don't
		// raise the event again.
		continueButton.Enable = false;
	}

	
	public void Deactivate()
	{
		gameObject.SetActiveRecursively(false);
	}
}
