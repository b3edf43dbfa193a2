/*
 * Runs a revive offer with a timed countdown. Activate prices the revive from the arena's current
 * zombie burst, pops the panel open and starts a five-second countdown on real time. Each Update
 * lays out the HUD objects, refreshes the shop when coins or credits change, and on timeout either
 * shows the mission panel or cancels. The player can pay credits, which raises onRevive, watch a
 * reward video whose success raises onRevivalWanted, or cancel, which raises onCancel. Static
 * flags expose parts of this state to other classes.
 */
using System;
using UnityEngine;

public class ReviveMenu : MonoBehaviour
{
	public SpriteButton cancelButton;
	public SpriteButton creditsButton;
	public exSpriteFont creditsLabel;
	public BravoText messageLabel;
	public BravoText messageLabelVideo;
	public GameObject StatasMenu;
	
	public event System.Action<bool> onRevive;
	public event System.Action onCancel;
	public event System.Action onRevivalWanted;
	public BravoTextEx2D countDownLabel;
	/// <summary>
	/// Deadline in Time.realtimeSinceStartup seconds, which keeps counting while Time.timeScale is
	/// 0. Start and Activate both set it to now plus COUNTDOWN_TIME.
	/// </summary>
	private float timeCountDown;
	private const float COUNTDOWN_TIME = 5.0f;
	/// <summary>
	/// While true, Update skips the countdown; the video touch sets it, so the timeout cannot
	/// cancel while a video loads.
	/// </summary>
	private bool countDownEnd;
	
	public GameObject muestraBarra;
	public static bool flagCuenta;
	public static bool muestroJoystick;
	
	public GameObject left;
	public GameObject right;
	public GameObject mission;
	
	public SpriteButton VideoButtonRevive;
	
	public static bool pulsoButtonVideo;
	public static bool tengoParaRevivir;
	
	public static bool flagRevive;

    /// <summary>
    /// Last coin and credit counts seen. Update compares them each frame to detect a change.
    /// </summary>
    private int prevCoins = -1;
    private int prevCredits = -1;
	private ArenaMode arenaMode;
	
	public GameObject revivirAnimacion;
	public GameObject mission2;
	public GameObject leftCorner;
	public GameObject bloqueado;
	
	public void Start()
	{
		prevCoins = Blackboard.Instance.GetCoinsCount();
		prevCredits = Blackboard.Instance.GetCreditsCount();
		
		timeCountDown = Time.realtimeSinceStartup + COUNTDOWN_TIME;
		countDownEnd = false; 
		
		countDownLabel = transform.FindChild("Texts/ReviveCountDown").GetComponent<BravoTextEx2D>();
		
		muestraBarra.SetActive(false);
		
		messageLabel.gameObject.SetActive(false);
		messageLabelVideo.gameObject.SetActive(false);
		
		pulsoButtonVideo = false;
		
		Debug.Log("elvalor de cuentaTRES es : " + cuentaTres );
	}
	
	public void Activate()
	{
		flagRevive = true;
		
		// arenaMode is assigned before SetActiveRecursively(true) below, so an OnEnable triggered
		// by that activation can subscribe onRevivalWanted to it.
		arenaMode = FindObjectOfType(typeof(ArenaMode)) as ArenaMode;	
		
		this.transform.localScale = Vector3.one * 0.001f;
		this.cancelButton.Enable = true;
		this.creditsLabel.text = Blackboard.Instance.CreditsForRespawn(arenaMode.GetIdxZombieBurst()).ToString();
		// Example: with 3 credits and a cost of 5, the label turns red. With 5 or more credits it
		// stays white and tengoParaRevivir is set. The cost is checked again when the button is
		// touched.
		if(Blackboard.Instance.GetCreditsCount() < Blackboard.Instance.CreditsForRespawn(arenaMode.GetIdxZombieBurst ()) )
		{
			this.creditsLabel.topColor = Color.red;
			this.creditsLabel.botColor = Color.red;
			this.creditsButton.Enable = true;
		}
		else
		{
			this.creditsLabel.topColor = Color.white;
			this.creditsLabel.botColor = Color.white;
			this.creditsButton.Enable = true;
			tengoParaRevivir = true;
			Debug.Log("TENGO PARA REVIVIR =TRUE");
		}
		
		
		
		ShopMenu.RefreshAll();
		
		this.creditsLabel.ForceUpdateMesh(creditsLabel.meshFilter.mesh);
		
		this.gameObject.SetActiveRecursively(true);	
		iTween.ScaleTo(
			this.gameObject, 
			iTween.Hash(
				"x", 1,
				"y", 1,
				"z", 1,
				"time", 0.3f,
				"ignoretimescale", true ));
		
		if(MogaController.Instance != null)
		{			
			Cursor.Instance.Enable( true );
		}

		Hud huds = GameObject.Find("Hud").GetComponent<Hud>();
		
	
		timeCountDown = Time.realtimeSinceStartup + COUNTDOWN_TIME;
		countDownEnd = false; 
	}
	
	public void Deactivate()
	{	
		if(MogaController.Instance != null)
		{
			Cursor.Instance.Enable( false );
		}
		
		// The panel shrinks to 0.001 rather than to zero. iTween then calls Disable by name when
		// the tween completes, so renaming Disable would stop the hide.
		iTween.ScaleTo(
			this.gameObject, 
			iTween.Hash(
				"x", 0.001f,
				"y", 0.001f,
				"z", 0.001f,
				"time", 0.3f,
				"ignoretimescale", true,
				"oncompletetarget", this.gameObject,
				"oncomplete", "Disable"				));
	
		
		Hud huds = GameObject.Find("Hud").GetComponent<Hud>();
		huds.HideMissionRevive ();
		
	}
	
	public void Disable()
	{
		this.gameObject.SetActiveRecursively(false);
	}
	
	void OnEnable()
	{
		if(cancelButton != null)
		{ 
			cancelButton.onTouch += new SpriteButton.TouchHandler( HandleCancelButtononTouch );
		}
		if(creditsButton != null)
		{
			creditsButton.onTouch += new SpriteButton.TouchHandler( HandleCreditsButtononTouch );
		}
		if(VideoButtonRevive != null)
		{
			VideoButtonRevive.onTouch += new SpriteButton.TouchHandler( VideoButtonReviveonTouch );
		}
		if(arenaMode != null)
		{
			onRevivalWanted += arenaMode.OnRevivalWanted;
		}
		
		// The time-bar animation restarts each time the panel is enabled; the video touch disables
		// this Animator.
		Animator animacionRevivir = revivirAnimacion.GetComponent<Animator>();

		animacionRevivir.enabled = true;
		
		animacionRevivir.Play ("BarraTiempo");
		
		countDownEnd = false;
	}
	
	void OnDisable()
	{
		if(cancelButton != null)
		{
			cancelButton.onTouch -= new SpriteButton.TouchHandler( HandleCancelButtononTouch );
		}
		if(creditsButton != null)
		{
			creditsButton.onTouch -= new SpriteButton.TouchHandler( HandleCreditsButtononTouch );
		}
		if(VideoButtonRevive != null)
		{
			VideoButtonRevive.onTouch -= new SpriteButton.TouchHandler( VideoButtonReviveonTouch );
		}
		if(arenaMode != null)
		{
			onRevivalWanted -= arenaMode.OnRevivalWanted;
		}
	}

	
	
	void VideoButtonReviveonTouch(DeviceInput _touchInfo, GameObject button)
	{
		pulsoButtonVideo = true;
		
		Animator animacionRevivir = revivirAnimacion.GetComponent<Animator>();

		animacionRevivir.enabled = false;
		
		Hud.popUpLoadingVideo.SetActive(true);
		
		countDownEnd = true;
		
		Debug.Log("LLAMAMOS AL FYBER PARA CARGAR EL VIDEO");
		
		// Revive runs if the reward video succeeds and videoFailed runs if it does not. The
		// countdown stays stopped in the meantime.
		FyberManager.Instance.LoadVideoReward(Revive, videoFailed);
		
		AnalyticsManager.LlamoDesign("ads:video:start:VideoButtonRevive", 0f);
	}
	
	private void Revive()
	{
		Debug.Log("HA ENTRADO EN EL METODO REVIVE");
		ShopMenu.RefreshAll();
		
		this.Deactivate();
		// Time scale is restored before onRevivalWanted so play resumes at normal speed. The event
		// is raised without a null check and relies on the subscription made in OnEnable.
		Time.timeScale = 1;	
		
		onRevivalWanted();
		
		Debug.Log("HA LLAMADO AL METODO REVIVAL WANTED");
		
		this.gameObject.SetActiveRecursively(false);
		
		left.SetActive(true);
		right.SetActive(true);
	}
	
	private void videoFailed()
	{
		
		Hud.popUpLoadingVideo.SetActive(false);
		
		Debug.Log("HA ENTRADO EN EL VIDEO FAILED");
		
		// A failed video falls back to the cancel path, then shows ArenaMode's no-video pop-up.
		HandleCancelButtononTouch(null, null);
		
		ArenaMode.popUpNoVideo.SetActive(true);
		
		
	}
	
	void HandleCancelButtononTouch(DeviceInput _touchInfo, GameObject button)
	{
		if( onCancel != null )
		{
			onCancel();
		}
	}
	
	void HandleCreditsButtononTouch(DeviceInput _touchInfo, GameObject button)
	{
		ArenaMode arena = FindObjectOfType(typeof(ArenaMode)) as ArenaMode;
		Hud huds = FindObjectOfType(typeof(Hud)) as Hud;
		
		// Credits are checked again at touch time, so a low balance only logs. The panel hides
		// only after onRevive(true) has been raised.
		if( onRevive != null && Blackboard.Instance.GetCreditsCount() >= Blackboard.Instance.CreditsForRespawn(arena.GetIdxZombieBurst()))
		{
			onRevive(true);
			this.gameObject.SetActiveRecursively(false);
			left.SetActive(true);
			right.SetActive(true);
		}
		else
		{
			Debug.Log("no tengo para revivir");
		}
		Debug.Log ("pulso revivir");
	}
	
	void HandleCoinsButtononTouch(DeviceInput _touchInfo, GameObject button)
	{
		if( onRevive != null )
		{
			onRevive(false);
		}
		
		this.gameObject.SetActiveRecursively( false );
	}
	public void Update()
	{
		// Both branches run every frame and differ only in the video button. Before a video touch
		// the button is shown and bloqueado is hidden; after one, the button's collider is turned
		// off and bloqueado is shown.
		if(pulsoButtonVideo == false)
		{
			muestraBarra.SetActive(true);
			left.SetActive(false);
			right.SetActive(false);
			mission.SetActive(false);
			
			messageLabel.gameObject.SetActive(false);
			
			messageLabelVideo.gameObject.SetActive(true);
			messageLabelVideo.UpdateScale();
		
			VideoButtonRevive.gameObject.SetActive(true);
			
			creditsButton.gameObject.SetActive(true);
			bloqueado.SetActive(false);
		}
		if(pulsoButtonVideo == true)
		{
			muestraBarra.SetActive(true);
			left.SetActive(false);
			right.SetActive(false);
			mission.SetActive(false);
			
			messageLabel.gameObject.SetActive(false);
			
			messageLabelVideo.gameObject.SetActive(true);
			messageLabelVideo.UpdateScale();
			
			VideoButtonRevive.gameObject.GetComponent<BoxCollider>().enabled = false;
			
			creditsButton.gameObject.SetActive(true);
			bloqueado.SetActive(true);
		}
		
		// muestroJoystick overrides, in the same frame, the hiding of left and right done above.
		if(muestroJoystick)
		{
			left.SetActive(true);
			right.SetActive(true);
		}
		
		if(StatsMenu.hasFinished == false)
		{
			mission.SetActive(false);
		}
		
		if( MogaController.Instance != null &&
			MogaController.Instance.wasKeyPressed(MogaController.Keys.BACK) )
		{
			HandleCancelButtononTouch(null, null);
		}
		
		// Si ha habido algún cambio en las monedas o los créditos, refrescamos los datos en la tienda del garage
		if( prevCoins != Blackboard.Instance.GetCoinsCount() ||
			prevCredits != Blackboard.Instance.GetCreditsCount() )
		{
			prevCoins = Blackboard.Instance.GetCoinsCount();
			prevCredits = Blackboard.Instance.GetCreditsCount();
			ShopMenu.RefreshAll();
		}

		// Actualizamos el countdown
		if(countDownEnd==false)
		{
			// On timeout, a fully accomplished mission hides this panel and plays the stars
			// animation on mission2; otherwise the timeout acts like the cancel button.
			if( Time.realtimeSinceStartup >= timeCountDown)
			{

				if( Blackboard.Instance.Mission.AllObjectivesRulesAcomplished(true) ){
					this.gameObject.SetActive(false);
					mission2.SetActive(true);
					mission2.GetComponentInChildren<Animator>().Play("StarsMissionAni");
					leftCorner.gameObject.SetActive(false);
			
				}else{
					HandleCancelButtononTouch(null, null);
				}
		
			}
			else
			{
				// Remaining seconds are truncated: with 4.7 left the label shows "4", and it reads
				// "0" during the final second.
				countDownLabel.SetText( ( (int) (timeCountDown - Time.realtimeSinceStartup) ).ToString() );
				flagCuenta = true;
			}	
		}
	}
	
	
	/// <summary>
	/// Shared by every instance; ReinicioContador cycles it through 0 to 3.
	/// </summary>
	public static int cuentaTres = 1; 
	
	
	public void ReinicioContador()
	{
		// Example: 2 becomes 3 and stays. 3 becomes 4, which exceeds 3 and wraps to 0, so 4 is
		// never kept.
		cuentaTres++;
		Debug.Log("elvalor de cuentaTRES es : " + cuentaTres );
		
		if(cuentaTres>3)
		{
			cuentaTres = 0;
		}
	}
}
