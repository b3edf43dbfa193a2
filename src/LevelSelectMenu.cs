/*
 * Drives the level-select screen: three scenario buttons and a back button, each wired to a touch
 * handler only while the object is enabled. Touching a scenario that is not current makes it
 * current on the Blackboard and redraws the buttons through Show; touching the current one starts
 * it. The ice button starts locked, and touching it then either spends credits to unlock it or
 * opens the credit store popup. prevLevel records the scenario when the menu was enabled, so
 * leaving or starting a level saves only if the choice changed.
 */
using UnityEngine;

public class LevelSelectMenu : MonoBehaviour
{
	private SpriteButton arenaButton;
	private SpriteButton desertButton;
	/// <summary>
	/// Price of the ice level; Show displays it and compares it with the player's balance.
	/// </summary>
	private const int CREDITS_ICE_UNLOCK = 25;
	private SpriteButton iceButton;
	private exSprite iceLockStick;
	private BravoTextEx2D iceLockCredits;
	private SpriteButton backButton;
	private MainMenu mainMenu;
	private bool isShowing;
	private Data.LevelId prevLevel;

	public bool IsShowing
	{
		get { return isShowing; }
	}

	void Awake()
	{
		// Every path must exist under this object, and Main Menu under its parent, or the
		// GetComponent call fails.
		backButton = transform.FindChild("Back Button").GetComponent<SpriteButton>();
		mainMenu = transform.parent.FindChild("Main Menu").GetComponent<MainMenu>();
		arenaButton = transform.FindChild("Button Arena").GetComponent<SpriteButton>();
		desertButton = transform.FindChild("Button Desert").GetComponent<SpriteButton>();
		iceButton = transform.FindChild("Button Ice").GetComponent<SpriteButton>();
		iceLockStick = transform.FindChild("Button Ice/Locked").GetComponent<exSprite>();
		iceLockCredits = transform.FindChild("Button Ice/Locked/Text").GetComponent<BravoTextEx2D>();
		prevLevel = Blackboard.Instance.CurrentScenario;
	}

	void OnEnable()
	{
		if (arenaButton != null)
		{
			// Subscribed here and removed in OnDisable, so Hide stops touches reaching the
			// handlers and each Show does not add a second subscription.
			arenaButton.onTouch += OnArenaButtonTouch;
		}
		if (desertButton != null)
		{
			desertButton.onTouch += OnDesertButtonTouch;
		}
		if (iceButton != null)
		{
			iceButton.onTouch += OnIceButtonTouch;
		}
		if (backButton != null)
		{
			backButton.onTouch += BackButtonTouch;
		}
		// Refreshed on each enable, so the save checks compare against the scenario as it was when
		// the menu opened.
		prevLevel = Blackboard.Instance.CurrentScenario;
	}

	void OnDisable()
	{
		if (arenaButton != null)
		{
			arenaButton.onTouch -= OnArenaButtonTouch;
		}
		if (desertButton != null)
		{
			desertButton.onTouch -= OnDesertButtonTouch;
		}
		if (iceButton != null)
		{
			iceButton.onTouch -= OnIceButtonTouch;
		}
		if (backButton != null)
		{
			backButton.onTouch -= BackButtonTouch;
		}
	}

	//--------------------------------------------------------------------
	void Update()
	{
		// The controller's B key acts as the back button; the null arguments are never read by
		// BackButtonTouch.
		if (MogaController.Instance != null && MogaController.Instance.wasKeyPressed(MogaController.Keys.B))
		{
			BackButtonTouch(null, null);
		}
	}

	//--------------------------------------------------------------------
	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
		isShowing = false;
	}

	//--------------------------------------------------------------------
	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		// Init buttons

		// prevLevel keeps the scenario from when the menu opened (OnEnable).
		Data.LevelId currentLevel = Blackboard.Instance.CurrentScenario;
		// Only the button matching the current scenario is Selected; with LevelId.None every
		// button stays Normal.
		arenaButton.setState(currentLevel == Data.LevelId.Arena ? SpriteButton.ButtonState.Selected : SpriteButton.ButtonState.Normal);
		desertButton.setState(currentLevel == Data.LevelId.Desert ? SpriteButton.ButtonState.Selected : SpriteButton.ButtonState.Normal);

		if (Blackboard.Instance.GetVolcanoUnlocked())
		{
			iceButton.setState(currentLevel == Data.LevelId.IceVolcano ? SpriteButton.ButtonState.Selected : SpriteButton.ButtonState.Normal);
			Utils.SetActiveRecursively(iceLockStick.gameObject, false);
		} 
		else 
		{
			// While locked, the ice button is held in Hover and shows the lock overlay with its
			// price.
			iceButton.setState(SpriteButton.ButtonState.Hover);
			Utils.SetActiveRecursively(iceLockStick.gameObject, true);
			iceLockCredits.SetText(CREDITS_ICE_UNLOCK.ToString());
			// The price is yellow when affordable and red otherwise: with 30 credits, 30 >= 25
			// gives yellow, and with 20 it is red.
			if (Blackboard.Instance.GetCreditsCount() >= CREDITS_ICE_UNLOCK)
			{
				iceLockCredits.GetComponent<exSpriteFont>().topColor = Color.yellow; 
				iceLockCredits.GetComponent<exSpriteFont>().botColor = Color.yellow;
			}
			else
			{
				iceLockCredits.GetComponent<exSpriteFont>().topColor = Color.red; 
				iceLockCredits.GetComponent<exSpriteFont>().botColor = Color.red;
			}
		}

		// IsShowing becomes true only once a scenario is chosen.
		if ( currentLevel != Data.LevelId.None )
		{
			isShowing = true;
		}
	}

	//--------------------------------------------------------------------
	private void BackButtonTouch(DeviceInput _touchInfo, GameObject _sender)
	{

		// The selection handlers have already set the scenario, so this only saves it if it
		// differs from the one at opening.
		if ( prevLevel != Blackboard.Instance.CurrentScenario )
		{
			Blackboard.Instance.SaveGame();
		}

		Hide();
		mainMenu.Show();
		mainMenu.HideMission();
	}

	//--------------------------------------------------------------------
	private void OnArenaButtonTouch( DeviceInput _touchInfo, GameObject _sender )
	{
		// A first touch selects the arena; a second touch on the already selected arena starts it.
		if ( Blackboard.Instance.CurrentScenario == Data.LevelId.Arena )
		{
			Blackboard.Instance.ResetRevives();

			if ( prevLevel != Blackboard.Instance.CurrentScenario )
			{
				Blackboard.Instance.SaveGame();
			}

			LoadLevel( Data.LevelId.Arena );
		}
		else
		{
			Blackboard.Instance.SetCurrentScenario( Data.LevelId.Arena );

			Show();
		}
	}

	//--------------------------------------------------------------------
	private void OnDesertButtonTouch( DeviceInput _touchInfo, GameObject _sender )
	{
		// Same select-then-start flow as the arena button.
		if ( Blackboard.Instance.CurrentScenario == Data.LevelId.Desert )
		{
			Blackboard.Instance.ResetRevives();

			if ( prevLevel != Blackboard.Instance.CurrentScenario )
			{
				Blackboard.Instance.SaveGame();
			}

			LoadLevel( Data.LevelId.Desert );
		}
		else
		{
			Blackboard.Instance.SetCurrentScenario( Data.LevelId.Desert );

			Show();
		}
	}

	//--------------------------------------------------------------------
	private void OnIceButtonTouch( DeviceInput _touchInfo, GameObject _sender )
	{
		// While locked, a touch tries to buy the level instead of selecting it.
		if ( !Blackboard.Instance.GetVolcanoUnlocked() )
		{
			// Try to unlock it
			Blackboard.Instance.ResetRevives();
			mainMenu.HideMission();
			if ( Blackboard.Instance.GetCreditsCount() < CREDITS_ICE_UNLOCK )
			{
				// The shop is found by searching the scene; if none exists, nothing opens.
				ShopMenu shopMenu = FindObjectOfType(typeof(ShopMenu)) as ShopMenu;
				if (shopMenu != null)
				{
					shopMenu.creditsStorePopup.Activate();
				}
			}
			else
			{
				// The unlock, the charge and the save happen together, so the purchase persists;
				// Show then removes the lock overlay.
				Blackboard.Instance.SetVolcanoUnlocked();
				Blackboard.Instance.DecreaseCreditsCount(CREDITS_ICE_UNLOCK);
				ShopMenu.RefreshAll();
				Blackboard.Instance.SaveGame();
				Show();
			}
		} 
		else 
		{
			if ( Blackboard.Instance.CurrentScenario == Data.LevelId.IceVolcano )
			{
				if ( prevLevel != Blackboard.Instance.CurrentScenario )
				{
					Blackboard.Instance.SaveGame();
				}
				LoadLevel( Data.LevelId.IceVolcano );
			}
			else
			{
				Blackboard.Instance.SetCurrentScenario( Data.LevelId.IceVolcano );
				Show();
			}
		}
	}

	//--------------------------------------------------------------------
	private void LoadLevel( Data.LevelId scenario )
	{
		// The cursor is turned off only when a controller is present, before the Blackboard loads
		// the scenario.
		if (MogaController.Instance != null)
		{
			Cursor.Instance.Enable(false);
		}
		Blackboard.Instance.LoadScenario( scenario );
	}
}
