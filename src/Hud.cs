/*
 * Drives the in-game heads-up display of a Unity arena level. Each frame it rolls the score
 * counter, pulses and recolors the hit-combo counter, flickers the low-ammo warning and toggles
 * joysticks and the Facebook highscore button. The modal menus (pause, stats, revive, unlock,
 * info) are wired up by subscribing to their events in OnEnable and unsubscribing in OnDisable.
 * Play is frozen and resumed through Time.timeScale as those menus open and close. Level end runs
 * through ShowLevelStats, which records scores in Blackboard, saves and opens the stats menu.
 * Revival runs through ShowReviveMenu and OnReviveYes/OnReviveNo, which charge the player and
 * raise onRevivalWanted or onRevivalRejected.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Awake and Start dereference most inspector fields (hitCounter, the menus, whiteFade,
/// damageFlash, ammoWarning, recompensaMision) without null checks, so they must all be assigned.
/// Scene objects named "LoadingVideo" and "HudCamera" must also exist.
/// </summary>
public class Hud : MonoBehaviour
{
    #region Serialized Variables
    /// <summary>
    /// Also the divisor of the pulse progress in Update, so it must stay nonzero.
    /// </summary>
    const float SCALE_TIME = 0.5f; // counter scale effect time
    /// <summary>
    /// At 50 or more hits timerScale grows by this amount, and bigTimerScale adds it once more. The
    /// pulse therefore peaks at the initial scale plus 0.2 on each axis.
    /// </summary>
    const float MAX_SCALE_INCREMENT = 0.1f; // maximum scale increment
    /// <summary>
    /// Divisor of the blend progress in Update, so it must stay nonzero.
    /// </summary>
    const float TIME_TO_BLEND_COLOR = 0.5f; // counter color blend time
    
    public GameObject topFrame;
    public GameObject killCounterFrame;

	public BravoTextEx2D message;

    public exSpriteFont scoreCounter;
    public exSpriteFont hitCounter;

    public JoystickControl joystickLeft;
    public JoystickControl joystickRight;

    public ProgressiveBar ammoBar;
    public ProgressiveBar healthBar;

    public exSprite NivelVida;
    public SpriteButton pauseButton;
	public PauseMenu pauseMenu;
    public StatsMenu statsMenu;
    public ReviveMenu reviveMenu;
	public UnlockMenu unlockMenu;
	public PopUpInformation infoMenu;

    public GameObject ammoWarning;

    public GameObject whiteFade;
    public GameObject damageFlash;
    /// <summary>
    /// Static, so it is shared by every Hud. Each Awake reassigns it by name and hides it.
    /// </summary>
    public static GameObject popUpLoadingVideo; 
    public float damageFlashSpeed = 10.0f;
    public GameObject nuevaPuntuacionMaxima;

    public exSpriteFont labelScore;
    public exSpriteFont labelZombies;
    public exSpriteFont labelMoney;
    public GameObject recompensaMision;
    public GameObject mission1;
    /// <summary>
    /// String form of the wave last passed to SetNewCurrentWave. It is empty until the first call.
    /// </summary>
    public static string oleada2 = "";

    public SpriteButton facebookSendHighscoreButton;
    public PopUpCredits creditsStorePopup;
    public PopUpLoading loadingPopup;
    public PopUpInformation informationPopup;
    #endregion

    #region Other Variables
    /// <summary>
    /// Set only by ShowLevelStats. Update reads it to decide whether the Facebook highscore button
    /// may be shown.
    /// </summary>
    private bool canSendNewHighscore = false;
    private Vector3 posHitTracker;
    private Vector3 velPosHitTracker;
    private Vector3 initialHitCounterScale; // hitCounter inital scale
    private Vector3 timerScale;
    /// <summary>
    /// Scale the hit counter jumps to when a hit registers. Update then lerps it back down to
    /// timerScale.
    /// </summary>
    private Vector3 bigTimerScale;
    /// <summary>
    /// Counts down from SCALE_TIME. While it is above zero, Update animates the hit counter scale.
    /// </summary>
    private float scaleTimer; // scale effect timer
    private float timeToBlend = 0f; // timer for color blending
    /// <summary>
    /// The score the display is heading for. Update moves currentScore up toward it and prints the
    /// truncated value.
    /// </summary>
    private float targetScore;
    private int targetScoreInt;
    private float currentScore;
    private int hitCount;

    private Color currentTopColor;
    private Color currentBotColor;

    private Color targetTopColor;
    private Color targetBotColor;

    /// <summary>
    /// As shown, all four are white, so Lerp between any pair yields white and the combo color
    /// blend stays white.
    /// </summary>
    private static Color topMin = Color.white;
    private static Color topMax = Color.white;
    private static Color botMin = Color.white;
    private static Color botMax = Color.white;

    /// <summary>
    /// Alpha of the damage flash material read in Awake. DamageFlash restores it before every new
    /// fade.
    /// </summary>
    private float initalAlphaColor;
    private Renderer damageFlashRenderer;

    private bool ammoWarningEnabled = false;
    /// <summary>
    /// Seconds left until the warning toggles again. Zero means it toggles on the next Update.
    /// </summary>
    private float ammoTimer = 0.0f;

    private HitTracker hitTracker;
    /// <summary>
    /// True while the pause menu is open. It is set in PauseEnter and cleared in PauseExit.
    /// </summary>
    public static bool booleanaCaida = false;
    /// <summary>
    /// Static, so it outlives scene loads. That is why Awake resets it to false.
    /// </summary>
    public static bool isPauseEnabled;
    private bool isMessageActive = false;

	private Camera cam;	// Orthographic camera to use for screen-space positioning
	public BravoTextEx2D labelCurrentWave; // Label that holds the current wave text
	public BravoTextEx2D labelHighScore; // Label that holds the highscore label text

	[HideInInspector] 
	public ArenaMode arenaMode; // High Link to the ArenaMode script

    #endregion
    public static bool salgoPause = false;

    #region Public Methods

    /// <summary>
    /// Raised by OnReviveYes only once the player can afford the revive, and before the cost is
    /// deducted.
    /// </summary>
    public event Action onRevivalWanted;
    /// <summary>
    /// Raised by OnReviveNo before the revive menu closes.
    /// </summary>
    public event Action onRevivalRejected;

    /// <summary>
    /// True from ShowMessage until HideMessage runs, including the whole tween delay.
    /// </summary>
    public bool
    IsMessageActive
    {
        get { return isMessageActive; }
    }

    public int
    TargetScoreInt
    {
        get { return targetScoreInt; }
    }

    /// <summary>
    /// Write-only shortcut that forwards the value to healthBar.setAt.
    /// </summary>
    public float
    SetHealthBarAt
    {
        set
        {
            healthBar.setAt(value);
        }
    }

    public float
    SetAmmoBarAt
    {
        set
        {
            ammoBar.setAt(value);
        }
    }

	/// <summary>
	/// Reports wave progression to analytics, using the number currently printed on scoreCounter.
	/// For wave 3 it sends Complete for "2" and then Start for "3". Wave 1 sends no Complete, and
	/// sends Start only when Checkpoint.usoCheckPoint is set; that flag is then cleared so it fires
	/// once. int.Parse throws if the counter text is not an integer. The value read is the animated
	/// display, which can lag behind targetScore.
	/// </summary>
	public void
	SetNewCurrentWave( int _wave )
	{
		string nombreArena = Application.loadedLevelName;
		int score = int.Parse (scoreCounter.text);


		if (_wave != 1)
		{
			string oleada = (_wave - 1).ToString ();
			AnalyticsManager.LlamoProgression(GameAnalyticsSDK.GAProgressionStatus.Complete, nombreArena, oleada, score);
			Debug.Log("Hemmos llamado a la analitica de terminar oleada nºoleada: " + oleada);
		}

		// The label text is set and its mesh rebuilt before oleada2 changes.
		labelCurrentWave.SetText( _wave.ToString() );
		labelCurrentWave.UpdateMesh();
		oleada2 = _wave.ToString();
		if (oleada2 != "1")
		{
			AnalyticsManager.LlamoProgression(GameAnalyticsSDK.GAProgressionStatus.Start, nombreArena, oleada2, score);
			Debug.Log("Hemos llamado a la analitica de empezar oleada nºoleada: " + oleada2);
		}
		else
			if (Checkpoint.usoCheckPoint == true)
			{
				AnalyticsManager.LlamoProgression(GameAnalyticsSDK.GAProgressionStatus.Start, nombreArena, oleada2, score); //aqui se llama al analuitics es el sitio exacto 
				Checkpoint.usoCheckPoint = false;
			}

		
	}

	/// <summary>
	/// Writes the number into the highscore label and rebuilds its mesh. Nothing is stored here.
	/// </summary>
	public void
	SetNewHighscore( int _newHighscore )
	{
		labelHighScore.SetText(_newHighscore.ToString());
		labelHighScore.UpdateMesh();
	}
    #endregion
    #region Unity Callback methods
    /// <summary>
    /// The hit counter's scale is cached before anything changes it, because ShowHitCounter and
    /// SetHitCounter compute every later scale from initialHitCounterScale. The first pulse size is
    /// the initial scale plus 0.05.
    /// </summary>
    void
    Awake()
    {
        isPauseEnabled = false;
        isMessageActive = false;
        initialHitCounterScale = hitCounter.transform.localScale;
        timerScale = initialHitCounterScale;
        bigTimerScale = timerScale + (Vector3.one * 0.05f);
        currentTopColor = topMin;
        currentBotColor = botMin;
        targetTopColor = currentTopColor;
        targetBotColor = currentBotColor;
        hitCounter.topColor = currentTopColor;
        hitCounter.botColor = currentBotColor;

		pauseMenu.Deactivate();
        statsMenu.Deactivate();
        reviveMenu.Disable();
		unlockMenu.Deactivate();
		infoMenu.Deactivate();

		if(message != null)
			message.gameObject.SetActiveRecursively(false);
        // Hide also turns the ammo warning off through EnableAmmoWarning(false).
        Hide();

        whiteFade.active = false;

        damageFlash.active = false;
        damageFlashRenderer = damageFlash.GetComponent<Renderer>();
        // Read once here, so later changes to the material's starting alpha are not picked up.
        initalAlphaColor = damageFlashRenderer.material.color.a;

        ammoWarning.active = false;
        ammoWarningEnabled = false;
        canSendNewHighscore = false;
        // GameObject.Find only returns active objects, so "LoadingVideo" must be active when Awake
        // runs. It is hidden immediately after.
        popUpLoadingVideo = GameObject.Find("LoadingVideo");
        popUpLoadingVideo.SetActive(false);

        
        
    }

    /// <summary>
    /// Runs after Awake and OnEnable. It finds the HitTracker and ArenaMode that LateUpdate,
    /// ShowLevelStats and OnReviveYes depend on.
    /// </summary>
    void
    Start()
    {
        recompensaMision.SetActive(false);
        nuevaPuntuacionMaxima.SetActive(false);
        hitTracker = FindObjectOfType(typeof(HitTracker)) as HitTracker;
		arenaMode = FindObjectOfType(typeof(ArenaMode)) as ArenaMode;

        // Activated for a moment so GetComponentInChildren, which skips inactive children by
        // default, can find the MeshRenderer. The flash is deactivated again after the scale is
        // applied, and its scale is multiplied by fixed per-axis factors.
        damageFlash.SetActiveRecursively(true);
        // convert damageFlash to screenspace
        MeshRenderer _mesh = damageFlash.GetComponentInChildren<MeshRenderer>();
        cam = GameObject.Find("HudCamera").GetComponentInChildren<Camera>();
        Vector3 p1 = cam.WorldToScreenPoint(_mesh.bounds.min);
        Vector3 p2 = cam.WorldToScreenPoint(_mesh.bounds.max);
        float width = p2.x - p1.x;
        float height = p2.y - p1.y;
        float xRat = Screen.width / width;
        float yRat = Screen.height / height;
        damageFlash.transform.localScale = new Vector3(damageFlash.transform.localScale.x * 717.79f,
                                                       damageFlash.transform.localScale.y * 8724.296f,
                                                       damageFlash.transform.localScale.z * 545.4778f);
        damageFlash.SetActiveRecursively(false);
        creditsStorePopup.gameObject.SetActiveRecursively(false);
        loadingPopup.gameObject.SetActiveRecursively(false);
        informationPopup.gameObject.SetActiveRecursively(false);
        facebookSendHighscoreButton.gameObject.SetActiveRecursively(false);

        // On small screens both joysticks are enlarged by a factor of 1.45.
        if (Blackboard.IsScreenSmall())
        {
            joystickLeft.Scale(1.45f);
            joystickRight.Scale(1.45f);
        }

        // Labels are looked up here instead of being assigned in the editor
        labelCurrentWave = GameObject.Find("labelCurrentWave").GetComponent<BravoTextEx2D>();
        labelHighScore = GameObject.Find("labelHighScore").GetComponent<BravoTextEx2D>();

		// Burst index 0 shows as wave 1, so a fresh arena reports no Complete event.
		SetNewCurrentWave( (arenaMode.GetIdxZombieBurst() + 1) );			//El nivel actual es el indice en el que esta + 1

		SetNewHighscore(Blackboard.Instance.GetAlwaysHighScore());
    }

    /// <summary>
    /// Every += here is matched by a -= in OnDisable. Disabling and re-enabling the HUD therefore
    /// never leaves duplicate handlers. Each source is null-checked, so missing menus are simply
    /// not wired.
    /// </summary>
    void
    OnEnable()
    {
        if (pauseButton != null)
            pauseButton.onTouch += OnTouchPauseButton;

        if (infoMenu != null)
            infoMenu.onExit += OnInfoExit;

		if (pauseMenu != null)
		{
			pauseMenu.onContinue += OnPauseContinue;
			pauseMenu.onExit += OnPauseExit;
			pauseMenu.onRetry += OnPauseRetry;
		}

        if(statsMenu != null)
        {
            statsMenu.onContinue += OnStatsContinue;
            statsMenu.onRetry += OnStatsRetry;
        }

        if (reviveMenu != null)
        {
            reviveMenu.onRevive += OnReviveYes;
            reviveMenu.onCancel += OnReviveNo;
        }

        if (facebookSendHighscoreButton != null)
            facebookSendHighscoreButton.onTouch += SendHighScoreToFB;

        if (creditsStorePopup != null)
        {
            creditsStorePopup.onPurchase += OnProductPurchased;
            creditsStorePopup.onChange += OnProductChanged;
        }

        if(Blackboard.Instance != null)
        {
            Blackboard.Instance.onProductPurchased += OnStorePurchaseSuccess;
            Blackboard.Instance.onProductPurchasedFailed += OnStorePurchaseFailed;
            Blackboard.Instance.onProductPurchasedCancelled += OnStorePurchaseCancelled;
        }
    }
    /// <summary>
    /// Mirrors OnEnable exactly. Removing a handler that was never added is harmless for C# events.
    /// </summary>
    void
    OnDisable()
    {
        if (pauseButton != null)
            pauseButton.onTouch -= OnTouchPauseButton;

        if (infoMenu != null)
            infoMenu.onExit -= OnInfoExit;

		if (pauseMenu != null)
		{
			pauseMenu.onContinue -= OnPauseContinue;
			pauseMenu.onExit -= OnPauseExit;
			pauseMenu.onRetry -= OnPauseRetry;
		}

        if (statsMenu != null)
        {
            statsMenu.onContinue -= OnStatsContinue;
            statsMenu.onRetry -= OnStatsRetry;
        }

        if (reviveMenu != null)
        {
            reviveMenu.onRevive -= OnReviveYes;
            reviveMenu.onCancel -= OnReviveNo;
        }

        if (facebookSendHighscoreButton != null)
            facebookSendHighscoreButton.onTouch -= SendHighScoreToFB;

        if (creditsStorePopup != null)
        {
            creditsStorePopup.onPurchase -= OnProductPurchased;
            creditsStorePopup.onChange -= OnProductChanged;
        }

        if(Blackboard.Instance != null)
        {
            Blackboard.Instance.onProductPurchased -= OnStorePurchaseSuccess;
            Blackboard.Instance.onProductPurchasedFailed -= OnStorePurchaseFailed;
            Blackboard.Instance.onProductPurchasedCancelled -= OnStorePurchaseCancelled;
        }
    }

    #endregion

    #region Pause Menu
	/// <summary>
	/// Called by OnReviveYes when the player cannot afford a revive. It only hides the revive
	/// mission panel.
	/// </summary>
	public void ActivateBuys()
	{
        HideMissionRevive();
	}
    #endregion

	/// <summary>
	/// A change of state resets the timer to zero, so Update toggles the warning on the very next
	/// frame. Turning the warning off hides it at once. Turning it on leaves visibility to the
	/// flicker loop in Update.
	/// </summary>
	public void
	EnableAmmoWarning( bool show )
	{
		if ( ammoWarningEnabled != show )
		{
			ammoTimer = 0.0f;
			ammoWarningEnabled = show;
		}
			
		if( !show )
		{
			ammoWarning.active = false;
		}
	}

    #region Update
    void 
    Update()
    {
		// Escape opens the pause menu only outside game over and the revive screen. A second
		// Escape closes it. The early return skips the rest of this frame's HUD updates.
		if(Input.GetKeyDown(KeyCode.Escape) && !isPauseEnabled && !ArenaMode.flagGameOver && !ReviveMenu.flagRevive )
		{
            Debug.Log("FUNIONA EL BOTON atras");
			PauseEnter();
			return;
		}
		else if(Input.GetKeyDown(KeyCode.Escape) && isPauseEnabled)
		{
			PauseExit();
			isPauseEnabled = false;
			return;
		}

        // Only show Facebook highscore button when stats menu is up.
        if(statsMenu.enabled && Time.timeScale <= 0.0f && facebookSendHighscoreButton != null)
        {
            // If the button is enabled but the player doesn't have the internet or logged in facebook 
            // take it off.
            if(facebookSendHighscoreButton.gameObject.active)
            {
                // Any one failed condition hides the button: no new highscore, no connection, or
                // no Facebook profile.
                if(!canSendNewHighscore
                   || !NetworkStatus.Instance.HasConnection
                   || Blackboard.Instance.FacebookWrapper.GetPlayerProfile() == null)
                {
                    facebookSendHighscoreButton.gameObject.SetActiveRecursively(false);
                }
            }
            // If the button is not enabled, enable it if we have a new highscore, we have internet
            // and we are logged in facebook.
            else if(!facebookSendHighscoreButton.gameObject.active
               && NetworkStatus.Instance.HasConnection
               && canSendNewHighscore
               && Blackboard.Instance.FacebookWrapper.GetPlayerProfile() != null)
            {
                facebookSendHighscoreButton.gameObject.SetActiveRecursively(true);
            }
        }
        else if (!statsMenu.enabled)
        {
            if (facebookSendHighscoreButton.enabled)
            {
                facebookSendHighscoreButton.gameObject.SetActiveRecursively(false);
            }
        }

        //Update Controller Status
        // if controller is connected, hide the joysticks
        if (MogaController.Instance != null)
        {
            joystickLeft.gameObject.SetActiveRecursively(false);
            joystickRight.gameObject.SetActiveRecursively(false);
        }
        else if (pauseButton != null && pauseButton.gameObject.activeSelf)
        {
            // Only while the HUD is up: Hide and the pause take the pause button down.
            joystickLeft.gameObject.SetActiveRecursively(true);
            joystickRight.gameObject.SetActiveRecursively(true);

        }


        // ammo warning flicker
        if( ammoWarningEnabled )
        {
            // The timer is clamped at zero so the equality test below can fire. Each toggle rearms
            // it to 0.15 s, making one full blink 0.3 s.
            ammoTimer -= Time.deltaTime;
            ammoTimer = ( ammoTimer < 0.0f ) ? 0.0f : ammoTimer;

            if (ammoTimer == 0.0f)
            {
                if (ammoWarning.active)
                {
                    ammoWarning.active = false;
                }
                else
                {
                    ammoWarning.active = true;
                }

                ammoTimer = 0.15f;
            }
        }

        // add point effect
        if (scoreCounter != null && currentScore < targetScore)
        {
            // The counter climbs at a speed equal to the remaining gap per second, but at least
            // 100 per second, so it eases in and still finishes. From 0 toward 1000 at dt 0.016 it
            // adds 16. With a gap of 50 it adds 100 × 0.016 = 1.6. The clamp below prevents
            // overshoot. A lower target is never shown, because this branch runs only while
            // currentScore < targetScore.
            float _min = targetScore - currentScore;
            _min = _min < 100 ? 100 : _min;
            currentScore += _min * Time.deltaTime;
            currentScore = currentScore > targetScore ? targetScore : currentScore;
            scoreCounter.text = ((int) currentScore).ToString();
            // Setting text alone does not rebuild the sprite-font mesh.
            scoreCounter.ForceUpdateMesh( scoreCounter.meshFilter.mesh );
        }

        // effect for hit counter
        if (scaleTimer > 0)
        {
            // Progress runs from 0 at bigTimerScale to 1 at timerScale. With scaleTimer at 0.25
            // the progress is (0.5 − 0.25) / 0.5 = 0.5, halfway back down.
            scaleTimer -= Time.deltaTime;
            scaleTimer = (scaleTimer < 0) ? 0 : scaleTimer;
            hitCounter.transform.localScale = Vector3.Lerp(bigTimerScale, timerScale, (SCALE_TIME - scaleTimer) / SCALE_TIME);
        }

        if (timeToBlend > 0f)
        {
            timeToBlend -= Time.deltaTime;
            timeToBlend = (timeToBlend < 0f) ? 0f : timeToBlend;
            // Each frame lerps from the color already moved last frame, so the blend approaches
            // the target faster than linearly. When the timer hits zero, _t becomes 1 and the
            // color lands exactly on the target.
            float _t = 1f - (timeToBlend / TIME_TO_BLEND_COLOR);
            currentTopColor = Color.Lerp(currentTopColor, targetTopColor, _t);
            currentBotColor = Color.Lerp(currentBotColor, targetBotColor, _t);
            hitCounter.topColor = currentTopColor;
            hitCounter.botColor = currentBotColor;
        }
    }

    /// <summary>
    /// hitTracker comes from Start, so a scene without a HitTracker throws here every frame.
    /// </summary>
    void
    LateUpdate()
    {
        if (hitTracker.comboTimer > 0)
        {
            Vector3 _pos = cam.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(posHitTracker));
        }
    }
    #endregion

    #region Score/Counter quick setup

    /// <summary>
    /// Only stores the target. Update animates the on-screen number toward it over the following
    /// frames.
    /// </summary>
    public void
    SetScore( int score )
    {
        targetScore = score;
        targetScoreInt = score;

        
    }

    public bool
    HitCounterIsShown()
    {
        return killCounterFrame.activeSelf;
    }


    /// <summary>
    /// Resets scale and color instantly. A running scaleTimer or timeToBlend still rewrites them on
    /// later frames.
    /// </summary>
    public void
    ShowHitCounter( bool show )
    {
        killCounterFrame.SetActiveRecursively( show );
        hitCounter.transform.localScale = initialHitCounterScale;
        currentTopColor = topMin;
        currentBotColor = botMin;
        hitCounter.topColor = currentTopColor;
        hitCounter.botColor = currentBotColor;
    }

    /// <summary>
    /// The combo strength is hits / 50, capped at 1. For 25 hits _sc is 0.5: timerScale becomes the
    /// initial scale plus 0.05, the pulse starts from plus 0.15, and the target color is the
    /// midpoint of the min/max colors. Both timers restart, so each new hit restarts the pulse and
    /// the blend.
    /// </summary>
    public void
    SetHitCounter(int hits, Vector3 _pos, Vector3 _ref )
    {
        velPosHitTracker = Vector3.up * 1.8f;
        hitCounter.text = "x" + hits.ToString();
        scaleTimer = SCALE_TIME;
        float _sc = hits / 50f;
        _sc = _sc > 1 ? 1 : _sc;
        timerScale = initialHitCounterScale + Vector3.one * _sc * MAX_SCALE_INCREMENT;
        bigTimerScale = timerScale + Vector3.one * MAX_SCALE_INCREMENT;
        targetTopColor = Color.Lerp(topMin, topMax, _sc);
        targetBotColor = Color.Lerp(botMin, botMax, _sc);
        timeToBlend = TIME_TO_BLEND_COLOR;
        hitCounter.ForceUpdateMesh( hitCounter.meshFilter.mesh );
    }

    /// <summary>
    /// Takes down the kill counter, joysticks and pause button, and stops the ammo warning. Show
    /// restores only the joysticks and pause button.
    /// </summary>
    public void
    Hide()
    {
        if ( killCounterFrame != null )
        {
            killCounterFrame.SetActiveRecursively(false);
        }

        if ( joystickLeft.isActiveAndEnabled )
        {
            joystickLeft.gameObject.SetActiveRecursively( false );
        }

        if ( joystickRight.isActiveAndEnabled )
        {
            joystickRight.gameObject.SetActiveRecursively( false );
        }

        if( pauseButton != null )
            pauseButton.gameObject.SetActiveRecursively(false);

		EnableAmmoWarning( false );
    }

    /// <summary>
    /// Reactivates the controls Hide removed, except the kill counter frame and the ammo warning.
    /// Update then keeps the joysticks in step with the controller state.
    /// </summary>
    public void
    Show()
    {

        if ( joystickLeft != null )
        {
            joystickLeft.gameObject.SetActiveRecursively( true );
        }
        if ( joystickRight != null )
        {
            joystickRight.gameObject.SetActiveRecursively( true );
        }

        if( pauseButton != null )
            pauseButton.gameObject.SetActiveRecursively(true);
    }

    /// <summary>
    /// The message starts at local y 60, rises to y 80 over _time, and a second tween starting at
    /// _time + 1 calls HideMessage when it finishes. With _time 0.5 the message is hidden at about
    /// 2.0 s. The ignoretimescale variant lets this run while Time.timeScale is 0. Tags and values
    /// are substituted only when both arrays are given.
    /// </summary>
    public void
    ShowMessage( string _textKey, float _time, bool _ignoreTime = false, float _delay = 0.0f, string[] _tags = null, string[] _values = null )
    {
		if(message != null)
		{
            Debug.Log("muestro la mejor puntuacion" + Blackboard.Instance.GetAlwaysHighScore());

            isMessageActive = true;
			
			if(_tags != null && _values != null)
				message.SetKey(_textKey, _tags, _values);
			else
				message.SetKey(_textKey);

            message.transform.localPosition = new Vector3( 0.0f, 60.0f, 151.0f );
			message.gameObject.SetActiveRecursively(true);

            if (_ignoreTime)
            {
                iTween.MoveTo(message.gameObject, iTween.Hash("x", 0, "y", 80, "islocal", true, "time", _time, "ignoretimescale", true));
                iTween.MoveTo(message.gameObject, iTween.Hash("x", 0, "y", 80, "islocal", true, "delay", (_time + 1.0f), "time", _time, "ignoretimescale", true, "oncompletetarget", gameObject, "oncomplete", "HideMessage"));
            }
            else
            {
                iTween.MoveTo(message.gameObject, iTween.Hash("x", 0, "y", 80, "islocal", true, "time", _time));
                iTween.MoveTo(message.gameObject, iTween.Hash("x", 0, "y", 80, "islocal", true, "delay", (_time + 1.0f), "time", _time, "oncompletetarget", gameObject, "oncomplete", "HideMessage"));
            }
                
		}
    }

	/// <summary>
	/// Also reached by name through the iTween oncomplete callback in ShowMessage, so its name and
	/// public access matter.
	/// </summary>
	public void
	HideMessage()
	{
		if(message != null)
		{
			message.gameObject.SetActiveRecursively(false);
            isMessageActive = false;
		}
	}

    /// <summary>
    /// The fade is skipped while a fade is already showing. FadeFrom runs from full alpha to the
    /// object's own alpha over 0.75 s, then HideWhiteFade is called by name.
    /// </summary>
    public void
    ShowWhiteFade()
    {
        if(whiteFade != null && !whiteFade.active)
        {
            whiteFade.active = true;
            iTween.FadeFrom(whiteFade, iTween.Hash("alpha", 1.0f, "time", 0.75f, "oncompletetarget", gameObject, "oncomplete", "HideWhiteFade"));
        }
    }

    /// <summary>
    /// This and the four methods below forward straight to statsMenu.
    /// </summary>
    public void ShowMissionRevive()
    {
        statsMenu.ShowMissionRevive();
    }

    public void ShowMission()
    {
        statsMenu.ShowMission();
    }

    public void ShowMissionComplete()
    {
        statsMenu.ShowMissionComplete();
    }

    public void HideMission()
    {
        statsMenu.HideMission();
    }

    public void HideMissionRevive()
    {
        statsMenu.HideMissionRevive();
    }

    public void
    HideWhiteFade()
    {
        if(whiteFade != null)
            whiteFade.active = false;
    }

    /// <summary>
    /// Credits are TotalScore × 0.012, truncated; for example 10000 points gives 120. The all-time
    /// record, scenario best and weekly record are each checked separately, leaderboards are
    /// uploaded, and SaveGame runs after every update so one save captures them all. Time freezes
    /// before the stats menu opens. OnStatsContinue and OnStatsRetry later restore it.
    /// </summary>
    public void
    ShowLevelStats()
    {

        if(Blackboard.Instance.GetCurrentGameMode() == GameState.GameMode.Tutorial)
        {
            Blackboard.Instance.IncrementTutorialPlay();
        }

        int creditsGained = (int)(hitTracker.TotalScore * 0.012f);

        // True only when the score beats the stored all-time record. That also arms the Facebook
        // button through canSendNewHighscore.
        if (Blackboard.Instance.TrySetNewAlwaysHighScore(hitTracker.TotalScore))
        {
            //Play animation

            nuevaPuntuacionMaxima.SetActive(true);
            Debug.Log("NUEVA ----MEJOR----PUNTUACION");

            canSendNewHighscore = true;
            if (facebookSendHighscoreButton != null)
                facebookSendHighscoreButton.gameObject.SetActiveRecursively(true);

			SetNewHighscore (hitTracker.TotalScore);
        }
        else
        {
            nuevaPuntuacionMaxima.SetActive(false);
            canSendNewHighscore = false;
        }

        statsMenu.SetScoreCounter(StatsMenu.CounterId.ScoreCounter, hitTracker.TotalScore);
        Debug.Log("el contador de puntos es ---------------: " + hitTracker.TotalScore);
        statsMenu.SetScoreCounter(StatsMenu.CounterId.ZombieCounter, hitTracker.TotalZombiesKilled);
        statsMenu.SetScoreCounter(StatsMenu.CounterId.MoneyCounter, creditsGained);

        int _point = 50;
        for (; _point < creditsGained; _point *= 2);

        // The scenario best is written only when strictly exceeded.
        if (Blackboard.Instance.GetScenarioBestScore(Blackboard.Instance.CurrentScenario) < hitTracker.TotalScore)
        {
            Blackboard.Instance.SetScenarioBestScore(Blackboard.Instance.CurrentScenario, hitTracker.TotalScore);
        }

        // A weekly record is also posted through the Facebook wrapper.
        if (Blackboard.Instance.TrySetNewWeeklyHighScore(hitTracker.TotalScore)) {
            Blackboard.Instance.FacebookWrapper.PostScore(hitTracker.TotalScore);
        }
		


		//Send new highscore to leaderboards
		Blackboard.Instance.UploadLeaderboardScores();

        Blackboard.Instance.SaveGame();
        Time.timeScale = 0.0f;
        statsMenu.Activate();
    }

    /// <summary>
    /// Freezes play and hides topFrame while the revive menu is open. OnReviveYes shows topFrame
    /// again; OnReviveNo does not.
    /// </summary>
    public void
    ShowReviveMenu()
    {
        Time.timeScale = 0.0f;
        //Stop stealing focus from ReviveMenu.
        topFrame.SetActive(false);
        reviveMenu.Activate();
    }

    public void
    TogglePause()
    {
        if (isPauseEnabled == false)
            PauseEnter();
        else
            PauseExit();
    }

    /// <summary>
    /// The guard makes repeated calls harmless. Pausing freezes time, hides the pause button and
    /// top frame, opens the menu and plays the mission panel animation.
    /// </summary>
    void
    PauseEnter()
    {
        
        if (isPauseEnabled == false)
        {
            
            booleanaCaida = true;
            Debug.Log("pause");
            isPauseEnabled = true;
            Time.timeScale = 0.0f;
			pauseButton.gameObject.SetActive(false);
			topFrame.SetActive(false);
        
			pauseMenu.Activate();
            ShowMission();
            mission1.GetComponent<Animator>().Play("MissionAni");
         
        }
    }

    /// <summary>
    /// Undoes PauseEnter in reverse and always restores Time.timeScale to 1, whatever it was
    /// before.
    /// </summary>
    void
    PauseExit()
    {
        if (isPauseEnabled == true)
        {
            booleanaCaida = false;
			pauseButton.gameObject.SetActive(true);
            mission1.GetComponent<Animator>().Play("MissionAni2");
            topFrame.SetActive(true);
            pauseMenu.Deactivate();

            
            Time.timeScale = 1.0f;
            isPauseEnabled = false;
            HideMission();
        }
    }

    #endregion
    #region Input Callbacks
    public void
    OnTouchPauseButton( DeviceInput _touchInfo, GameObject _sender )
    {
        PauseEnter();
    }

	public void
	OnPauseContinue()
	{
		PauseExit();
	}

	/// <summary>
	/// PauseExit runs before LoadGarage so the static pause flags are cleared and time runs again.
	/// Static fields and Time.timeScale survive a scene load. In the tutorial, the play counter is
	/// incremented and saved first.
	/// </summary>
	public void
	OnPauseExit()
	{
        if (Blackboard.Instance.GetCurrentGameMode() == GameState.GameMode.Tutorial)
        {
            Blackboard.Instance.IncrementTutorialPlay();
            Blackboard.Instance.SaveGame();
        }
        PauseExit();
		Blackboard.Instance.LoadGarage();
        
	}

    /// <summary>
    /// Reloads the current scenario after unpausing.
    /// </summary>
    public void
    OnPauseRetry()
    {
        PauseExit();
        Blackboard.Instance.LoadScenario(Blackboard.Instance.CurrentScenario);
    }

    /// <summary>
    /// The stats menu was opened with time frozen, so time is restored before loading the garage.
    /// </summary>
    public void
    OnStatsContinue()
    {

        OffersBinding.Close();

        if (Blackboard.Instance.GetCurrentGameMode() == GameState.GameMode.Tutorial)
        {
            Blackboard.Instance.IncrementTutorialPlay();
            Blackboard.Instance.SaveGame();
        }

        statsMenu.Deactivate();
        Time.timeScale = 1.0f;
        Blackboard.Instance.LoadGarage();

    }

    /// <summary>
    /// The tutorial increment is persisted by the SaveGame call that follows.
    /// </summary>
    public void
    OnStatsRetry()
    {
        if (Blackboard.Instance.GetCurrentGameMode() == GameState.GameMode.Tutorial)
        {
            Blackboard.Instance.IncrementTutorialPlay();
        }

        statsMenu.Deactivate();
        Time.timeScale = 1.0f;
        Blackboard.Instance.SaveGame();
        Blackboard.Instance.LoadScenario(Blackboard.Instance.CurrentScenario);
    }

    /// <summary>
    /// withCredits chooses the credit balance, otherwise the coin balance. The cost is
    /// CreditsForRespawn of the current burst index in both cases, and a balance equal to the cost
    /// is enough. With a cost of 5 and 3 in hand, _tenerificanca is set, the buy prompt shows, and
    /// the revive menu stays open with time frozen. Otherwise the revival event fires, the cost is
    /// deducted, the revive counter increases and the game is saved.
    /// </summary>
    public void
    OnReviveYes(bool withCredits)
    {
		bool _tenerificanca = false;

        if (withCredits)
        {
            if (Blackboard.Instance.CreditsForRespawn(arenaMode.GetIdxZombieBurst()) > Blackboard.Instance.GetCreditsCount())
            {
                _tenerificanca = true;
				ActivateBuys();
            }
            else
            {
                if (onRevivalWanted != null)
                    onRevivalWanted();

                //descontar dinero
                Blackboard.Instance.DecreaseCreditsCount(Blackboard.Instance.CreditsForRespawn(arenaMode.GetIdxZombieBurst()));


                // The resource-sink analytics event is sent only on the credit path, and only when
                // ReviveMenu.tengoParaRevivir is true.
                if (ReviveMenu.tengoParaRevivir == true)
                {
                    float numeroGemasFloat = Blackboard.Instance.CreditsForRespawn(arenaMode.GetIdxZombieBurst());
                    AnalyticsManager.LlamoResource(GameAnalyticsSDK.GAResourceFlowType.Sink, "hardcoin", numeroGemasFloat, "Consumable", "ItemPickupPart");
                    Debug.Log("el numero de gemas para revivir es : " + Blackboard.Instance.CreditsForRespawn(arenaMode.GetIdxZombieBurst()).ToString());
                }

                Blackboard.Instance.IncreaseRevives();

				Blackboard.Instance.SaveGame();
            }
        }
        else
        {
            if (Blackboard.Instance.CreditsForRespawn(arenaMode.GetIdxZombieBurst()) > Blackboard.Instance.GetCoinsCount())
            {
                _tenerificanca = true;
				ActivateBuys();
            }
            else
            {
                if (onRevivalWanted != null)
                    onRevivalWanted();

                //descontar dinero
                Blackboard.Instance.DecreaseCoinsCount(Blackboard.Instance.CreditsForRespawn(arenaMode.GetIdxZombieBurst()));
                Blackboard.Instance.IncreaseRevives();

				Blackboard.Instance.SaveGame();
            }
        }

        //Metido por si sale un PopUp de que no hay suficiente dinero...
        if (_tenerificanca == false)
        {
            // After a paid revive the shop is refreshed, topFrame hidden by ShowReviveMenu comes
            // back, the menu closes and play resumes.
            ShopMenu.RefreshAll();
            topFrame.SetActive(true);
            reviveMenu.Deactivate();

            Time.timeScale = 1.0f;
        }            
    }

    /// <summary>
    /// Time stays frozen and topFrame stays hidden. Whatever handles onRevivalRejected carries on
    /// from here.
    /// </summary>
    public void
    OnReviveNo()
    {
        if (onRevivalRejected != null)
            onRevivalRejected();
        reviveMenu.Deactivate();
        Time.timeScale = 0.0f;
    }

    /// <summary>
    /// The loading popup stays up until one of the Blackboard store callbacks below closes it.
    /// </summary>
    void
    OnProductPurchased()
    {
        loadingPopup.Activate("PURCHASE_LOADING_TITLE","PURCHASE_LOADING_MESSAGE",null);
    }


    /// <summary>
    /// Unlike the failure handlers, this one null-checks both popups before using them.
    /// </summary>
    void
    OnStorePurchaseSuccess()
    {
        if(loadingPopup != null)
        {
            loadingPopup.Deactivate();
        }

        ShopMenu.RefreshAll();

        if(informationPopup != null)
        {
            informationPopup.Activate("PURCHASE_SUCCESS_TITLE","PURCHASE_SUCCESS_MESSAGE",true, null);
        }
    }

    void
    OnStorePurchaseFailed()
    {
        loadingPopup.Deactivate();
        informationPopup.Activate("PURCHASE_FAIL_TITLE", "PURCHASE_FAIL_MESSAGE", true, null);
    }

    /// <summary>
    /// A cancel shows the same failure texts as a failed purchase.
    /// </summary>
    void
    OnStorePurchaseCancelled()
    {
        loadingPopup.Deactivate();
        informationPopup.Activate("PURCHASE_FAIL_TITLE", "PURCHASE_FAIL_MESSAGE", true, null);
    }

    void
    OnProductChanged()
    {
        ShopMenu.RefreshAll();
    }

    #endregion
    
    #region Information Menu

    /// <summary>
    /// Time is frozen only when not already paused, and OnInfoExit resumes only under the same
    /// condition. The pause menu's own freeze is therefore left intact.
    /// </summary>
    public void
    ShowInfoMenu()
    {
		infoMenu.Activate("CONTROLLER_DISCONNECTED_TITLE","CONTROLLER_DISCONNECTED_MESSAGE",false, null);

        if (!isPauseEnabled)
        {
            Time.timeScale = 0.0f;
        }
    }

    public void
    OnInfoExit()
    {
        if (!isPauseEnabled)
        {
            Time.timeScale = 1.0f;
        }
    }

	public void
	ShowItemUnlockMenu(Data.Id itemId)
	{
		unlockMenu.Activate(itemId);
	}

	/// <summary>
	/// Uses the object's own active flag, not whether it is active in the hierarchy.
	/// </summary>
	public bool
	IsShowingUnlockMenu()
	{
		return unlockMenu.gameObject.active;
	}

    #endregion
    #region Facebook callback

    /// <summary>
    /// The localized post replaces [USER] and [SCORE] with the profile name and the stored all-time
    /// high score. The button is hidden afterwards even with no profile. Update may show it again
    /// while canSendNewHighscore stays true.
    /// </summary>
    private void SendHighScoreToFB(DeviceInput _touchInfo, GameObject _sender)
    {
        
        FacebookWrapper.Profile _profile = Blackboard.Instance.FacebookWrapper.GetPlayerProfile();
        if (_profile != null)
        {
            string _name = _profile.name;

            string _message = LocalizationManager.getInstance().GetText("FACEBOOK_HIGHSCORE_POST_MESSAGE", new string[] { "[USER]", "[SCORE]" }, new string[] { _name, string.Empty + Blackboard.Instance.GetAlwaysHighScore() });

            FacebookPost.Post("RIP Rally",
                               _message,
                               "http://games.example/FacebookGameImages/RIP_Rally_Facebook_HighScore_Post.png",
                               "RIP Rally - " + _message,
                               "https://itunes.apple.com/gb/app/r.i.p.-rally/id592351242?mt=8&uo=4",
                               "https://itunes.apple.com/gb/app/r.i.p.-rally/id592351242?mt=8&uo=4");
        }

        if (facebookSendHighscoreButton != null)
            facebookSendHighscoreButton.gameObject.SetActiveRecursively(false);
    }

    #endregion

    /// <summary>
    /// A new hit restarts the flash from full alpha instead of stacking a second fade.
    /// </summary>
    public void
    DamageFlash()
    {
        // The chain is started by name, so stopping it by name ends a flash already fading.
        StopCoroutine("DamageFlashMaterialChanger");

        // Reset the initial alpha before starting the fade
        Color _c = damageFlashRenderer.material.color;
        _c.a = initalAlphaColor;
        damageFlashRenderer.material.color = _c;

        damageFlash.active = true;
        StartCoroutine("DamageFlashMaterialChanger");
    }

    /// <summary>
    /// Each step waits for the end of the frame and moves alpha toward 0 by the fraction deltaTime
    /// × damageFlashSpeed. At speed 10 and dt 0.016, alpha 0.8 becomes 0.672. Below 0.05 the flash
    /// is hidden. Otherwise the next step starts by name, so DamageFlash's StopCoroutine can find
    /// it. With Time.timeScale at 0, deltaTime is 0 and the flash stays visible until time resumes.
    /// </summary>
    IEnumerator DamageFlashMaterialChanger()
    {
        yield return new WaitForEndOfFrame();
        Color _tmp = damageFlashRenderer.material.color;
        _tmp.a = Mathf.Lerp(_tmp.a, 0.0f, Time.deltaTime * damageFlashSpeed);
        damageFlashRenderer.material.color = _tmp;

        if (damageFlashRenderer.material.color.a < 0.05)
        {
            damageFlash.active = false;
        }
        else
        {
            StartCoroutine("DamageFlashMaterialChanger");
        }
    }

}
