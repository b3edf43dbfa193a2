/*
 * Drives the end-of-run stats screen. Activate shows it, sets the money counter at once and sends
 * analytics. Update then counts the other counters up toward their targets one after another until
 * hasFinished, unless the mission panel can show its garage button. Update also keeps the continue
 * button's collider off while a video popup is open, and every MAX_TIME_INCREASE seconds it
 * matches the offline and Facebook login panels to the network state. Touch handlers subscribed in
 * OnEnable finish the counting, start a rewarded video that doubles money, log into Facebook or
 * raise onContinue. continueButton, hasFinished and missionProgressMenu are static, so every
 * instance shares them.
 */
using UnityEngine;
using System;
using GameAnalyticsSDK;

public class StatsMenu : MonoBehaviour {
	private SpriteButton facebookLoginButton;
	private Transform facebookLogin;
	/// <summary>
	/// Serves two uses: the number of seconds the target-proportional speed term takes to fill a
	/// counter, and the interval between connection checks in Update.
	/// </summary>
	private const float MAX_TIME_INCREASE=2.5f;
	private const int MIN_SCORE_INCREASE=100;
	public const float TIME_BASE_FRAME = 0.1f;
	public static ToggleSpriteButton continueButton;
	public MeshButton windowButton;
	private exSpriteFont coinsLoginFacebookFirstTime;
	private float previousTime;
	private int counterIndex;
	public static bool hasFinished;
	public static MissionProgressMenu missionProgressMenu;
	private GameObject offline;
	private float timeCheckConnection;
	private GameObject objStats;
	public event Action onContinue;
	public event Action onRetry;
  	public SpriteButton videoDuplica;
  	public GameObject animatorVideo;
  	public exSpriteFont cantidadDuplicaLabel;
  	public exSpriteFont coinsLabel; // El sol de la parte de arriba
	public exSpriteFont labelScoreNuevo; // El label que pondrá si es un nuevo record
  	public GameObject leftCorner;
	public static AdmobMelriDex admob;
	private int contadorVideos;
	public static int[] FRAME_TIME={1,2,1,0,0,0,0,0};

	public static bool pulsoDuplica=false; // Esto es para saber si hemos pulsado en duplicar o no
	public static int soloUnaVez=0; // Utilizado para poner y actualizar la cantidad ganada
	public static bool noActivoShop=false; // Utilizado para actualizar cuando llamemos a la tienda

	public exSpriteFont ZombiesLabelNuevo;

	private HitTracker hitTracker;

	/// <summary>
	/// Indexed by (int)CounterId, so entries must follow that order and there must be at least
	/// three; index 2 is the money counter that Activate fills at once.
	/// </summary>
	public Counter[] counter;

	public void ShowMissionComplete () {
		// Unity's overloaded == treats a destroyed component as null, so this lookup also rebinds
		// the shared static after the menu that set it has been destroyed.
		if (missionProgressMenu == null) {
			missionProgressMenu = transform.FindChild("MissionProgress").gameObject.GetComponent<MissionProgressMenu>();
		}
		if (missionProgressMenu != null) {
			missionProgressMenu.ShowMissionComplete();
		}
	}

	public void ShowMission () {
		if (missionProgressMenu == null) {
			missionProgressMenu = transform.FindChild("MissionProgress").gameObject.GetComponent<MissionProgressMenu>();
		}
		if (missionProgressMenu != null) {
			missionProgressMenu.ShowOnlyMission();
		}
	}

	public void ShowMissionGameOver () {
		Vector3 gameOverPosition = new Vector3(170.8f, -956.5f, -120.01f);
		if (missionProgressMenu == null) {
			missionProgressMenu = transform.FindChild("MissionProgress").gameObject.GetComponent<MissionProgressMenu>();
		}
		if (missionProgressMenu != null) {
			missionProgressMenu.ShowOnlyMission();
		}
		missionProgressMenu.transform.position = gameOverPosition;
	}

	public void HideMission () {
		if (missionProgressMenu == null) {
			missionProgressMenu = transform.FindChild("MissionProgress").gameObject.GetComponent<MissionProgressMenu>();
		}
		if (missionProgressMenu != null) {
			missionProgressMenu.HideOnlyMission();
		}
	}

	public void ShowMissionRevive () {
		if (missionProgressMenu == null) {
			missionProgressMenu = transform.FindChild("MissionProgress").gameObject.GetComponent<MissionProgressMenu>();
		}
		if (missionProgressMenu != null) {
			missionProgressMenu.ShowOnlyMission();
		}
	}

	public void HideMissionRevive () {
		if (missionProgressMenu == null) {
			missionProgressMenu = transform.FindChild("MissionProgress").gameObject.GetComponent<MissionProgressMenu>();
		}
		if (missionProgressMenu != null) {
			missionProgressMenu.HideOnlyMission();
			if (Blackboard.IsScreenSmall()) {
				// Adding (-1000 - y) sets local y to exactly -1000 and keeps x and z; for example,
				// y = 200 moves by -1200.
				missionProgressMenu.transform.localPosition += Vector3.up * (-1000f - missionProgressMenu.transform.localPosition.y);
			} else {
				missionProgressMenu.transform.localPosition += Vector3.up * (-1000f - missionProgressMenu.transform.localPosition.y);
			}
		}
	}
	   
	/// <summary>
	/// Each FindChild result is dereferenced directly, so these children must exist. The continue
	/// button is looked up only while the shared static is still null.
	/// </summary>
	void Awake() {
				
		admob = GameObject.Find ("AdsLibsAdmob").GetComponent<AdmobMelriDex> ();

		missionProgressMenu = transform.FindChild("MissionProgress").gameObject.GetComponent<MissionProgressMenu>();
		offline=transform.FindChild("OffLine").gameObject;
		
		facebookLogin = transform.FindChild("FacebookFirstTime");
		coinsLoginFacebookFirstTime= transform.FindChild("FacebookFirstTime/Cash").gameObject.GetComponent<exSpriteFont>();
		coinsLoginFacebookFirstTime.text="500";
		facebookLoginButton=facebookLogin.FindChild("Button").GetComponent<SpriteButton>();
		objStats=transform.FindChild("Stats").gameObject;
    	if (continueButton == null) {
      		continueButton = transform.FindChild ("MenuFrameBottom/ContinueButton").GetComponent<ToggleSpriteButton> ();
    	}
	}
	
	// Use this for initialization

	void Start () { 
		hitTracker = FindObjectOfType(typeof(HitTracker)) as HitTracker;		
		counterIndex = 0;	
		// Because the check time starts at now, Update's first connection check runs on its first
		// qualifying frame.
		timeCheckConnection=Time.realtimeSinceStartup;

	}
	
	/// <summary>
	/// Sets only the target; Update animates currentValue toward it.
	/// </summary>
	public void SetScoreCounter (CounterId _counter, int _value){
		counter[(int)_counter].targetValue=_value;
			
	}
	
	public void Activate () {
		// Resetting previousTime keeps the first counting frame's delta from covering the whole
		// time the menu was hidden.
		previousTime = Time.realtimeSinceStartup;
		gameObject.SetActiveRecursively(true);
        leftCorner.SetActive(false);
		Debug.Log ("hemos quitado la doble puntuacion");
    	if (continueButton == null) {
      		continueButton = transform.FindChild ("MenuFrameBottom/ContinueButton").GetComponent<ToggleSpriteButton> ();
    	}
    	continueButton.Enable = true;
		for (int i = 0; i < counter.Length; i++) {
			// Counter 2 (MoneyCounter) jumps straight to its target. It is reported as a failed
			// progression for the loaded level and wave, plus a softcoin source. The other
			// counters only redraw their meshes.
			if (i == 2) {
				counter[i].label.text = counter[i].targetValue.ToString ();
				counter[i].currentValue = counter[i].targetValue;

				string name = Application.loadedLevelName;
				string wave_2 = Hud.oleada2.ToString ();
				int score = int.Parse (counter[i].currentValue.ToString ());
				AnalyticsManager.LlamoProgression( GAProgressionStatus.Fail,name,wave_2,score);
				float source = counter[i].currentValue;

				AnalyticsManager.LlamoResource( GAResourceFlowType.Source,"softcoin",source,"Game","null");
			} else {
				counter [i].label.ForceUpdateMesh (counter [i].label.meshFilter.mesh);
			}
		}
		// Restarting from counter 0 with hasFinished cleared lets Update count every counter
		// again.
		hasFinished = false;
		counterIndex = 0;
        if (Blackboard.Instance.GetCurrentGameMode() == GameState.GameMode.Tutorial) {
			continueButton.gameObject.SetActiveRecursively(true);
        } else {
			missionProgressMenu.ShowMissionComplete();
			continueButton.gameObject.SetActiveRecursively(false);
        }
		if(MogaController.Instance!=null){
			Cursor.Instance.Enable(true);
		}
		if(offline==null)
			offline=transform.FindChild("OffLine").gameObject;
		if(offline!=null && NetworkStatus.HasConnectionHard())
			offline.gameObject.SetActiveRecursively(false);
		// The offline and login panels are set here only when the mission panel cannot show its
		// garage button. Offline hides the login prompt; online shows it if CanShowLoginButton
		// allows.
		if (!missionProgressMenu.CanShowGarageButton()){
			if(!NetworkStatus.HasConnectionHard()){
				offline.gameObject.SetActiveRecursively(true);
				facebookLogin.gameObject.SetActiveRecursively(false);
			}
			else{
				offline.gameObject.SetActiveRecursively(false);
				facebookLogin.gameObject.SetActiveRecursively(CanShowLoginButton());
			}
		}
	}

	public void Deactivate () {
		if(MogaController.Instance!=null){
			Cursor.Instance.Enable(false);
		}
		// Looks these up when they are missing, so the login panel can still be hidden.
		if(facebookLogin==null){
			facebookLogin = transform.FindChild("FacebookFirstTime");
			if(coinsLoginFacebookFirstTime==null)
				coinsLoginFacebookFirstTime= transform.FindChild("FacebookFirstTime/Cash").gameObject.GetComponent<exSpriteFont>();
			coinsLoginFacebookFirstTime.text="500";
			facebookLoginButton=facebookLogin.FindChild("Button").GetComponent<SpriteButton>();
		}
		facebookLogin.gameObject.SetActiveRecursively(false);
		if(offline==null)
			offline=transform.FindChild("OffLine").gameObject;
		if(offline!=null)
			offline.gameObject.SetActiveRecursively(false);
		gameObject.SetActiveRecursively(false);
	} 
	
	/// <summary>
	/// True only when neither Blackboard nor the Facebook wrapper reports a login, no player
	/// profile is loaded, and the network reports a connection.
	/// </summary>
	public bool CanShowLoginButton(){
		return (!Blackboard.Instance.HasLoggedIntoFacebook() && NetworkStatus.Instance.HasConnection && Blackboard.Instance.FacebookWrapper.GetPlayerProfile() ==null && !Blackboard.Instance.FacebookWrapper.IsLoggedIn);
	}
	
	public void Update () {
		
		// While the no-video or loading-video popup is active, the continue button's collider
		// stays off so it cannot be touched. It comes back on once both popups close.
		if (ArenaMode.popUpNoVideo.activeSelf || Hud.popUpLoadingVideo.activeSelf) {
			Debug.Log ("esta activado el popup");
			continueButton.gameObject.GetComponent<BoxCollider> ().enabled = false;
		} else {
			continueButton.gameObject.GetComponent<BoxCollider> ().enabled = true;
		}
		ZombiesLabelNuevo.text = hitTracker.TotalZombiesKilled.ToString ();
    	if (Blackboard.Instance.GetCurrentGameMode() == GameState.GameMode.Tutorial) {
		  	videoDuplica.gameObject.SetActive(false);
    	}
		//if we cant show the missions info we should count the amount of money
		if (!missionProgressMenu.CanShowGarageButton() && !hasFinished){
			// The delta uses realtimeSinceStartup, so counting runs even when Time.timeScale is 0.
			float deltaTime = Time.realtimeSinceStartup - previousTime;
			previousTime = Time.realtimeSinceStartup;
			Counter currentCounter = counter[counterIndex];
			// Each frame adds 1, plus 100 per second, plus target/2.5 per second. For example,
			// target 500 at 0.02 s per frame adds 1 + 2 + 4 = 7; the next line then clamps the
			// value to the target.
			currentCounter.currentValue += 1 + 100 * deltaTime + deltaTime * currentCounter.targetValue / MAX_TIME_INCREASE;
			currentCounter.currentValue = currentCounter.currentValue > currentCounter.targetValue ? currentCounter.targetValue : currentCounter.currentValue;
			currentCounter.label.text = ((int)currentCounter.currentValue).ToString();
			currentCounter.label.ForceUpdateMesh(currentCounter.label.meshFilter.mesh);

			labelScoreNuevo.text = Blackboard.Instance.GetAlwaysHighScore ().ToString ();
			labelScoreNuevo.ForceUpdateMesh (labelScoreNuevo.meshFilter.mesh);
			// The clamp assigns the target exactly, so this equality ends the counter. The index
			// then moves on, and hasFinished is set after the last counter.
			if (currentCounter.currentValue == currentCounter.targetValue) {
				counterIndex++;
				if (counterIndex >= counter.Length) {
					hasFinished = true;
				}
			}
		}
		if(missionProgressMenu!=null && missionProgressMenu.gameObject!=null){
			if(objStats.activeSelf){
			    // Runs at most once every MAX_TIME_INCREASE seconds, and only while the stats
			    // panel is active.
			    if (Time.realtimeSinceStartup >= timeCheckConnection) {
					timeCheckConnection=Time.realtimeSinceStartup+MAX_TIME_INCREASE;
					// XOR is true only when the panel's state disagrees with the wanted one
					// (visible when offline), so the hierarchy is toggled only on a change.
					if(offline.gameObject.active ^ !NetworkStatus.Instance.HasConnection){
						offline.gameObject.SetActiveRecursively(!NetworkStatus.Instance.HasConnection);
					}
					// Same mismatch check, applied to the login prompt.
					if(facebookLogin.gameObject.activeSelf ^ CanShowLoginButton()){
						facebookLogin.gameObject.SetActiveRecursively(CanShowLoginButton());
					}
				}
			}	
						continueButton.gameObject.SetActiveRecursively(true);

		}

	}
	
	/// <summary>
	/// Writes every target to its label without animating. Setting hasFinished stops Update's
	/// counting branch.
	/// </summary>
	private void Finish () {
		for (int i = 0; i < counter.Length; i++) {
			Counter currentCounter = counter[i];
			currentCounter.label.text = currentCounter.targetValue.ToString();
			currentCounter.label.ForceUpdateMesh(currentCounter.label.meshFilter.mesh);
		}
		hasFinished = true;
	}
	
	/// <summary>
	/// Serializable so the label can be assigned in the Inspector; the values are hidden there
	/// because they are set at run time.
	/// </summary>
	[Serializable]
	public class Counter {
		public exSpriteFont label;
		[HideInInspector]
		public float currentValue;
		[HideInInspector]
		public int targetValue;
	}

	public enum CounterId {
		ZombieCounter,
		ScoreCounter,
		MoneyCounter
	}
	
	/// <summary>
	/// Each enable/disable pair adds and removes the same handlers; buttons that were not found are
	/// skipped.
	/// </summary>
	private void OnEnable () {
		if (facebookLoginButton != null) {
			facebookLoginButton.onTouch += HandleFacebookLoginButtononTouch;
		}
	    if (continueButton != null) {
	      continueButton.onTouch += ContinueOnTouch;
	    }
	    if (windowButton != null) {
	      windowButton.onTouch += WindowButtonOnTouch;
	    }
    	if (videoDuplica != null) {
     	  	videoDuplica.onTouch += VideoDuplica_onTouch;
    	 }
	}
	
	private void OnDisable () {
		if (facebookLoginButton != null) {
			facebookLoginButton.onTouch -= HandleFacebookLoginButtononTouch;
		}
	    if (continueButton != null) {
	      continueButton.onTouch -= ContinueOnTouch;
	    }
	    if (windowButton != null) {
	      windowButton.onTouch -= WindowButtonOnTouch;
	    }
    	if(videoDuplica != null) {
      		videoDuplica.onTouch -= VideoDuplica_onTouch;
      	}
	}
	/// <summary>
	/// Holds the static videoFailed so it can be passed as a callback to the video request.
	/// </summary>
	public Action ActionVideoFailed = videoFailed;
	//Funcion estatica que se llama en caso de que el video falle
	public static void videoFailed(){
		Hud.popUpLoadingVideo.SetActive (false);
		continueButton.GetComponent<BoxCollider> ().enabled = false;
		Debug.Log ("HA FALLADO");
		ArenaMode.popUpNoVideo.SetActive (true);
	}
	/// <summary>
	/// Hides the double button, shows the loading popup and requests a rewarded video, passing
	/// refrescoStatsMenu and ActionVideoFailed as its two callbacks. pulsoDuplica records the
	/// press.
	/// </summary>
	private void VideoDuplica_onTouch(DeviceInput _touchInfo, GameObject _sender) {
		videoDuplica.gameObject.SetActive(false); 
		Hud.popUpLoadingVideo.SetActive (true);
		Singleton<FyberManager>.Instance.LoadVideoReward( refrescoStatsMenu,ActionVideoFailed);
		continueButton.GetComponent<BoxCollider> ().enabled = false; // Quitamos el collider de continue button para que no puedan pasarse
		pulsoDuplica = true;
	}
	
	private void refrescoStatsMenu(){
		
		int newMoney;
		
		// For example, 10000 points give 120 after truncation.
		newMoney=(int)((hitTracker.TotalScore)*0.012f); // Dinero obtenido por la puntuacion
		Debug.Log ("Dinero Ganado previo al duplicar" + newMoney);
		
		if(cantidadDuplicaLabel!=null){
			Debug.Log ("Cambio el label de la animacion");
			// The animation label shows twice this amount, while the coin count rises by newMoney.
			cantidadDuplicaLabel.text = (newMoney*2).ToString();
			cantidadDuplicaLabel.ForceUpdateMesh(cantidadDuplicaLabel.meshFilter.mesh);
       	}		
		Debug.Log ("Activamos la animacion...");
       	animatorVideo.SetActive(true);
       	Blackboard.Instance.IncreaseCoinsCount(newMoney); 
       	if(coinsLabel!=null){
       		Debug.Log ("Actualizamos el label de arriba");
       		coinsLabel.text = Blackboard.Instance.GetCoinsCount().ToString();
       		coinsLabel.UpdateMesh(coinsLabel.meshFilter.mesh);
       	}
	}
	private void HandleFacebookLoginButtononTouch (DeviceInput _touchInfo, GameObject _sender) {
		if (!Blackboard.Instance.FacebookWrapper.IsLoggedIn) {
			Blackboard.Instance.FacebookWrapper.Login();
		}
	}
	
	private void WindowButtonOnTouch (DeviceInput _touchInfo, GameObject button) {
	    if (!hasFinished) {
	        Finish();
	    }
	}

	/// <summary>
	/// Sets AdmobMelriDex.vengoSplash and caches an interstitial before raising onContinue, if
	/// anything subscribed.
	/// </summary>
	private void ContinueOnTouch (DeviceInput _touchInfo, GameObject button) {
		continueButton.Enable = false;
	    AdmobMelriDex.vengoSplash = true;
		admob.CacheInterstitial ();
		Debug.Log ("venimos del gameOver ");
		noActivoShop = false; // si hemos pulsado en continue significa que no venimos de la tienda
	    if (onContinue != null) {
	      onContinue();
	    }
	}
	
	private void RetryOnTouch (DeviceInput _touchInfo, GameObject button) {
	    continueButton.Enable = false;
	    if (onRetry != null) {
	      onRetry();
	    }
	}
	
}
