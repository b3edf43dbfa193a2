/*
 * Runs the in-game pause panel. Activate pops the panel open, re-enables the three action buttons
 * and syncs the music and sound toggles with Blackboard; Deactivate hides it. Continue and retry
 * disable the action buttons and raise onContinue or onRetry for listeners, while exit switches
 * panels on the ArenaMode found in Start. The audio toggles flip Blackboard's stored flags rather
 * than reading the button state.
 */
using System;
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
	public SpriteButton continueButton;
	public SpriteButton retryButton;
	public SpriteButton exitButton;
	public ToggleSpriteButton musicButton;
	public ToggleSpriteButton soundButton;
	public event System.Action onContinue;
	public event System.Action onExit;
	public event System.Action onRetry;
	/// <summary>
	/// Found by type in Start. The exit and music handlers dereference it, so an ArenaMode must
	/// exist in the scene.
	/// </summary>
	private ArenaMode arenaMode;
	
	public void Start()
	{
		arenaMode = FindObjectOfType(typeof(ArenaMode)) as ArenaMode;
	}	
	
	public void Activate()
	{	
		// Starting from zero scale lets the 0.3 s tween grow the panel to full size.
		// ignoretimescale keeps the tween running even when Time.timeScale is 0.
		this.transform.localScale = Vector3.zero;
		this.gameObject.SetActiveRecursively(true);	
		this.continueButton.Enable = true;
		this.exitButton.Enable = true;
		this.retryButton.Enable = true;
		

		iTween.ScaleTo(
			this.gameObject, 
			iTween.Hash(
				"x", 1,
				"y", 1,
				"z", 1,
				"time", 0.3f,
				"ignoretimescale", true));
		
		bool music = Blackboard.Instance.IsMusicOn();
		if( music )
		{
			musicButton.setState(1);
		}
		else
		{
			musicButton.setState(0);
		}
		
		bool sound = Blackboard.Instance.IsSoundOn();
		if( sound )
		{
			soundButton.setState(1);
		}
		else
		{
			soundButton.setState(0);
		}
		
		// The cursor is shown only when a MogaController exists, and Deactivate hides it under the
		// same check.
		if(MogaController.Instance != null)
		{			
			Cursor.Instance.Enable( true );
		}
	}
	
	public void Deactivate()
	{		
		if(MogaController.Instance != null)
		{
			Cursor.Instance.Enable( false );
		}
		
		this.gameObject.SetActiveRecursively(false);
	}

	void OnEnable()
	{
		if(continueButton != null)	
			continueButton.onTouch += new SpriteButton.TouchHandler( ContinueOnTouch );
		
		if(exitButton != null)
			exitButton.onTouch += new SpriteButton.TouchHandler( ExitOnTouch );
		
		if(retryButton != null)
			retryButton.onTouch += new SpriteButton.TouchHandler( RetryOnTouch );
		
		if(musicButton != null)
			musicButton.onTouch += new ToggleSpriteButton.TouchHandler( MusicOnTouch );
		
		if(soundButton != null)
			soundButton.onTouch += new ToggleSpriteButton.TouchHandler( SoundOnTouch );
		
		LocalizationManager.getInstance().forcedLoadLanguageEvent( );
	}
	
	void OnDisable()
	{
		// Each -= passes a new delegate, yet it still matches the one added in OnEnable because
		// delegates compare by target and method.
		if(continueButton != null)	
			continueButton.onTouch -= new SpriteButton.TouchHandler( ContinueOnTouch );
		
		if(exitButton != null)
			exitButton.onTouch -= new SpriteButton.TouchHandler( ExitOnTouch );
		
		if(retryButton != null)
			retryButton.onTouch -= new SpriteButton.TouchHandler( RetryOnTouch );
		
		if(musicButton != null)
			musicButton.onTouch -= new ToggleSpriteButton.TouchHandler( MusicOnTouch );
		
		if(soundButton != null)
			soundButton.onTouch -= new ToggleSpriteButton.TouchHandler( SoundOnTouch );
	}
	
	void RetryOnTouch(DeviceInput _touchInfo, GameObject button)
	{
		// The three action buttons stay disabled until the next Activate re-enables them.
		this.continueButton.Enable = false;
		this.exitButton.Enable = false;
		this.retryButton.Enable = false;
		
		if( onRetry != null )
		{
			onRetry();
		}
	}
	
	void ExitOnTouch(DeviceInput _touchInfo, GameObject button)
	{
		// Exit raises no event. It shows ArenaMode's garage pop-up and hides its mission progress
		// and pause objects.
		arenaMode.popUpGarage.SetActive(true);
		arenaMode.missionProgress.SetActive(false);
		arenaMode.pauseMenu.SetActive(false);
	}
	
	void ContinueOnTouch(DeviceInput _touchInfo, GameObject button)
	{
		this.continueButton.Enable = false;
		this.exitButton.Enable = false;
		this.retryButton.Enable = false;
		
		if( onContinue != null )
		{
			onContinue();
		}
	}
	
	void MusicOnTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		// The new value is the inverse of Blackboard's flag, not of the button state. The button
		// is then set to match, 1 for on and 0 for off, and game music restarts only when turning
		// on.
		bool musicOn = !Blackboard.Instance.IsMusicOn();
		Blackboard.Instance.EnableMusic(musicOn);
		
		if(musicOn == true)
		{
			arenaMode.PlayGameMusic();
		}
		if( musicOn )
		{
			musicButton.setState(1);
		}
		else
		{
			musicButton.setState(0);
		}
	}
	
	void SoundOnTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		bool soundOn = !Blackboard.Instance.IsSoundOn();
		Blackboard.Instance.EnableSound(soundOn);
		
		if( soundOn )
		{
			soundButton.setState(1);
		}
		else
		{
			soundButton.setState(0);
		}
	}

}
