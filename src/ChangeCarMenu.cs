/*
 * Drives the garage's vehicle-selection screen: touching a vehicle button previews that vehicle
 * and its price, and the purchase button unlocks it for coins, while the Tank is instead unlocked
 * by watching a series of rewarded videos. OnEnable loads the current vehicle and hooks every
 * button, and OnDisable unhooks them. UpdateVehicleData and SetCoinsButton keep the purchase
 * button, the owned marker and the upgrade buttons in step with the chosen vehicle. Each purchase
 * path unlocks through GarageManager, refreshes the lock icons, saves through Blackboard and
 * refreshes the view. Back restores the last owned vehicle viewed before returning to the main
 * menu.
 */
using UnityEngine;

public class ChangeCarMenu : MonoBehaviour
{
	
	BravoTextEx2D vehicleDescription;

	UnlockableButton pontiacControl;
	UnlockableButton vanControl;
	UnlockableButton jeepControl;
	UnlockableButton hearseControl;
	UnlockableButton tankControl;

	SpriteButton backButton;

	GarageManager manager;
	MainMenu mainMenu;

	public static SpriteButton coinsButton;
	GameObject coinsButtonIconCoins;
	GameObject coinsButtonIconCredits;
	GameObject rellenoCredits;
	GameObject rellenoCoins;

	public ParticleSystem coinsParticles;

	exSpriteFont coinsButtonText;

	/// <summary>
	/// Vehicle currently previewed; every purchase handler acts on this value.
	/// </summary>
	Data.VehicleId selectedVehicle       = Data.VehicleId.None;
	/// <summary>
	/// Last owned vehicle seen on this screen, set on enable, on purchase and whenever an unlocked
	/// vehicle is previewed; Back makes it the active vehicle again.
	/// </summary>
	Data.VehicleId unlockedVehicle       = Data.VehicleId.None;

	/// <summary>
	/// Number of rewarded videos that make up the Tank unlock; the countdown shown is this minus
	/// the stored ContadorVideo.
	/// </summary>
	int numeroDiez = 10;

	bool isShowing;

	public bool IsShowing {
		get { return isShowing;}
	}

	/// <summary>
	/// Lets other menus read the last owned vehicle this screen recorded.
	/// </summary>
	public Data.VehicleId PrevUnlockedVehicle(){
		return unlockedVehicle;
	}

    /// <summary>
    /// All lookups use fixed child and scene object names, so renaming any of those objects breaks
    /// the screen when it first wakes.
    /// </summary>
    void Awake()
    {
        vehicleDescription  = transform.FindChild("VehicleData/VehicleDescription").GetComponent<BravoTextEx2D>();
        
        backButton          = transform.FindChild("Back Button").GetComponent<SpriteButton>();

        mainMenu			= transform.parent.FindChild("Main Menu").GetComponent<MainMenu>();

		pontiacControl      = transform.FindChild("Button Pontiac").GetComponent<UnlockableButton>();
		vanControl          = transform.FindChild("Button Van").GetComponent<UnlockableButton>();
		jeepControl         = transform.FindChild("Button Jeep").GetComponent<UnlockableButton>();
		hearseControl       = transform.FindChild("Button Hearse").GetComponent<UnlockableButton>();
        tankControl         = transform.FindChild("Button Tank").GetComponent <UnlockableButton>();        

        coinsButton         = transform.FindChild("CoinsButton").GetComponent<SpriteButton>();

        coinsButtonText     = coinsButton.transform.FindChild("Text").GetComponent<exSpriteFont>();

		coinsButtonIconCoins   = coinsButton.transform.FindChild("IconCoins").gameObject;
		coinsButtonIconCredits = coinsButton.transform.FindChild("IconCredits").gameObject;

		manager = FindObjectOfType(typeof(GarageManager)) as GarageManager;

        // GameObject.Find only returns active objects, so both lookups must run before these
        // objects are deactivated below.
        cocheComprado = GameObject.Find("CocheComprado").GetComponent<SpriteButton>();
        cocheComprado.gameObject.SetActive(false);

        relleno = GameObject.Find("Relleno").GetComponent<SpriteButton>();
        rellenoCredits = relleno.transform.FindChild("IconCreditsFade").gameObject;
        rellenoCoins = relleno.transform.FindChild("IconCoinsFade").gameObject;
        relleno.gameObject.SetActive(false);

    }

	/// <summary>
	/// Runs on every Show as well as on first activation, so the preview is rebuilt from the stored
	/// current vehicle each time the screen opens.
	/// </summary>
	void OnEnable(){

		unlockedVehicle = Blackboard.Instance.GetCurrentVehicleId();

		UpdateVehicleData(unlockedVehicle);

		UpdateLockButtonState();

		// Each subscription is paired with an unsubscription in OnDisable; without that, every
		// Hide and Show cycle would add another copy of each handler.
		if (coinsButton != null) coinsButton.onTouch += HandleCoinsButtononTouch;
		if (pontiacControl != null) pontiacControl.onTouch += OnPontiacTouch;
		if (vanControl != null) vanControl.onTouch += OnVanTouch;
		if (jeepControl != null) jeepControl.onTouch += OnJeepTouch;
		if (hearseControl != null) hearseControl.onTouch += OnHearseTouch;
        if (tankControl != null) tankControl.onTouch += OnTankTouch ;

		if (backButton != null) backButton.onTouch += BackButtonTouch;   
    }

	void OnDisable(){
		if (coinsButton != null) coinsButton.onTouch -= HandleCoinsButtononTouch;
		if (pontiacControl != null) pontiacControl.onTouch -= OnPontiacTouch;
		if (vanControl != null) vanControl.onTouch -= OnVanTouch;
		if (jeepControl != null) jeepControl.onTouch -= OnJeepTouch;
		if (hearseControl != null) hearseControl.onTouch -= OnHearseTouch;
        if (tankControl != null) tankControl.onTouch -= OnTankTouch;

		if (backButton != null) backButton.onTouch -= BackButtonTouch;   
    }

    /// <summary>
    /// Runs every frame while the screen is active, so the play button's collider stays off for as
    /// long as the no-video popup or the video loading overlay is shown.
    /// </summary>
    void Update()
    {
        // Si estoy en el popup no dejar darle a nada del coche del fondo

		if (GarageManager.popUpNoVideo.activeSelf || GarageManager.LoadingVideoGarage.activeSelf)
        {
            Debug.Log("esta activado el popup");
			mainMenu.playButton.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
			mainMenu.playButton.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
		// Refreshes the Tank countdown every frame so it reflects a counter saved by TankVideo.
		if (selectedVehicle == Data.VehicleId.Tank)
        {
			numeroDiez = 10;
			coinsButtonText.text = (numeroDiez - PlayerPrefs.GetInt("ContadorVideo")).ToString();
        }

		// The gamepad Back key takes the same path as the on-screen Back button; the handler does
		// not read its arguments, so null is passed for both.
		if ((MogaController.Instance!= null) && MogaController.Instance.wasKeyPressed(MogaController.Keys.Back))
        {
            BackButtonTouch(null, null);
        }

    }

	/// <summary>
	/// SetActiveRecursively fires OnDisable here and OnEnable in Show, which swaps the button
	/// subscriptions.
	/// </summary>
	public void Hide(){
		gameObject.SetActiveRecursively(false);
		isShowing = false;
	}

	public void Show(){
		gameObject.SetActiveRecursively(true);
		isShowing = true;
	}

	/// <summary>
	/// For the Tank the button requests a rewarded video; for other vehicles it buys with coins,
	/// returning early to the store popup when the balance is below the cost, so nothing is
	/// unlocked or logged in that case.
	/// </summary>
	void HandleCoinsButtononTouch (DeviceInput _touchInfo, GameObject _sender){
		if (selectedVehicle == Data.VehicleId.Tank)
        {
            // mostrar pantallita de cargando
			GarageManager.LoadingVideoGarage.SetActive(true);
			mainMenu.playButton.enabled = false;
			mainMenu.playButton.gameObject.GetComponent<BoxCollider>().enabled = false;

            // The play button stays disabled until one of these two callbacks restores it.
            Singleton<FyberManager>.Instance.LoadVideoReward(TankVideo, videoFailed);
        }
        else
        {
			iTween.PunchScale(_sender, new Vector3(0.2f, 0.2f, 0.2f), 0.4f);

			coinsParticles.Simulate(1f);
			coinsParticles.GetComponent<ParticleSystem>().Play();

			CostManager.LevelCost cost = manager.GetVehicleCost(selectedVehicle);

			if (Blackboard.Instance.GetCoinsCount() < cost.coinsCost){
                ShopMenu shop = FindObjectOfType(typeof(ShopMenu)) as ShopMenu;
                if (shop != null) {
                    shop.creditsStorePopup.Activate();
                }
                return;
			}

            string from = "balance";
            string item = "softcoin";
            float before = Blackboard.Instance.GetCoinsCount();

            // Logs the balance after the purchase: with 500 coins and a cost of 200 the value sent
            // is 300.
            AnalyticsManager.LlamoDesign(from + ":" + item, before - cost.coinsCost);

            float howMuch = cost.coinsCost;
            AnalyticsManager.LlamoResource(GameAnalyticsSDK.GAResourceFlowType.Sink, "softcoin", howMuch, "Unlock", selectedVehicle.ToString());

			// Recorded before unlocking so that Back keeps the new vehicle.
			unlockedVehicle = selectedVehicle;

			manager.UnlockVehicle(selectedVehicle, false);
			manager.SetVehicle(selectedVehicle);

			UpdateLockButtonState();
            if(coinsButton.gameObject.active){
			    coinsButton.gameObject.SetActiveRecursively(true);
			}

		    // Saves after the unlock and vehicle change so both are persisted together.
		    Blackboard.Instance.SaveGame();

		    UpdateVehicleData(selectedVehicle);
        }
    }
    /// <summary>
    /// Undoes the loading state set when the video was requested, then shows the no-video popup,
    /// which makes Update keep the play button's collider off.
    /// </summary>
    void videoFailed(){
        // que el menu vuelva a estar properly
		Debug.Log("videoFailed");
		GarageManager.LoadingVideoGarage.SetActive(false);
		mainMenu.playButton.enabled = true;
		mainMenu.playButton.gameObject.GetComponent<BoxCollider>().enabled = true;

		if (FyberManager.abortoVideo)
        {
			GarageManager.LoadingVideoGarage.SetActive(false);
        }
		GarageManager.popUpNoVideo.SetActive(true);
    }

	/// <summary>
	/// Called after a rewarded Tank video; each video raises the stored ContadorVideo by one until
	/// the video watched at a count of 9 unlocks the Tank.
	/// </summary>
	void TankVideo(){
        // ocultar el cargando // que el menu vuelva a estar properly
		GarageManager.LoadingVideoGarage.SetActive(false);
		mainMenu.playButton.gameObject.GetComponent<BoxCollider>().enabled = true;
		mainMenu.playButton.enabled = true;

		int contadorVideo = PlayerPrefs.GetInt("ContadorVideo");
        Debug.Log("EL CONTADOR DEL VIDEO ES:" + contadorVideo);
        // Trace: starting from 0, the countdown shows 10; after nine videos the counter is 9 and
        // shows 1; the next video takes this branch and unlocks. The counter is not changed on
        // this branch.
        if(contadorVideo == 9){

		    unlockedVehicle = selectedVehicle;

		    manager.UnlockVehicle(selectedVehicle,true);

		    manager.SetVehicle(selectedVehicle);

		    UpdateLockButtonState();

		    if (coinsButton.gameObject.active){
			    coinsButton.gameObject.SetActiveRecursively(false);
            }

		    Blackboard.Instance.SaveGame();

		    UpdateVehicleData(selectedVehicle);
        }
        else
        {
            contadorVideo += 1;
			numeroDiez = 10;
            PlayerPrefs.SetInt("ContadorVideo", contadorVideo);
        }
         
	}


	/// <summary>
	/// Same flow as the coin purchase but checked against the credits balance, opening the store
	/// popup and returning early when credits fall short.
	/// </summary>
	void HandleCreditsButtononTouch (DeviceInput _touchInfo, GameObject _sender){

		iTween.PunchScale(_sender, new Vector3(0.2f, 0.2f, 0.2f), 0.4f);

		CostManager.LevelCost cost = manager.GetVehicleCost(selectedVehicle);


		if (Blackboard.Instance.GetCreditsCount() < cost.creditsCost){
			ShopMenu shop = FindObjectOfType(typeof(ShopMenu)) as ShopMenu;
			if (shop != null) {
				shop.creditsStorePopup.Activate();
			}
			return;
		}

        float howMuch = 150;
        AnalyticsManager.LlamoResource(GameAnalyticsSDK.GAResourceFlowType.Sink, "hardcoin", howMuch, "Unlock", selectedVehicle.ToString());

		string from = "balance";
		string item = "hardcoin";
		float before = Blackboard.Instance.GetCoinsCount();

		AnalyticsManager.LlamoDesign(from + ":" + item, before - 150);

		unlockedVehicle = selectedVehicle;
		
		manager.UnlockVehicle(selectedVehicle,true);
		
		manager.SetVehicle(selectedVehicle);
		
		UpdateLockButtonState();
        if(coinsButton.gameObject.active){
		    coinsButton.gameObject.SetActiveRecursively(false);
        }
		Blackboard.Instance.SaveGame();
		
		UpdateVehicleData(selectedVehicle);

	}



	
	/// <summary>
	/// Reinstates the last owned vehicle so a locked vehicle previewed last does not stay active,
	/// then saves and swaps back to the main menu.
	/// </summary>
	void BackButtonTouch (DeviceInput _touchInfo, GameObject _sender){

		if (unlockedVehicle != Data.VehicleId.None)
        {
			manager.SetVehicle (unlockedVehicle);
        }

		Blackboard.Instance.SaveGame();

		Hide();
		mainMenu.Show();
	 	mainMenu.HideMission();
	}
	
	void OnPontiacTouch (DeviceInput _touchInfo, GameObject _sender){
		selectedVehicle = Data.VehicleId.Pontiac;
		UpdateVehicleData(selectedVehicle);
	}
	
	/// <summary>
	/// When the chosen vehicle is still locked, the main menu's mission display is hidden before
	/// the preview updates; the Pontiac handler skips this check.
	/// </summary>
	void OnVanTouch (DeviceInput _touchInfo, GameObject _sender){
		selectedVehicle = Data.VehicleId.Van;
		if(Blackboard.Instance.IsVehicleLocked(selectedVehicle))
			mainMenu.HideMission();
		UpdateVehicleData(selectedVehicle);
	}
	
	void OnJeepTouch (DeviceInput _touchInfo, GameObject _sender){
		selectedVehicle = Data.VehicleId.Jeep;
		if(Blackboard.Instance.IsVehicleLocked(selectedVehicle))
			mainMenu.HideMission();
		UpdateVehicleData(selectedVehicle);
	}

	void OnHearseTouch (DeviceInput _touchInfo, GameObject _sender){
		selectedVehicle = Data.VehicleId.Funerary;
		if(Blackboard.Instance.IsVehicleLocked(selectedVehicle))
			mainMenu.HideMission();
		UpdateVehicleData(selectedVehicle);
	}
	void OnTankTouch (DeviceInput _touchInfo, GameObject _sender){
		selectedVehicle = Data.VehicleId.Tank;
		if(Blackboard.Instance.IsVehicleLocked(selectedVehicle) )
			mainMenu.HideMission();
		UpdateVehicleData(selectedVehicle);
	}

    /// <summary>
    /// Central refresh used by every selection and purchase path: it sets the selection, the
    /// description, the purchase button, the upgrade buttons and the garage's displayed vehicle.
    /// </summary>
    public void UpdateVehicleData(Data.VehicleId vehicleId){
		
		selectedVehicle = vehicleId;

		UpdateText(vehicleId);
		
		// True when the vehicle is still locked, so the inverted value passed below means owned.
		bool alreadyBought = Blackboard.Instance.IsVehicleLocked(vehicleId); 
		
		CostManager.LevelCost cost = manager.GetVehicleCost(vehicleId);

        bool forceCoins = true;
		bool enoughCoins = cost.coinsCost <= Blackboard.Instance.GetCoinsCount();

		// Previewing an owned vehicle records it as the one Back returns to.
		if (!alreadyBought){
			unlockedVehicle = vehicleId;
		}
        coinsButtonText.text = cost.coinsCost.ToString();
        // Coin vehicles grey out the button when the balance is short; the Tank passes forceCoins,
        // so its button is never greyed, and shows the remaining video count with the credits
        // icon.
        if (vehicleId != Data.VehicleId.Tank)
        {
		    SetCoinsButton(enoughCoins, !alreadyBought, true);
		}
        else
        {
            // Aqui si es vehiculo tanke
            numeroDiez = 10;
            Debug.Log("El contador de video es: " + PlayerPrefs.GetInt("ContadorVideo").ToString());
            coinsButtonText.text = (numeroDiez - PlayerPrefs.GetInt("ContadorVideo")).ToString();
			SetCoinsButton(forceCoins, !alreadyBought, false);
        }
        // Upgrade buttons are hidden while a locked vehicle is previewed and shown for owned ones.
        if (alreadyBought) {
            iTween.StopByName(coinsButton.gameObject, null);
			mainMenu.buttonArmas.gameObject.SetActive(false);
			mainMenu.buttonFrontal.gameObject.SetActive(false);
			mainMenu.buttonLateral.gameObject.SetActive(false);
			mainMenu.buttonMejoras.gameObject.SetActive(false);
		} else {
			mainMenu.buttonArmas.gameObject.SetActive(true);
			mainMenu.buttonFrontal.gameObject.SetActive(true);
			mainMenu.buttonLateral.gameObject.SetActive(true);
			mainMenu.buttonMejoras.gameObject.SetActive(true);
		}
		// The garage shows and equips the previewed vehicle even when it is locked;
		// BackButtonTouch restores an owned one.
		manager.SetVehicle(vehicleId);
		manager.UpdatePositionSlots(vehicleId);
		manager.ActivateItemsSelected(vehicleId, true);
		
	}
	
	void SetCoinsButton( bool enoughMoney , bool alreadyBought, bool isCoins){
        if(alreadyBought){
			cocheComprado.gameObject.SetActiveRecursively(true);
            coinsButton.gameObject.SetActiveRecursively(false);
			relleno.gameObject.SetActive(false);
        }else
        {
            cocheComprado.gameObject.SetActiveRecursively(false);
            coinsButton.gameObject.SetActiveRecursively(true);

        }

		if(enoughMoney || alreadyBought) {
			coinsButton.Enable = true;
			coinsButtonIconCredits.GetComponent<MeshRenderer>().enabled = true;
			
			coinsButtonText.topColor = Color.white;
			coinsButtonText.botColor = Color.white;
			
			coinsButton.GetComponent<MeshRenderer>().enabled = true;
			coinsButton.GetComponent<BoxCollider>().enabled = true;
			relleno.gameObject.SetActive(false);
			
		}else{

			Debug.Log("no tengo CREDITS");

			coinsButtonIconCredits.GetComponent<MeshRenderer>().enabled = false;
			rellenoCredits.gameObject.SetActive(true);
			rellenoCoins.gameObject.SetActive(false);

			coinsButton.Enable = true;
			
			coinsButtonText.topColor = Color.grey;
			coinsButtonText.botColor = Color.grey;

            coinsButton.GetComponent<MeshRenderer>().enabled = false;
            coinsButton.GetComponent<BoxCollider>().enabled = false;
			relleno.gameObject.SetActive(true);
			
		}
		// These run last, so the isCoins choice of icon overrides what the branches above set for
		// the faded credits icon.
		coinsButtonIconCoins.SetActive(isCoins);
		coinsButtonIconCredits.SetActive(!isCoins);
		rellenoCredits.SetActive(!isCoins);

    }
    /// <summary>
    /// Static and filled in by Awake, so every instance shares the last lookup.
    /// </summary>
    public static SpriteButton cocheComprado;
    public static SpriteButton relleno;

	void UpdateText (Data.VehicleId vehicleId){  
		
		vehicleDescription.SetKey(Data.GetVehicleDescriptionKey(vehicleId));
	}

    Color myColor = new Color32(03, 71, 105, 255);
	/// <summary>
	/// Reads the lock state of all five vehicles from Blackboard; called on enable and after each
	/// unlock so the button icons match saved progress.
	/// </summary>
	void UpdateLockButtonState(){
        pontiacControl.Lock = Blackboard.Instance.IsVehicleLocked(Data.VehicleId.Pontiac);
        vanControl.Lock = Blackboard.Instance.IsVehicleLocked(Data.VehicleId.Van);
        jeepControl.Lock = Blackboard.Instance.IsVehicleLocked(Data.VehicleId.Jeep);
        hearseControl.Lock = Blackboard.Instance.IsVehicleLocked(Data.VehicleId.Funerary);
        tankControl.Lock = Blackboard.Instance.IsVehicleLocked(Data.VehicleId.Tank);
    }
}
