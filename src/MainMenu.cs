/*
 * Runs the garage screen: it wires touch handlers for the tab, arrow, play, options and Facebook
 * buttons, shows and hides the sub-menus, and moves the camera and car between fixed poses. Awake
 * caches scene objects into static fields and hides most controls. Start grants and opens the
 * first free upgrade once, then reports coin balances. Each button handler sets the static
 * muevocamara and starts a one-step camera coroutine, and Update keeps restarting the matching
 * coroutine every frame so the pose eases toward its target. Returning to the garage clears and
 * then recomputes the two "affordable" exclamation markers from Blackboard coin counts and
 * GarageManager costs.
 */
using UnityEngine;
using System.Collections;
using UnityEngineInternal;
using System.Collections.Generic;
using static Data;
using FyberPlugin;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Clip names used as keys into animDespliega and animCierra; the option coroutines use them
    /// both to crossfade and to look up the clip length they wait for.
    /// </summary>
    public static  string animacionDespliego="SettingAni";
    public static  string animacionCierro="SettingCloseAni";

	public GameObject optionsMenu;

	public ConfigureMenu configureMenu;
	public LevelSelectMenu levelSelectionMenu;

	public SpriteButton	configureButton;
	public SpriteButton changeCarButton;
	public SpriteButton	playButton;

	public ToggleSpriteButton optionsButton;
	public ChangeCarMenu changeCarMenu;

	public SpriteButton		facebookLoginButton;
	public Transform		facebookPlayerBanner;
	public Transform        facebookLogin;

	/// <summary>
	/// Awake sets this label to the fixed text "500".
	/// </summary>
	public exSpriteFont																								coinsLoginFacebookFirstTime;

	/// <summary>
	/// Found with FindObjectOfType in Awake. OnEnable checks it for null, but Show and both price
	/// checks call it directly, so they need a GarageManager in the scene.
	/// </summary>
	private GarageManager							manager;

	/// <summary>
	/// With requestedPictures, this makes Update send each Facebook request at most once per
	/// component lifetime.
	/// </summary>
	private bool									requestedScores;
	private bool									requestedPictures;

	/// <summary>
	/// Becomes true only once the player's picture has arrived, and from then on Update stops
	/// polling Facebook.
	/// </summary>
	private bool									facebookBannerComplete;

	/// <summary>
	/// Stays null when the scene has no "MissionProgress" object, and HideMission checks for that.
	/// </summary>
	private ShowMissionProgressMenu					mission;

    public SpriteButton buttonLeft;
    public SpriteButton buttonRight;


    public SpriteButton buttonFrontal;
    public SpriteButton buttonLateral;
    public SpriteButton buttonArmas;
    public SpriteButton buttonMejoras;

    public SpriteButton buttonMisiones;
    public SpriteButton buttonVehiculos;

    public SpriteButton buttonMejorasMenu;

    public GameObject botonesMenu;

    public SpriteButton buttonBackGarage;

    /// <summary>
    /// The transform that the MueveCamara coroutines actually move toward each pose's position; the
    /// camera itself is only rotated.
    /// </summary>
    public Transform coche;

    public static bool hePulsado;
    public static bool hePulsadoMejoras;

    public GameObject panelCheckPoint;

    /// <summary>
    /// Amber highlight (255, 196, 0) that the Agrando methods give to the label of the selected
    /// tab, while the other labels go white.
    /// </summary>
    private Color myColor=new Color32(255, 196, 0, 255);

    /// <summary>
    /// Name sprites in the same order as vehiclesListGarage, because SelectCoche indexes this array
    /// by a vehicle's position in that list and nombrarCoche uses indices 0 to 4 in the same order.
    /// </summary>
    public Sprite[] listaNombres;
    /// <summary>
    /// Static so other code can reach it. Start fills it from the scene object "NombreCoche".
    /// </summary>
    public static Image NombreCocheMostrar;

    public GameObject exclamacionItem;
    public GameObject exclamacionVehiculo;

    public GameObject padreBotones;

    public SpriteButton botonIntersticial;

    /// <summary>
    /// Vehicle the left and right arrows cycle from. SelectCoche updates it but does not write it
    /// back to Blackboard.
    /// </summary>
    private Data.VehicleId									currentVehicleId;

    private GarageManager garageManager;

    /// <summary>
    /// Starts true and is set false only in Start when the first upgrade is being shown now;
    /// GetFirstUpgradeShow exposes it.
    /// </summary>
    private bool firstUpgradeShow = true;

    /// <summary>
    /// Order of cycling for the arrows, and of the listaNombres sprites. A vehicle missing from
    /// this list cannot be reached with the arrows.
    /// </summary>
    private readonly Data.VehicleId[] vehiclesListGarage = new Data.VehicleId[]
	{
		Data.VehicleId.Pontiac,
		Data.VehicleId.Van,
        Data.VehicleId.Jeep,
        Data.VehicleId.Funerary,
        Data.VehicleId.Tank,
	};

	public bool GetFirstUpgradeShow()
	{
		return firstUpgradeShow;
	}

	/// <summary>
	/// Resets the Facebook flags, caches the scene objects into static fields, hides the tab
	/// buttons, sub-menus and exclamations, and applies the saved language before any Start runs.
	/// </summary>
	private void Awake()
	{
		requestedScores 									= false;
		requestedPictures 									= false;
		facebookBannerComplete 								= false;
		
		// Concatenating with an empty string turns the int into the text "500".
		coinsLoginFacebookFirstTime.text 					= string.Empty + 500;

		manager 											= FindObjectOfType(typeof(GarageManager)) as GarageManager;

		optionsMenu.SetActiveRecursively(false);

		// The login panel starts visible only when Blackboard says the player has never logged
		// into Facebook.
		facebookLogin.gameObject.SetActiveRecursively(!Blackboard.Instance.HasLoggedIntoFacebook());
		facebookPlayerBanner.gameObject.SetActiveRecursively(false);

        padreBotones.SetActive(false);
        buttonArmas.gameObject.SetActiveRecursively(false);
        buttonFrontal.gameObject.SetActiveRecursively(false);
        buttonLateral.gameObject.SetActiveRecursively(false);
        buttonMejoras.gameObject.SetActiveRecursively(false);
        buttonBackGarage.gameObject.SetActiveRecursively(true);
        changeCarButton.gameObject.SetActive(false);
        configureButton.gameObject.SetActive(false);
        NombreCoche.text=Blackboard.Instance.GetVehicleName(Blackboard.Instance.GetCurrentVehicleId());
        // The scene must contain objects named "Game Camera" (with an OrbitalCamera),
        // "FlechaAtras" and "TextoAtras"; GameObject.Find returns null otherwise.
        gameCamera=GameObject.Find("Game Camera");
        orbitalCamera=gameCamera.GetComponent<OrbitalCamera>();
        flechaAtras=GameObject.Find("FlechaAtras");
        textoAtras=GameObject.Find("TextoAtras");

        LocalizationManager _localizationManager = LocalizationManager.getInstance();
        // Saved language index, defaulting to 1 (Spanish); CambiaIdioma maps 1 to 5 to a language.
        lengua = PlayerPrefs.GetInt("Idioma", 1);
        Debug.Log("El idioma al iniciar la partida es: " + lengua);
        CambiaIdioma();

        itemSelectionMenu = itemSelection.GetComponent<ItemSelectionMenu>();
        changeCarMenu.gameObject.SetActive(false);

        buttonLeft.gameObject.SetActive(false);
        buttonRight.gameObject.SetActive(false);

        nameCar.SetActive(false);
        // Both exclamations start hidden; Start's price checks may switch them on again.
        exclamacionItem.SetActive(false);
        exclamacionVehiculo.SetActive(false);
    }

	private void Start()
	{
        // Runs after Awake has hidden both exclamations, so each one ends up lit only if something
        // is affordable right now.
        ComprueboPrecios();
        ComprueboPreciosCoche();
        // Finds the name image by scene name and shows the sprite for the vehicle stored in
        // Blackboard.
        NombreCocheMostrar = GameObject.Find("NombreCoche").GetComponent<Image>();
        NombreCocheMostrar.sprite = nombrarCoche();

		Data.CutScene.alreadyQuiting = false;

		// The mission progress panel is optional; HideMission does nothing without it.
		GameObject missionProgress = GameObject.Find ("MissionProgress");
		if ( missionProgress != null )
		{
			mission = missionProgress.GetComponentInChildren< ShowMissionProgressMenu > ();
		}

		// First visit only: grants 250 coins, refreshes shops, opens the configure menu on the
		// free-upgrade view, then marks it consumed and saves, so later runs take the else branch.
		if (!Blackboard.Instance.GetFirstUpgradeConsumed())
        {
			firstUpgradeShow = false;
            
			Blackboard.Instance.IncreaseCoinsCount(250);
			ShopMenu.RefreshAll();

			// Passing null for both arguments is how ConfigureButtonTouch recognises this call,
			// and since the flag is still unconsumed here it also calls ShowFirstUpgrade.
			ConfigureButtonTouch(null, null);
			configureMenu.ShowFirstUpgrade(true);

			// Must come after ConfigureButtonTouch, because that method checks the same flag to
			// decide whether to show the first upgrade.
			Blackboard.Instance.SetFirstUpgradeConsumed();
			Blackboard.Instance.SaveGame();
		}
		else
		{
			firstUpgradeShow = true;
			configureMenu.ShowFirstUpgrade(false);
		}

        // Starts in free-orbit mode with the back arrow hidden; the tab handlers turn orbiting off
        // and the garage handlers turn it back on.
        orbitalCamera.enabled = true;
        OcultoBotonAtras();

        currentVehicleId = Blackboard.Instance.GetCurrentVehicleId();

        // Reports the soft and hard coin balances as analytics design events under
        // "balance:softcoin" and "balance:hardcoin".
        string debitCategory;
        string debitID;
        float debitValue;
        debitCategory = "balance";
        debitID = "softcoin";
        debitValue = Blackboard.Instance.GetCoinsCount();
        AnalyticsManager.LlamoDesign(debitCategory + ":" + debitID, debitValue);

        debitCategory = "balance";
        debitID = "hardcoin";
        debitValue = Blackboard.Instance.GetCreditsCount();
        AnalyticsManager.LlamoDesign(debitCategory + ":" + debitID, debitValue);

        // Compares the game mode's enum name with "Tutorial"; both branches only write a log line.
        if(Blackboard.Instance.GetCurrentGameMode().ToString().CompareTo("Tutorial")==0)
        {
            Debug.Log("ESTAMOS EN MODO TUTORIAL");
        }
        else
        {
            Debug.Log("ESTAMOS EN MODO NORMAL");
        }
    }


    /// <summary>
    /// Leaves the main button bar for the upgrade view: shows the stats background, the arrows and
    /// the four tab buttons, selects the weapons tab and starts the weapons camera pose.
    /// </summary>
    private void ButtonMejorasMenu_onTouch(DeviceInput _touchInfo, GameObject _sender)
    {
        Debug.Log("pulso boton mejoras menu");
        configureMenu.gameObject.SetActive(true);
        configureMenu.ShowWeapons();
        botonesMenu.SetActive(false);
        FondoEstadisticas.SetActive(true);
        buttonRight.gameObject.SetActive(true);
        buttonLeft.gameObject.SetActive(true);
        padreBotones.SetActive(true);
        buttonArmas.gameObject.SetActiveRecursively(true);
        buttonFrontal.gameObject.SetActiveRecursively(true);
        buttonLateral.gameObject.SetActiveRecursively(true);
        buttonMejoras.gameObject.SetActiveRecursively(true);
        MuestroBotonAtras();
        LocalizationManager.getInstance().forcedLoadLanguageEvent();
        orbitalCamera.enabled = false;
        AgrandoArmas();
        iTween.PunchScale(buttonArmas.gameObject, new Vector3(.43f, .43f, .43f), .6f);
        // Closes the vehicle menu if it is still up, so its panel does not overlap the upgrade
        // tabs.
        if (changeCarMenu.isActiveAndEnabled || changeCarMenu.IsShowing)
        {
            changeCarMenu.enabled = false;
            changeCarMenu.gameObject.SetActive(false);
        }
        // Stays at 3 after this call, so Update restarts MueveCamara3 each frame until another
        // handler writes a new value.
        muevocamara = 3;
        StartCoroutine("MueveCamara3");
    }

    /// <summary>
    /// Opens the vehicle chooser and shows the name image. No coroutine is started here; Update
    /// picks up muevocamara 7 on the next frame.
    /// </summary>
    private void ButtonVehiculos_onTouch(DeviceInput _touchInfo, GameObject _sender)
    {
        Debug.Log("pilso boton vehi");
        MuestroBotonAtras();
        changeCarMenu.gameObject.SetActive(true);
        changeCarMenu.enabled = true;
        muevocamara = 7;
        botonesMenu.SetActive(false);
        NombreCocheMostrar.gameObject.SetActive(true);
        configureMenu.ShowVehiculos();
    }

    /// <summary>
    /// Static so code without a MainMenu reference can turn orbiting back on through the cached
    /// camera.
    /// </summary>
    public static void activoOrbital()
    {
        orbitalCamera.enabled = true;
    }

    /// <summary>
    /// Opens the missions view, hides the vehicle name image, stops orbiting and moves to pose 6.
    /// </summary>
    private void ButtonMisiones_onTouch(DeviceInput _touchInfo, GameObject _sender)
    {
        MuestroBotonAtras();
        muevocamara = 6;
        StartCoroutine("MueveCamara6");
        NombreCocheMostrar.gameObject.SetActive(false);

        configureMenu.ShowMisiones();
        botonesMenu.SetActive(false);
        orbitalCamera.enabled = false;
        iTween.PunchScale(buttonMisiones.gameObject, new Vector3(.43f, .43f, .43f), .6f);
    }

	/// <summary>
	/// Selects the upgrades tab: highlights its label, closes the vehicle menu if shown and opens
	/// item selection with its title, then moves to pose 5.
	/// </summary>
	private void ButtonMejoras_onTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		MuestroBotonAtras();
        AgrandoMejoras();
        iTween.PunchScale(buttonMejoras.gameObject, new Vector3(.43f, .43f, .43f), .6f);
        if (changeCarMenu.isActiveAndEnabled||changeCarMenu.IsShowing)
        {
           
            changeCarMenu.enabled = false;
            changeCarMenu.gameObject.SetActive(false);
        }
        orbitalCamera.enabled = false;

		configureMenu.ShowMejoras();

        // itemTitle is reached through the ItemSelectionMenu type, so it is a static member and is
        // shared across instances.
        ItemSelectionMenu.itemTitle.gameObject.SetActive(true);
        itemSelection.SetActive(true);

        muevocamara =5;
        StartCoroutine("MueveCamara5");
    }

	/// <summary>
	/// Returns to the main garage bar and pose 4 and re-enables orbiting. It hides padreBotones but
	/// leaves the four tab buttons' own active states unchanged, unlike ButtonBackGarage_onTouch.
	/// </summary>
	public void BackGarage()
	{
        orbitalCamera.enabled = true;
        changeCarMenu.enabled = false;
        LocalizationManager _localizationManager = LocalizationManager.getInstance();
        _localizationManager.forcedLoadLanguageEvent();
        changeCarMenu.gameObject.SetActive(false);
        itemSelection.SetActive(false);
        muevocamara = 4;
        StartCoroutine("MueveCamara4");
        padreBotones.SetActive(false);
        configureMenu.ShowGarage();
        botonesMenu.SetActive(true);
        OcultoBotonAtras();
        // Each exclamation is cleared before its check, because the checks only ever switch it on.
        exclamacionItem.SetActive(false);
        ComprueboPrecios();
        exclamacionVehiculo.SetActive(false);
        ComprueboPreciosCoche();
    }

	/// <summary>
	/// Same return to the garage as BackGarage, and it also deactivates each of the four tab
	/// buttons so that the next ButtonMejorasMenu_onTouch shows them again.
	/// </summary>
	private void ButtonBackGarage_onTouch(DeviceInput _touchInfo, GameObject _sender)
	{
        orbitalCamera.enabled = true;
        changeCarMenu.enabled = false;
        LocalizationManager _localizationManager = LocalizationManager.getInstance();
        _localizationManager.forcedLoadLanguageEvent();
        changeCarMenu.gameObject.SetActive(false);
        itemSelection.SetActive(false);
        muevocamara = 4;
        StartCoroutine("MueveCamara4");
        configureMenu.ShowGarage();
        botonesMenu.SetActive(true);
        OcultoBotonAtras();
        exclamacionItem.SetActive(false);
        ComprueboPrecios();
        exclamacionVehiculo.SetActive(false);
        ComprueboPreciosCoche();
        padreBotones.SetActive(false);
        buttonArmas.gameObject.SetActive(false);
        buttonFrontal.gameObject.SetActive(false);
        buttonLateral.gameObject.SetActive(false);
        buttonMejoras.gameObject.SetActive(false);
    }

	/// <summary>
	/// Selects the lateral tab, reloads localised texts and moves to pose 2.
	/// </summary>
	private void ButtonLateral_onTouch(DeviceInput _touchInfo, GameObject _sender)
	{
        MuestroBotonAtras();
        LocalizationManager _localizationManager=LocalizationManager.getInstance();
        _localizationManager.forcedLoadLanguageEvent();
        orbitalCamera.enabled = false;
        itemSelection.SetActive(true);
        AgrandoLateral();
        iTween.PunchScale(buttonLateral.gameObject, new Vector3(.43f, .43f, .43f), .6f);
        if (changeCarMenu.isActiveAndEnabled || changeCarMenu.IsShowing)
        {

            changeCarMenu.enabled = false;
            changeCarMenu.gameObject.SetActive(false);
        }
        configureMenu.ShowLateral();
        muevocamara = 2;
        StartCoroutine("MueveCamara2");
    }

	/// <summary>
	/// Selects the frontal tab, reloads localised texts and moves to pose 1 through the coroutine
	/// named "MueveCamara".
	/// </summary>
	private void ButtonFrontal_onTouch(DeviceInput _touchInfo, GameObject _sender)
	{
        orbitalCamera.enabled = false;
        LocalizationManager _localizationManager=LocalizationManager.getInstance();
        _localizationManager.forcedLoadLanguageEvent();
        MuestroBotonAtras();
        itemSelection.SetActive(true);
        ItemSelectionMenu.itemTitle.gameObject.SetActive(true);
        AgrandoFrontal();
        iTween.PunchScale(buttonFrontal.gameObject, new Vector3(.43f, .43f, .43f), .6f);
        if (changeCarMenu.isActiveAndEnabled || changeCarMenu.IsShowing)
        {
            changeCarMenu.enabled = false;
            changeCarMenu.gameObject.SetActive(false);
        }
        configureMenu.ShowFrontal();
        muevocamara = 1;
        StartCoroutine("MueveCamara");
    }

	/// <summary>
	/// Selects the weapons tab and moves to pose 3, the same end state as ButtonMejorasMenu_onTouch
	/// minus the button-bar setup.
	/// </summary>
	private void ButtonArmas_onTouch(DeviceInput _touchInfo, GameObject _sender)
	{
        MuestroBotonAtras();
        LocalizationManager _localizationManager=LocalizationManager.getInstance();
        _localizationManager.forcedLoadLanguageEvent();
        orbitalCamera.enabled = false;
        itemSelection.SetActive(true);
        AgrandoArmas();
        iTween.PunchScale(buttonArmas.gameObject, new Vector3(.43f, .43f, .43f), .6f);
        if (changeCarMenu.isActiveAndEnabled||changeCarMenu.IsShowing)
        {
            
            changeCarMenu.enabled = false;
            changeCarMenu.gameObject.SetActive(false);
        }
        configureMenu.ShowWeapons();
        muevocamara = 3;
        StartCoroutine("MueveCamara3");
    }

	/// <summary>
	/// Steps to the next garage vehicle, but does nothing while item selection is open, so the
	/// arrows only cycle vehicles outside the item lists.
	/// </summary>
	private void ButtonRight_onTouch(DeviceInput _touchInfo, GameObject _sender)
	{
        if (itemSelection.gameObject.activeSelf)
        {
            return;
        }

        iTween.PunchScale(buttonRight.gameObject, new Vector3(.43f, .43f, .43f), .6f);
		BucleCoches(true);
	}

	private void ButtonLeft_onTouch(DeviceInput _touchInfo, GameObject _sender)
	{
        if (itemSelection.gameObject.activeSelf)
        {
            return;
        }
        iTween.PunchScale(buttonLeft.gameObject, new Vector3(.43f, .43f, .43f), .6f);
        BucleCoches(false);
	}

	/// <summary>
	/// Writes only to Blackboard; it changes neither currentVehicleId nor the displayed name.
	/// </summary>
	public void SetVehicle (Data.VehicleId _vehicle)
	{
		Blackboard.Instance.SetCurrentVehicleId(_vehicle);
	}


	/// <summary>
	/// Handlers are added on every enable and removed again in OnDisable.
	/// </summary>
	private void OnEnable()
	{
		// When a vehicle is enabled in the GarageManager, its items are switched on again each
		// time the menu is enabled.
		if( manager != null && manager.isVehicleEnabled() )
		{
			manager.ActivateItems(true);
		}

		if (facebookLoginButton != null)
			facebookLoginButton.onTouch 		+= HandleFacebookLoginButtononTouch;

		if (playButton != null)
			playButton.onTouch 							+= PlayButtonTouch;

		if (configureButton != null)
			configureButton.onTouch 					+= ConfigureButtonTouch;

		if (changeCarButton != null)
			changeCarButton.onTouch 					+= ChangeCarButtonTouch;

		if (optionsButton != null)
			optionsButton.onTouch 						+= OptionsButtonTouch;

        if (buttonLeft != null)
        {
            buttonLeft.onTouch += ButtonLeft_onTouch;
        }

        if (buttonRight != null)
        {
            buttonRight.onTouch += ButtonRight_onTouch;
        }

        if (buttonArmas != null)
        {
            buttonArmas.onTouch += ButtonArmas_onTouch;
        }

        if (buttonFrontal != null)
        {
            buttonFrontal.onTouch += ButtonFrontal_onTouch;
        }

        if (buttonLateral != null)
        {
            buttonLateral.onTouch += ButtonLateral_onTouch;
        }

        if (buttonBackGarage != null)
        {
            buttonBackGarage.onTouch += ButtonBackGarage_onTouch;
        }

        if (buttonMejoras != null)
        {
            buttonMejoras.onTouch += ButtonMejoras_onTouch;
        }

        if (buttonMisiones != null)
        {
            buttonMisiones.onTouch += ButtonMisiones_onTouch;
        }

        if (buttonVehiculos != null)
        {
            buttonVehiculos.onTouch += ButtonVehiculos_onTouch;
        }


        if (buttonMejorasMenu != null)
        {
            buttonMejorasMenu.onTouch += ButtonMejorasMenu_onTouch;
        }


        if (botonIntersticial != null)
            botonIntersticial.onTouch += BotonIntersticial_onTouch;


        // Reapplies localised texts each time the menu becomes enabled.
        LocalizationManager.getInstance().forcedLoadLanguageEvent();

    }

    private void BotonIntersticial_onTouch(DeviceInput _touchInfo, GameObject _sender)
    {
    }

    /// <summary>
    /// Removes exactly the handlers that OnEnable added, each one under the same null check.
    /// </summary>
    private void OnDisable()
    {
    	if (facebookLoginButton != null)
    		facebookLoginButton.onTouch 			-= HandleFacebookLoginButtononTouch;

    	if (playButton != null)
    		playButton.onTouch 						-= PlayButtonTouch;
    	
    	if (configureButton != null)
    		configureButton.onTouch 				-= ConfigureButtonTouch;
    	
    	if (changeCarButton != null)
    		changeCarButton.onTouch 				-= ChangeCarButtonTouch;
    	
    	if (optionsButton != null)
    		optionsButton.onTouch 					-= OptionsButtonTouch;

        if (buttonLeft != null)
            buttonLeft.onTouch -= ButtonLeft_onTouch;

        if (buttonRight != null)
            buttonRight.onTouch -= ButtonRight_onTouch;

        if (buttonArmas != null)
            buttonArmas.onTouch -= ButtonArmas_onTouch;

        if (buttonFrontal != null)
            buttonFrontal.onTouch -= ButtonFrontal_onTouch;

        if (buttonLateral != null)
            buttonLateral.onTouch -= ButtonLateral_onTouch;

        if (buttonBackGarage != null)
            buttonBackGarage.onTouch -= ButtonBackGarage_onTouch;

        if (buttonMejoras != null)
            buttonMejoras.onTouch -= ButtonMejoras_onTouch;

        if (buttonMisiones != null)
            buttonMisiones.onTouch -= ButtonMisiones_onTouch;

        if (buttonVehiculos != null)
            buttonVehiculos.onTouch -= ButtonVehiculos_onTouch;

        if (buttonMejorasMenu != null)
            buttonMejorasMenu.onTouch -= ButtonMejorasMenu_onTouch;

        if (botonIntersticial != null)
            botonIntersticial.onTouch -= BotonIntersticial_onTouch;

    }

	/// <summary>
	/// Runs each frame: reapplies the language, advances the Facebook banner, restarts the current
	/// camera step and handles the back key.
	/// </summary>
	public void Update()
	{
        // Because this runs every frame, a change to lengua anywhere takes effect on the next
        // frame.
        CambiaIdioma();
        // Shows the Facebook banner in stages: request scores, then pictures once scores exist,
        // then fill name and score and finish when the picture has loaded.
        if (Blackboard.Instance.FacebookWrapper.IsLoggedIn && !facebookBannerComplete)
		{
			if (!requestedScores)
			{
				Blackboard.Instance.FacebookWrapper.RequestScores();
				requestedScores						= true;
			}
			
			if (Blackboard.Instance.FacebookWrapper.HasScores && !requestedPictures)
			{
				Blackboard.Instance.FacebookWrapper.RequestPictures();
				requestedPictures					= true;
			}
			
			FacebookWrapper.Profile _profile 		= Blackboard.Instance.FacebookWrapper.GetPlayerProfile();
			
			if (_profile != null)
			{
				// Name cut to at most 12 characters; a 20-character name shows its first 12, and a
				// 5-character name is left whole.
				facebookPlayerBanner.FindChild("Name").GetComponent<BravoTextEx2D>().SetText(_profile.name.Substring(0, Mathf.Min(12, _profile.name.Length)));

				facebookPlayerBanner.FindChild("Score").GetComponent<exSpriteFont>().text 			= _profile.score.ToString();
				
				if (_profile.picture != null)
				{
					facebookPlayerBanner.FindChild("Picture").GetComponent<Renderer>().material.mainTexture = _profile.picture;
					// The banner counts as complete only once the picture is present, so name and
					// score are rewritten each frame until then.
					facebookBannerComplete				= true;
					
					facebookLogin.gameObject.SetActiveRecursively(false);
					facebookPlayerBanner.gameObject.SetActiveRecursively(true);
				}
			}
		}

        // Each coroutine below does one interpolation step and ends, so restarting it every frame
        // gives a smooth ease. With t = deltaTime × 2, at 60 fps each frame closes about 3.3% of
        // the remaining gap. The default value 0 starts none.
        if (muevocamara == 1)
        {
            StartCoroutine("MueveCamara");
        }
        if (muevocamara == 2)
        {
            StartCoroutine("MueveCamara2");
        }
        if (muevocamara == 3)
        {
            StartCoroutine("MueveCamara3");
        }
        if (muevocamara == 4)
        {
            StartCoroutine("MueveCamara4");
        }
        if (muevocamara == 5)
        {
            StartCoroutine("MueveCamara5");
        }

        if (muevocamara == 6)
        {
            StartCoroutine("MueveCamara6");
        }
        if (muevocamara == 7)
        {
            StartCoroutine("MueveCamara7");
        }


        // GetKey is true every frame the key is held, so BackGarage repeats until it is released.
        // It also closes the checkpoint panel and the credits pop-up.
        if (Input.GetKey(KeyCode.Escape))
        {
            Debug.Log("FUNIONA EL BOTON atras");
            BackGarage();
            panelCheckPoint.SetActive(false);
            popUpCredits.gameObject.SetActive(false);
            return;
        }


    }

    /// <summary>
    /// Maps lengua to a language: 1 Spanish, 2 English, 3 French, 4 German, 5 Italian. It sets both
    /// Blackboard and SetLanguage and saves the index under "Idioma".
    /// </summary>
    public void CambiaIdioma()
    {
        // Wraps past the end: a value of 6 becomes 1 and Spanish is applied. Zero or negative
        // values match no branch and change nothing.
        if (lengua >= 6)
        {

            lengua = 1;
            PlayerPrefs.SetInt("Idioma", lengua);
        }

        if (lengua == 1)
        {
            Blackboard.Instance.SetLanguage("Spanish");
            instance.SetSpanish();
            PlayerPrefs.SetInt("Idioma", lengua);
        }
        else if (lengua == 2)
        {
            Blackboard.Instance.SetLanguage("English");
            instance.SetEnglish();
            PlayerPrefs.SetInt("Idioma", lengua);
        }
        else if (lengua == 3)
        {
            Blackboard.Instance.SetLanguage("French");
            instance.SetFrench();
            PlayerPrefs.SetInt("Idioma", lengua);
        }
        else if (lengua == 4)
        {
            Blackboard.Instance.SetLanguage("German");
            instance.SetGerman();
            PlayerPrefs.SetInt("Idioma", lengua);
        }
        else if (lengua == 5)
        {
            Blackboard.Instance.SetLanguage("Italian");
            instance.SetItalian();
            PlayerPrefs.SetInt("Idioma", lengua);
        }

    }

    /// <summary>
    /// Helper whose Set methods CambiaIdioma calls next to Blackboard.SetLanguage.
    /// </summary>
    SetLanguage instance = new SetLanguage();

    /// <summary>
    /// Cycles through vehiclesListGarage with wraparound. Next from Tank (index 4) gives 5, which
    /// wraps to 0, Pontiac; previous from Pontiac gives -1, which wraps to 4, Tank.
    /// </summary>
    public void BucleCoches(bool nextOrPrev)
    {
        // IndexOf returns -1 when currentVehicleId is not in the list, so "next" lands on 0 and
        // "previous" on -2, which wraps to the last entry.
        int index = System.Array.IndexOf(vehiclesListGarage, currentVehicleId);
        index = nextOrPrev ? ++index : --index;
        if (index < 0)
        {
            index = (vehiclesListGarage.Length - 1);
        }
        if (index >= vehiclesListGarage.Length)
        {
            index = 0;
        }

        SelectCoche(vehiclesListGarage[index]);

    }

    /// <summary>
    /// Text label that Awake and SelectCoche fill with Blackboard's vehicle name.
    /// </summary>
    public exSpriteFont NombreCoche;
    /// <summary>
    /// Makes vehicleId the displayed vehicle: its data in the change-car menu, its name text and
    /// sprite, and its item statistics. vehicleId must be in vehiclesListGarage, because its
    /// position there indexes listaNombres.
    /// </summary>
    public void SelectCoche(Data.VehicleId vehicleId)
    {
        currentVehicleId = vehicleId;

        changeCarMenu.UpdateVehicleData(vehicleId);
        NombreCoche.text= Blackboard.Instance.GetVehicleName(vehicleId);
        int index = System.Array.IndexOf(vehiclesListGarage, vehicleId);

        NombreCocheMostrar.sprite = listaNombres[index];

        itemSelectionMenu.UpdateItemStatisticsVehicle(vehicleId);
    }


    /// <summary>
    /// Opens the configure menu and hides the main configure and change-car buttons. Each field is
    /// null-checked here, unlike in ChangeCarButtonTouch.
    /// </summary>
    private void ConfigureButtonTouch(DeviceInput input, GameObject _sender)
	{
		
		if (playButton != null)
        {
			playButton.gameObject.SetActiveRecursively(true);
			playButton.setState(SpriteButton.ButtonState.Normal);
		}
		
		if (levelSelectionMenu != null)
			levelSelectionMenu.Hide();
		
		if (optionsButton != null)
			optionsButton.setState(ToggleSpriteButton.ButtonState.Disabled);
		
		if (optionsMenu != null)
			optionsMenu.SetActiveRecursively(false);
		
		Hide();
		
		if (configureMenu != null)
			configureMenu.Show();
		
		// The free first upgrade opens only for the internal call from Start, which passes null
		// for both arguments, and not for a real touch.
		if (!Blackboard.Instance.GetFirstUpgradeConsumed() && input == null && _sender == null && configureMenu != null)
        {
			configureMenu.ShowFirstUpgrade();
			
        }
	}
	

	/// <summary>
	/// Opens the vehicle menu and hides the mission panel. It uses playButton, levelSelectionMenu,
	/// optionsButton and optionsMenu without null checks, so all of them must be assigned.
	/// </summary>
	private void ChangeCarButtonTouch(DeviceInput input, GameObject _sender)
	{
		playButton.gameObject.SetActiveRecursively(true);
		playButton.setState(SpriteButton.ButtonState.Normal);
		
		levelSelectionMenu.Hide();
		
		optionsButton.setState(ToggleSpriteButton.ButtonState.Disabled);
		
		optionsMenu.SetActiveRecursively(false);
		
		Hide();
		
		changeCarMenu.Show();
		
		HideMission();
	}


	// state machine transtitions	
	private void PlayButtonTouch(DeviceInput input, GameObject _sender)
	{
        // Opens the checkpoint panel over the hidden button bar and records "botonPlay" in the
        // static dondeEstoy, where any class can read it.
        panelCheckPoint.SetActive(true);
        botonesMenu.SetActive(false);
        dondeEstoy = "botonPlay";
    }

	// state machine transtitions	
	private void OptionsButtonTouch(DeviceInput input, GameObject _sender)
	{
		// State 0 opens the options panel with its animation and state 1 plays the close
		// animation; any other index does nothing.
		int optionsState = optionsButton.getCurrentStateIndex();

		if ( optionsState == 0 )
		{
			StartCoroutine (DespliegoOption());
			Debug.Log("ABRIR");
			optionsButton.setState(ToggleSpriteButton.ButtonState.Normal);
			optionsMenu.SetActiveRecursively(true);

			if (playButton != null)
            {
				playButton.gameObject.SetActiveRecursively(true);
				playButton.setState(SpriteButton.ButtonState.Normal);
			}
		}
		else if ( optionsState == 1 )
		{
			StartCoroutine (CierroOption());
			Debug.Log("CERRAR");
			optionsButton.setState(ToggleSpriteButton.ButtonState.Enabled);
		}
	}

	/// <summary>
	/// Restores the main menu buttons. The Facebook login panel is shown only with a connection
	/// while logged out, and the player banner only after it is complete.
	/// </summary>
	public void Show()
	{
		playButton.gameObject.SetActiveRecursively(true);
		playButton.setState(SpriteButton.ButtonState.Normal);
		
		configureButton.gameObject.SetActiveRecursively(true);
		
		changeCarButton.gameObject.SetActiveRecursively(true);
		
		optionsButton.setState(ToggleSpriteButton.ButtonState.Enabled);

		if (!Blackboard.Instance.HasLoggedIntoFacebook())
		{
			facebookPlayerBanner.gameObject.SetActiveRecursively(false);
			facebookLogin.gameObject.SetActiveRecursively(NetworkStatus.HasConnectionHard()); 
		}
		else
		{
			// Logged in but the banner is not yet complete: both panels keep their current state
			// until Update finishes the banner.
			if (facebookBannerComplete)
			{
				facebookPlayerBanner.gameObject.SetActiveRecursively(true);
				facebookLogin.gameObject.SetActiveRecursively(false);
			}
		}

		// Assumes the GarageManager was found in Awake; there is no null check here.
		manager.ActivateItems(true);
		manager.ReactiveEquipment ();

	}

	public void Hide()
	{
		configureButton.gameObject.SetActiveRecursively(false);
		changeCarButton.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Safe to call with no mission panel in the scene.
	/// </summary>
	public void HideMission()
	{
		if ( mission != null )
		{
			mission.HideMission();
		}
	}

	/// <summary>
	/// When not logged in, a touch opens an external Facebook page in the browser through
	/// Application.OpenURL; when logged in it does nothing.
	/// </summary>
	private void HandleFacebookLoginButtononTouch(DeviceInput input, GameObject _sender)
	{
		if (!Blackboard.Instance.FacebookWrapper.IsLoggedIn)
		{
            Application.OpenURL("https://www.facebook.com/SampleGameStudio/?fref=ts");
			
		}


	}

    /// <summary>
    /// Set to "botonPlay" by PlayButtonTouch.
    /// </summary>
    public static string dondeEstoy=string.Empty;

    /// <summary>
    /// Returns the name sprite for Blackboard's current vehicle by fixed index, in the order of
    /// vehiclesListGarage, or null for any other vehicle.
    /// </summary>
    Sprite nombrarCoche()
    {
        Sprite nombre=null;
        VehicleId vehiculo = Blackboard.Instance.GetCurrentVehicleId();
        if(vehiculo==VehicleId.Pontiac)
        {
            nombre = listaNombres[0];
        }
        else if(vehiculo == VehicleId.Van)
        {
            nombre = listaNombres[1];
        }
        else if (vehiculo == VehicleId.Jeep)
        {
            nombre = listaNombres[2];
        }
        else if (vehiculo == VehicleId.Funerary)
        {
            nombre = listaNombres[3];
        }
        else if (vehiculo == VehicleId.Tank)
        {
            nombre = listaNombres[4];
        }

        return nombre;
    }

   

    /// <summary>
    /// Crossfades to the open clip and then waits its length. Nothing runs after the wait, so the
    /// caller's next lines run at once.
    /// </summary>
    IEnumerator DespliegoOption()
    {
        Debug.Log("estoy en enumerator");
        animDespliega.CrossFade(animacionDespliego);
        yield return new WaitForSeconds(animDespliega[animacionDespliego].length);
    }

    /// <summary>
    /// Same as DespliegoOption, using the close clip on animCierra.
    /// </summary>
    IEnumerator CierroOption()
    {
        animCierra.CrossFade(animacionCierro);
        yield return new WaitForSeconds(animCierra[animacionCierro].length);
    }


    public Animation animDespliega;
    public Animation animCierra;


    /// <summary>
    /// Pose selector that Update reads every frame: 1 frontal, 2 lateral, 3 weapons, 4 garage, 5
    /// upgrades, 6 missions, 7 vehicles. It is static, so every MainMenu shares it.
    /// </summary>
    public static int muevocamara;
    /// <summary>
    /// One easing step toward pose 1: rotates the camera and moves the car, not the camera, toward
    /// fixed targets, then ends after one yield.
    /// </summary>
    IEnumerator MueveCamara()
    {
        Vector3 ultimaposicion = new Vector3(118.52f, 8.4f, 136.4f);
        Quaternion rotacion = Quaternion.Euler(42.1f, 130f, 0f);
        float velocidadCamara = 2f;
        // Lerp with t = deltaTime × 2 moves only a fraction of the way; reaching the target
        // depends on Update calling this again each frame.
        gameCamera.transform.rotation = Quaternion.Lerp(gameCamera.transform.rotation, rotacion, Time.deltaTime * velocidadCamara);
        coche.transform.position = Vector3.Lerp(coche.transform.position, ultimaposicion, Time.deltaTime * velocidadCamara);

        yield return null;

    }


    IEnumerator MueveCamara2()
    {
        Vector3 ultimaposicion = new Vector3(117.3f, 7.7f, 132.22f);
        Quaternion rotacion = Quaternion.Euler(40f, 123.22f, 0f);
        float velocidadCamara = 2f;
        gameCamera.transform.rotation = Quaternion.Lerp(gameCamera.transform.rotation, rotacion, Time.deltaTime * velocidadCamara);
        coche.transform.position = Vector3.Lerp(coche.transform.position, ultimaposicion, Time.deltaTime * velocidadCamara);


        yield return null;
    }

    IEnumerator MueveCamara3()
    {
        Vector3 ultimaposicion = new Vector3(117.7f, 6.72f, 131.8f);
        Quaternion rotacion = Quaternion.Euler(21.22f, 120f, 0f);
        float velocidadCamara = 2f;
        gameCamera.transform.rotation = Quaternion.Lerp(gameCamera.transform.rotation, rotacion, Time.deltaTime * velocidadCamara);
        coche.transform.position = Vector3.Lerp(coche.transform.position, ultimaposicion, Time.deltaTime * velocidadCamara);


        yield return null;
    }
    /// <summary>
    /// The garage pose moves only the car back. The camera rotation is left as it is, because
    /// orbiting is re-enabled with this pose.
    /// </summary>
    IEnumerator MueveCamara4()
    {
        Vector3 ultimaposicion = new Vector3(116.22f, 5.3465f, 135.12f);
        float velocidadCamara = 2f;
        coche.transform.position = Vector3.Lerp(coche.transform.position, ultimaposicion, Time.deltaTime * velocidadCamara);


        yield return null;
    }
    IEnumerator MueveCamara5()
    {
        Vector3 ultimaposicion = new Vector3(116.6f, 8.9f, 120f);
        Quaternion rotacion = Quaternion.Euler(33f, 269f, 0f);
        float velocidadCamara = 2f;
        gameCamera.transform.rotation = Quaternion.Lerp(gameCamera.transform.rotation, rotacion, Time.deltaTime * velocidadCamara);
        coche.transform.position = Vector3.Lerp(coche.transform.position, ultimaposicion, Time.deltaTime * velocidadCamara);

        yield return null;
    }

    /// <summary>
    /// Missions pose: the camera is turned nearly level to a yaw of -88.8 degrees while the car
    /// moves to its position.
    /// </summary>
    IEnumerator MueveCamara6()
    {
        Vector3 ultimaposicion = new Vector3(115f, 6.35f, 137f);
        Quaternion rotacion = Quaternion.Euler(0.73f, -88.8f, 0f);
        float velocidadCamara = 2f;
        gameCamera.transform.rotation = Quaternion.Lerp(gameCamera.transform.rotation, rotacion, Time.deltaTime * velocidadCamara);
        coche.transform.position = Vector3.Lerp(coche.transform.position, ultimaposicion, Time.deltaTime * velocidadCamara);

        yield return null;
    }
    IEnumerator MueveCamara7()
    {
        Vector3 ultimaposicion = new Vector3(116.22f, 6.2f, 135f);
        Quaternion rotacion = Quaternion.Euler(21f, 133f, 0f);
        float velocidadCamara = 2f;
        gameCamera.transform.rotation = Quaternion.Lerp(gameCamera.transform.rotation, rotacion, Time.deltaTime * velocidadCamara);
        coche.transform.position = Vector3.Lerp(coche.transform.position, ultimaposicion, Time.deltaTime * velocidadCamara);

        yield return null;
    }

    /////////////////////////MENU NUEVO
    public static OrbitalCamera orbitalCamera;
    /// <summary>
    /// Statics filled in Awake from scene lookups; the most recently awoken MainMenu's values are
    /// the ones in use.
    /// </summary>
    public static GameObject gameCamera;
    public static GameObject textoAtras;
    public static GameObject flechaAtras;
    public static int lengua;
    
    /// <summary>
    /// Toggles only the arrow object; textoAtras is cached but not changed here.
    /// </summary>
    public void OcultoBotonAtras()
    {
        flechaAtras.SetActive(false);
    }
    public void MuestroBotonAtras()
    {
        flechaAtras.SetActive(true);
    }



    /// <summary>
    /// Set in Awake from itemSelection's ItemSelectionMenu component; SelectCoche uses it to
    /// refresh statistics.
    /// </summary>
    public ItemSelectionMenu itemSelectionMenu;
    public GameObject itemSelection;

    public GameObject nameCar;
    public GameObject FondoEstadisticas;
    public GameObject popUpCredits;


    /// <summary>
    /// Highlights the lateral tab label in myColor and sets the other three tab labels to white, on
    /// both the top and bottom gradient colours.
    /// </summary>
    public void AgrandoLateral()
    {

        buttonLateral.GetComponentInChildren<exSpriteFont>().topColor = myColor;
        buttonLateral.GetComponentInChildren<exSpriteFont>().botColor = myColor;
        buttonMejoras.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonMejoras.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
        buttonArmas.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonArmas.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
        buttonFrontal.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonFrontal.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
    }

    public void AgrandoMejoras()
    {

        buttonLateral.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonLateral.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
        buttonMejoras.GetComponentInChildren<exSpriteFont>().topColor = myColor;
        buttonMejoras.GetComponentInChildren<exSpriteFont>().botColor = myColor;
        buttonArmas.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonArmas.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
        buttonFrontal.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonFrontal.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
    }

    public void AgrandoArmas()
    {

        buttonLateral.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonLateral.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
        buttonMejoras.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonMejoras.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
        buttonArmas.GetComponentInChildren<exSpriteFont>().topColor = myColor;
        buttonArmas.GetComponentInChildren<exSpriteFont>().botColor = myColor;
        buttonFrontal.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonFrontal.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
    }

    public void AgrandoFrontal()
    {

        buttonLateral.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonLateral.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
        buttonMejoras.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonMejoras.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
        buttonArmas.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonArmas.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
        buttonFrontal.GetComponentInChildren<exSpriteFont>().topColor = myColor;
        buttonFrontal.GetComponentInChildren<exSpriteFont>().botColor = myColor;
    }

    /// <summary>
    /// Sets all four tab labels to white, so no tab appears selected.
    /// </summary>
    public void AgrandoGarage()
    {

        buttonLateral.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonLateral.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
        buttonMejoras.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonMejoras.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
        buttonArmas.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonArmas.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
        buttonFrontal.GetComponentInChildren<exSpriteFont>().topColor = Color.white;
        buttonFrontal.GetComponentInChildren<exSpriteFont>().botColor = Color.white;
    }


	/// <summary>
	/// Lights the item exclamation if any item's next cost is strictly below the coin balance. It
	/// only ever switches the flag on, so callers clear it first; an unlocked item whose upgrade
	/// cost comes back null, at the top level, does not raise it.
	/// </summary>
	private void ComprueboPrecios ()
	{
		// Coin balance read once; every item is compared with this same value.
		int _coinsCountAux = Blackboard.Instance.GetCoinsCount();
		int _costAux = 0;
		
		// Walks every value of the Id enum, so adding an enum member adds it to this check.
		Id[ ] idList = ( Id[ ]) System.Enum.GetValues( typeof(Id));
		List<Id> lust 	= new List<Id> (idList);		

		// It must not be considered.
		lust.Remove (Id.None);

		foreach( Id  id in lust)
		{
			if ( Blackboard.Instance.IsItemUnlocked( id))
			{
				// Units that are already unlocked are displayed with the level.
				CostManager.LevelCost _cost = manager.GetUpgradeItemCost( id);
				
				if ( _cost != null)
				{
					_costAux = _cost.coinsCost;					
				}
				else
				{
					// No int coin count exceeds int.MaxValue, so the comparison below cannot
					// succeed for this item.
					_costAux = int.MaxValue;
				}
			}
			else
			{
				// Attribute items cost depends on Blackboard's current vehicle, so the result can
				// change when the vehicle changes.
				_costAux = Data.IsAttr( id) ? Blackboard.Instance.CoinsForUnlockAttr( id, Blackboard.Instance.GetCurrentVehicleId() ) : Blackboard.Instance.CoinsForUnlockNoAttr( id);
			}

			if( _coinsCountAux > _costAux ){
				exclamacionItem.SetActive(true);
			}


		}

	}

	/// <summary>
	/// Lights the vehicle exclamation if any locked vehicle's coin cost is strictly below the
	/// balance. Like ComprueboPrecios, it only switches the flag on.
	/// </summary>
	private void ComprueboPreciosCoche()
	{
		int _coinsCountAux = Blackboard.Instance.GetCoinsCount();
		int _costAux = 0;
		
		VehicleId[ ] vehicleId = ( VehicleId[ ]) System.Enum.GetValues( typeof(VehicleId));
		List<VehicleId> lust 	= new List<VehicleId> (vehicleId);		
		// None and Count are enum markers, not vehicles, so they are removed before costs are
		// looked up.
		lust.Remove (VehicleId.None);
		lust.Remove (VehicleId.Count);

		foreach( VehicleId  id in lust)
		{
            if (Blackboard.Instance.IsVehicleLocked(id))
            {
                // GetVehicleCost's result is dereferenced directly, so it must return a cost for
                // every locked vehicle.
                _costAux = manager.GetVehicleCost(id).coinsCost;
                if ( _coinsCountAux > _costAux ){
				exclamacionVehiculo.SetActive(true);
			}
            }
				

		}

	}



	/// <summary>
	/// Android-only back key: returns to the garage like Update's handler, but leaves the
	/// checkpoint panel and the credits pop-up as they are.
	/// </summary>
	public void BotonAtrasAndroid(){
		if(Application.platform == RuntimePlatform.Android){
			if (Input.GetKey(KeyCode.Escape))
			{
				Debug.Log("FUNIONA EL BOTON");
				BackGarage();
				return;
			}
		}
	}
}
