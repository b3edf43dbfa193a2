/*
 * Fades a full-screen background in on scene entry and out on exit. It reports completion to the
 * SceneTransition base through OnEnterFinished and OnExitFinished. Awake picks one of two
 * backgrounds depending on whether a MogaController instance exists, and both fades act on that
 * choice.
 */
using UnityEngine;

/// <summary>
/// Simple scene transition.
/// You can extend the transition as you wil
/// </summary>
public class SimpleSceneTransition : SceneTransition
{
	public exSpriteFont loadingText;
	public GameObject 	normalBackground;
	public GameObject 	controllerBackground;
	
	private GameObject 	activeBackground;
	
	protected override void OnEnter()
	{
		fitButtonsToScreen();

		// The controller background is forced fully transparent, so its 0.8 s fade always starts
		// from alpha 0.
		if( activeBackground == controllerBackground )
			activeBackground.GetComponent<Renderer>().material.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );

		
		
		// iTween calls OnEnterCallback by name on this object when the fade ends. Renaming that
		// method stops OnEnterFinished from being called.
		iTween.FadeTo(activeBackground, iTween.Hash("alpha", 1.0f, "delay", .01f, "time", 0.8f, "easetype", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "OnEnterCallback"));								
	}
	
	private void OnEnterCallback()
	{
		OnEnterFinished();
	}
	
	public override void Exit()
	{
		iTween.FadeTo(activeBackground, iTween.Hash("alpha", 0.0f, "time", 0.2f, "delay", .01f, "easetype", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "OnExitCallback"));
	}
	
	private void OnExitCallback()
	{
		OnExitFinished();
	}
	
	void Awake()
	{
		if( MogaController.Instance != null )
		{
			normalBackground.SetActiveRecursively( false );
			controllerBackground.SetActiveRecursively( true );
			activeBackground = controllerBackground;
		}
		else
		{
			normalBackground.SetActiveRecursively( true );
			controllerBackground.SetActiveRecursively( false );
			activeBackground = normalBackground;
		}
	}
	
	public void fitButtonsToScreen()
	{
		float menuItempBaseX		= 0.0f;
		float menuItempBaseY		= 0.0f;
		
		float menuItempDestinationX	= 0.0f;
		float menuItempDestinationY	= 0.0f;
		
		float aspectRatio = (float)Screen.width/Screen.height;
		// For example, 768x1024 gives 0.75 and takes the first branch, and 640x960 takes the
		// second.
		if(aspectRatio == 3.0f/4.0f)
		{
			//fits perfect normal ipad
			menuItempDestinationX		= 1.0f;
			menuItempDestinationY		= 0.0f;
		}
		else if(Mathf.Approximately(aspectRatio, 2.0f/3.0f))
		{
			//ipad retina ok
			menuItempDestinationX		= 0.0f;
			menuItempDestinationY		= 0.0f;
		}
		else
		{
			menuItempDestinationX		= 1.0f;
			menuItempDestinationY		= 0.0f;
		}
		float menuDifferenceX	= menuItempBaseX + menuItempDestinationX;
		float menuDifferenceY	= menuItempBaseY + menuItempDestinationY;
	}
}
