/*
 * Binds an options screen's three toggle buttons to global settings. Start copies the music and
 * sound flags from Blackboard, and the MainMenu.lengua value, into the button states. OnEnable
 * attaches the touch handlers and OnDisable detaches them. Each handler writes its setting back,
 * and the language handler steps MainMenu.lengua and asks a MainMenu instance to apply it.
 */
using System;
using UnityEngine;

public class OptionsMenu : MonoBehaviour 
{
	public ToggleSpriteButton	soundButton;
	public ToggleSpriteButton	musicButton;
	public ToggleSpriteButton	languageButton;
	public GarageManager	garageManager;
	
	private MainMenu mainMenu2 = new MainMenu( );
	
	void Start()
	{		
		musicButton.setState( Convert.ToInt32(Blackboard.Instance.IsMusicOn()) );
		soundButton.setState( Convert.ToInt32(Blackboard.Instance.IsSoundOn()) );
		// OnLanguageButtonTouch keeps lengua between 1 and 5, so the button state runs from 0 to
		// 4.
		languageButton.setState( MainMenu.lengua - 1 );
	}
	
	void OnEnable()
	{		
		if(soundButton != null)
		{
			soundButton.onTouch += new ToggleSpriteButton.TouchHandler( OnSoundButtonTouch );
		}
		if(musicButton != null)
		{
			musicButton.onTouch += new ToggleSpriteButton.TouchHandler( OnMusicButtonTouch );
		}
		if(languageButton != null)
		{
			languageButton.onTouch += new ToggleSpriteButton.TouchHandler( OnLanguageButtonTouch );
		}
		
		LocalizationManager.getInstance( ).forcedLoadLanguageEvent( );
	}
	
	void OnDisable()
	{	
		if(soundButton != null)
		{
			// The -= passes a new delegate, yet it still removes the one added in OnEnable because
			// delegates compare by target and method.
			soundButton.onTouch -= new ToggleSpriteButton.TouchHandler( OnSoundButtonTouch );
		}
		if(musicButton != null)
		{
			musicButton.onTouch -= new ToggleSpriteButton.TouchHandler( OnMusicButtonTouch );
		}
		if(languageButton != null)
		{
			languageButton.onTouch -= new ToggleSpriteButton.TouchHandler( OnLanguageButtonTouch );
		}
	}
	
	public void OnLanguageButtonTouch(DeviceInput input, GameObject _sender)
	{
		// Example: lengua 5 becomes 6 and CambiaIdioma runs, then the check below resets it to 1
		// and CambiaIdioma runs a second time. Values 1 to 4 simply step up by one.
		if(MainMenu.lengua >= 0 && MainMenu.lengua < 6)
		{
			Debug.Log(MainMenu.lengua+"");
			MainMenu.lengua = MainMenu.lengua + 1;
			mainMenu2.CambiaIdioma( );
		}
		
		if(MainMenu.lengua == 6)
		{
			MainMenu.lengua = 1;
			Debug.Log("EL MAIN MENU IDIOMA ES: " + MainMenu.lengua);
			mainMenu2.CambiaIdioma( );
		}
	
		MainMenu gameManager = FindObjectOfType(typeof(MainMenu)) as MainMenu;
	}
	
	public void OnMusicButtonTouch(DeviceInput input, GameObject _sender)
	{
		// State index 1 turns music on and starts the menu music through garageManager; any other
		// index turns music off.
		if(musicButton.currentStateIndex == 1)
		{
			Blackboard.Instance.EnableMusic( true );
			garageManager.PlayMenuMusic( );
		}
		else
		{
			Blackboard.Instance.EnableMusic( false );
		}
	}
	
	public void OnSoundButtonTouch(DeviceInput input, GameObject _sender)
	{
		if(soundButton.currentStateIndex == 1)
		{
			Blackboard.Instance.EnableSound( true );
		}
		else
		{
			Blackboard.Instance.EnableSound( false );
		}
	}
}
