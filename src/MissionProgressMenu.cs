/*
 * Runs a mission results panel: it shows the current mission's three objectives, marks those
 * finished one by one on a timer, pays the reward for a fully accomplished mission, replaces it
 * with a new one, saves, and offers a paid skip. Update drives a state machine: once
 * Time.realtimeSinceStartup reaches timeNextUpdate (set by Timer), it runs the step for the
 * current state, then picks the next state and delay. Because real time is used, the sequence
 * keeps running while the game's timeScale is zero. Activate, ShowMissionComplete and the touch
 * handlers restart it by calling Reset and choosing a starting state. ShowOnlyMission instead sets
 * onlyMission, which makes Update refresh the objectives once and skip the state machine. Mission
 * data, coins and saving all go through Blackboard.Instance.
 */
using UnityEngine;

public class MissionProgressMenu : MonoBehaviour
{
    /// <summary>
    /// Declaration order matters: CanShowGarageButton tests state &gt; Show_Skip, which only End
    /// satisfies.
    /// </summary>
    public enum States
    {
        Show_Title,
        Show_Objectives,
        Mark_Obj0,
        Mark_Obj1,
        Mark_Obj2,
        Show_Acomplish,
        Show_Reward,
        Waitting,
        Show_NewMission,
        ShowNew_Obj0,
        ShowNew_Obj1,
        ShowNew_Obj2,
        Show_Skip,
        End
    }
    /// <summary>
    /// The skip price starts at MIN, rises by INCREMENT for each accomplished mission, and is
    /// capped at MAX.
    /// </summary>
    public const int MIN_PRICE_COINS_SKIP_MISSION = 50;
    public const int MAX_PRICE_COINS_SKIP_MISSION = 200;
    public const int INCREMENT_COINS_SKIP_MISSION = 10;

	public BravoTextEx2D labelCurrentMission;
	public BravoTextEx2D labelMissionAcomplished;
	public BravoTextEx2D labelNewMission;
    public BravoTextEx2D  labelReward;
	
	// Objectives
	public GameObject  objectives;
	public BravoTextEx2D[] objectiveLabel;
	public ToggleSpriteButton[]  objectiveAcomplish;

	
	// Rewards
	public GameObject  reward;
    public GameObject rewardComplete;
	public BravoTextEx2D  rewardTitle;
    public exSpriteFont rewardAmount;
    public exSpriteFont rewardAmountComplete;

    // botones nuevo menu
    public  ToggleSpriteButton ContinueGameOver;
    public  SpriteButton DuplicarMision;

	public SpriteButton newMissionButton;
	public BravoTextEx2D priceNewMission;
	public SpriteButton nextMissionButton;

    public MeshButton backgroundButton;

    public GameObject mission1;
	
	// Game Over
	public GameObject misiones2;
	public GameObject stats;
	public GameObject menuFrameCenter;
	public GameObject menuFrameBot;
	public GameObject userResources;
	public exSpriteFont labelScoreNuevo;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public StatsMenu statsMenu;
    Hud hud;
    HitTracker hitTracker;
    public GameObject x2;
	
	/// <summary>
	/// The step Update runs next, once timeNextUpdate has passed.
	/// </summary>
	[HideInInspector] public States state;
	
	/// <summary>
	/// One-shot flag that Update clears in onlyMission mode after refreshing the objectives.
	/// </summary>
	bool   refreshObjectives;
	/// <summary>
	/// A Time.realtimeSinceStartup timestamp; the state machine does nothing until it is reached.
	/// </summary>
	float  timeNextUpdate;
	
	/// <summary>
	/// When true, Update skips the state machine. ShowOnlyMission and HideOnlyMission set it;
	/// ShowMissionComplete clears it.
	/// </summary>
	bool   onlyMission;
	/// <summary>
	/// Set when the game has been saved during this run, so Show_Skip does not save a second time.
	/// Reset and the onlyMission refresh clear it.
	/// </summary>
	bool   savedGame;
	
	/// <summary>
	/// Example: 0 missions gives 50, and 7 missions gives 50 + 70 = 120. From 15 missions on, 50 +
	/// 150 reaches the 200 cap.
	/// </summary>
	public static int PriceCoinsSkipMission ()
	{
	    return System.Math.Min (MAX_PRICE_COINS_SKIP_MISSION, MIN_PRICE_COINS_SKIP_MISSION + (int) (Blackboard.Instance.GetNumberMissionsAcomplished () * INCREMENT_COINS_SKIP_MISSION));
	}
	
	/// <summary>
	/// True in the static onlyMission view, or once the sequence has reached End.
	/// </summary>
	public bool CanShowGarageButton ()
	{
		return onlyMission || state > States.Show_Skip;
	}
	
	/// <summary>
	/// Does nothing when there is no mission. The timer is not reset here, so Show_Title runs as
	/// soon as the previous timeNextUpdate has passed. The label shows the mission in progress:
	/// with 3 accomplished it reads "#4".
	/// </summary>
	public void ShowMissionComplete ()
	{
		if (Blackboard.Instance.Mission == null) {
				return;
		}
		refreshObjectives = true;
		onlyMission = false;
		Reset ();
		state = States.Show_Title;
		labelCurrentMission.gameObject.SetActiveRecursively (true);
		labelCurrentMission.SetText (LocalizationManager.getInstance ().GetText ("MENU_MISSION_CURRENT_MISSION") + "  #" + (Blackboard.Instance.GetNumberMissionsAcomplished () + 1));
	}
	
	/// <summary>
	/// Static view with no animation. Turning on onlyMission makes Update bypass the state machine.
	/// The objectives are refreshed partially here, then Update refreshes them once more, choosing
	/// partial or full by whether a MainMenu exists.
	/// </summary>
	public void ShowOnlyMission ()
	{
		if (Blackboard.Instance.Mission == null) {
				return;
		}
		refreshObjectives = true;
		onlyMission = true;
		Reset ();
		labelCurrentMission.gameObject.SetActiveRecursively (true);
		labelCurrentMission.SetText (LocalizationManager.getInstance ().GetText ("MENU_MISSION_CURRENT_MISSION") + "  #" + (Blackboard.Instance.GetNumberMissionsAcomplished () + 1));
		
		if (labelReward == null) {
	// Used when labelReward is not assigned: it is found as the child named "labelReward" under
	// reward.
	labelReward = reward.transform.FindChild ("labelReward").GetComponent<BravoTextEx2D>();
		}
		Utils.UpdateText(rewardAmount, Blackboard.Instance.Mission.Reward ().ToString());
		reward.gameObject.SetActiveRecursively (true);
		labelReward.gameObject.SetActive(true);
		RefreshObjectives (true);

	}

	/// <summary>
	/// Both branches deactivate the panel, which runs OnDisable and unhooks the button handlers.
	/// onlyMission is set only when a mission exists.
	/// </summary>
	public void HideOnlyMission ()
	{
		if (Blackboard.Instance.Mission == null) {
				Deactivate ();
				return;			
		}
		onlyMission = true;
		Deactivate ();
	}

	/// <summary>
	/// Expects a non-null Mission with at least three objectives, and also activates the parent.
	/// _parcial is passed negated as GetPhrase's second argument. Toggles use state 1 for finished
	/// and 0 otherwise.
	/// </summary>
	public void RefreshObjectives (bool _parcial)
	{
		transform.parent.gameObject.SetActive (true);
		objectives.SetActiveRecursively (true);
		objectiveLabel [0].SetText (Blackboard.Instance.Mission.objectives [0].GetPhrase (false, !_parcial));
		objectiveLabel [1].SetText (Blackboard.Instance.Mission.objectives [1].GetPhrase (false, !_parcial));
		objectiveLabel [2].SetText (Blackboard.Instance.Mission.objectives [2].GetPhrase (false, !_parcial));
		// Only a full refresh in the static view reads the saved finish flags; every other case
		// reads the instant flags from the current run.
		if (onlyMission && !_parcial) {
				objectiveAcomplish [0].setState (Blackboard.Instance.Mission.objectives [0].GetSavedFinished () ? 1 : 0);
				objectiveLabel [0].UpdateMesh ();
				
				objectiveAcomplish [1].setState (Blackboard.Instance.Mission.objectives [1].GetSavedFinished () ? 1 : 0);
				objectiveLabel [1].UpdateMesh ();
				
				objectiveAcomplish [2].setState (Blackboard.Instance.Mission.objectives [2].GetSavedFinished () ? 1 : 0);
				objectiveLabel [2].UpdateMesh ();
	} else {
				objectiveAcomplish [0].setState (Blackboard.Instance.Mission.objectives [0].GetInstantFinished () ? 1 : 0);
				objectiveLabel [0].UpdateMesh ();
				
				objectiveAcomplish [1].setState (Blackboard.Instance.Mission.objectives [1].GetInstantFinished () ? 1 : 0);
				objectiveLabel [1].UpdateMesh ();
				
				objectiveAcomplish [2].setState (Blackboard.Instance.Mission.objectives [2].GetInstantFinished () ? 1 : 0);
				objectiveLabel [2].UpdateMesh ();	
		}

	}
	
	/// <summary>
	/// Caches the Hud for ContinueGameOverTouch; Update looks it up again where it needs it.
	/// </summary>
	void Awake ()
	{
		state = States.Show_Title;
		hud = FindObjectOfType (typeof(Hud)) as Hud;
	}

	/// <summary>
	/// Outside the "Garage" scene, the title is raised and scaled to 1.25, and the objective labels
	/// are raised by 20, 25 and 30 units. In onlyMission mode it returns before Reset, keeping what
	/// ShowOnlyMission displayed.
	/// </summary>
	void Start ()
	{	
	    hitTracker = FindObjectOfType(typeof(HitTracker)) as HitTracker;
	    
		string a = Application.loadedLevelName;
		ShopMenu.RefreshAll ();
	
		if (a != "Garage") {
				labelCurrentMission.transform.Translate (0, 15, 0);
				labelCurrentMission.transform.localScale = Vector3.one *1.25f;
				objectiveLabel [0].transform.Translate (0, 20, 0);
				objectiveLabel [1].transform.Translate (0, 25, 0);
				objectiveLabel [2].transform.Translate (0, 30, 0);
		}
	
		if (onlyMission)
				return;

		Reset ();
		if (Blackboard.Instance.Mission == null) {
				// With no mission, the run starts at Show_NewMission so that one is created.
				state = States.Show_NewMission;
		} else {
				state = States.Show_Title;
		}
	
	}
	
	/// <summary>
	/// Activates the whole hierarchy, then hides the title, labels, objectives and both mission
	/// buttons, so each later state reveals only its own pieces. Reward objects and toggles are
	/// left as they are.
	/// </summary>
	public void Reset ()
	{
		savedGame = false;
		
		gameObject.SetActiveRecursively (true);
		
		this.labelCurrentMission.gameObject.SetActiveRecursively (false);
		labelMissionAcomplished.gameObject.SetActiveRecursively (false);
		labelNewMission.gameObject.SetActiveRecursively (false);
		objectives.gameObject.SetActiveRecursively (false);
		newMissionButton.gameObject.SetActiveRecursively (false);
		nextMissionButton.gameObject.SetActiveRecursively (false);
		
		
		objectiveLabel [0].gameObject.SetActiveRecursively (false);
		objectiveLabel [1].gameObject.SetActiveRecursively (false);
		objectiveLabel [2].gameObject.SetActiveRecursively (false);
	}
	
	/// <summary>
	/// Timer(0) makes the first step run on the next Update. The starting state is chosen as in
	/// Start, and the panel scales to 1 over 0.3 s, ignoring timeScale.
	/// </summary>
	public void Activate ()
	{
	
		Timer (0);
		Reset ();
		
		
		if (Blackboard.Instance.Mission == null) {
				state = States.Show_NewMission;
		} else {
				state = States.Show_Title;
		}
		
		iTween.ScaleTo (gameObject, iTween.Hash ("x", 1,
		                                     "y", 1,
		                                     "z", 1,
		                                     "time", 0.3f,
			"ignoretimescale", true));
	
	    gameObject.SetActiveRecursively (true);
	}
	
	public void Deactivate ()
	{
		gameObject.SetActiveRecursively (false);
	}
	
	/// <summary>
	/// Schedules the next step _time seconds of real time from now; 0 means the next frame.
	/// </summary>
	void Timer (float _time)
	{
		timeNextUpdate = Time.realtimeSinceStartup + _time;
	}
	
	/// <summary>
	/// Runs every frame. It first syncs the continue button with the no-video popup, then either
	/// refreshes the static view or advances the state machine.
	/// </summary>
	public void Update ()
	{
	    
	    
	    // escenarios
	    if(Blackboard.Instance.CurrentScenario.ToString().CompareTo("Escenario1") == 0 ||
	       Blackboard.Instance.CurrentScenario.ToString().CompareTo("Escenario2") == 0 ||
	       Blackboard.Instance.CurrentScenario.ToString().CompareTo("Escenario3") ==0)
	    {
	        
	        // In these three scenarios, the continue button's collider is off while the no-video
	        // popup is showing, so it cannot be tapped through the popup.
	        if(ArenaMode.popUpNoVideo.activeSelf)
	        {
	            Debug.Log("esta activado el popup");
	            ContinueGameOver.gameObject.GetComponent<BoxCollider>().enabled = false;
	        }
	        else
	        {
	            ContinueGameOver.gameObject.GetComponent<BoxCollider>().enabled = true;
	        }
	        
	    }
	
		// Static view: refresh once, partially when no MainMenu is in the scene, and never advance
		// the state machine.
		if (onlyMission) {
				if (refreshObjectives) {
						savedGame = false;
						refreshObjectives = false;
						MainMenu main = FindObjectOfType(typeof(MainMenu)) as MainMenu;
						RefreshObjectives (main == null);
				}
				return;
		}
	
		bool update = false;
		if (Time.realtimeSinceStartup >= timeNextUpdate) {
				update = true;
		}
	
		if (update) {
			
				// Shows the title, then waits 1 s before the objectives.
				if (state == States.Show_Title) {
			
						Reset ();
						this.labelCurrentMission.gameObject.SetActiveRecursively (true);
						labelCurrentMission.SetText (LocalizationManager.getInstance ().GetText ("MENU_MISSION_CURRENT_MISSION") + "  #" + (Blackboard.Instance.GetNumberMissionsAcomplished () + 1));
			
						state = States.Show_Objectives;
						Timer (1.0f);
				} else if (state == States.Show_Objectives) {
						// Fills all three labels. Then, only if a Hud exists, it marks the first
						// finished objective and jumps to its Mark state, with earlier toggles set
						// to 0. Without a Hud the state stays the same and this step repeats on
						// every frame.
						objectiveLabel [0].transform.parent.gameObject.SetActive (true);
						objectiveLabel [0].gameObject.SetActiveRecursively (true);
						objectiveLabel [0].SetText (Blackboard.Instance.Mission.objectives [0].GetPhrase (false, false));
			
						objectiveLabel [1].gameObject.SetActiveRecursively (true);
						objectiveLabel [1].SetText (Blackboard.Instance.Mission.objectives [1].GetPhrase (false, false));
			
						objectiveLabel [2].gameObject.SetActiveRecursively (true);
						objectiveLabel [2].SetText (Blackboard.Instance.Mission.objectives [2].GetPhrase (false, false));
			
						objectiveAcomplish [0].gameObject.SetActiveRecursively (true);
						objectiveAcomplish [1].gameObject.SetActiveRecursively (true);
						objectiveAcomplish [2].gameObject.SetActiveRecursively (true);
			
						Hud hud = FindObjectOfType(typeof(Hud)) as Hud;
			
						if (hud != null) {
								if (Blackboard.Instance.Mission.objectives [0].GetInstantFinished ()) {
										objectiveAcomplish [0].gameObject.SetActiveRecursively (true);
										objectiveAcomplish [0].setState (1);
										state = States.Mark_Obj0;
										Timer (1.0f);
					} else if (Blackboard.Instance.Mission.objectives [1].GetInstantFinished ()) {
										objectiveAcomplish [0].gameObject.SetActiveRecursively (true);
										objectiveAcomplish [0].setState (0);
					
										objectiveAcomplish [1].gameObject.SetActiveRecursively (true);
										objectiveAcomplish [1].setState (1);
					
										state = States.Mark_Obj1;
										Timer (1.0f);
					} else if (Blackboard.Instance.Mission.objectives [2].GetInstantFinished ()) {
										objectiveAcomplish [0].gameObject.SetActiveRecursively (true);
										objectiveAcomplish [0].setState (0);
					
										objectiveAcomplish [1].gameObject.SetActiveRecursively (true);
										objectiveAcomplish [1].setState (0);
					
										objectiveAcomplish [2].gameObject.SetActiveRecursively (true);
										objectiveAcomplish [2].setState (1);
					
										state = States.Mark_Obj2;
										Timer (1.0f);
					} else {
										objectiveAcomplish [0].gameObject.SetActiveRecursively (true);
										objectiveAcomplish [0].setState (0);
					
										objectiveAcomplish [1].gameObject.SetActiveRecursively (true);
										objectiveAcomplish [1].setState (0);
					
										objectiveAcomplish [2].gameObject.SetActiveRecursively (true);
										objectiveAcomplish [2].setState (0);
					
										state = States.Show_Skip;
										Timer (1.5f);
								}
						}
				} else if (state == States.Mark_Obj0) {
			
						// Marks the next finished objective after 0, clearing any skipped toggle.
						// Each mark waits 1 s; with nothing left it goes to Show_Skip after 1.5 s.
						if (Blackboard.Instance.Mission.objectives [1].GetInstantFinished ()) {
								objectiveAcomplish [1].gameObject.SetActiveRecursively (true);
								objectiveAcomplish [1].setState (1);
				
								state = States.Mark_Obj1;
								Timer (1.0f);
				} else if (Blackboard.Instance.Mission.objectives [2].GetInstantFinished ()) {
								objectiveAcomplish [1].gameObject.SetActiveRecursively (true);
								objectiveAcomplish [1].setState (0);
				
								objectiveAcomplish [2].gameObject.SetActiveRecursively (true);
								objectiveAcomplish [2].setState (1);
				
								state = States.Mark_Obj2;
								Timer (1.0f);
				} else {
								objectiveAcomplish [1].gameObject.SetActiveRecursively (true);
								objectiveAcomplish [1].setState (0);
				
								objectiveAcomplish [2].gameObject.SetActiveRecursively (true);
								objectiveAcomplish [2].setState (0);
				
								state = States.Show_Skip;
								Timer (1.5f);
						}
			
				} else if (state == States.Mark_Obj1) {
			
						if (Blackboard.Instance.Mission.objectives [2].GetInstantFinished ()) {
								objectiveAcomplish [2].gameObject.SetActiveRecursively (true);
								objectiveAcomplish [2].setState (1);
				
								state = States.Mark_Obj2;
								Timer (1.0f);
				} else {
								objectiveAcomplish [2].gameObject.SetActiveRecursively (true);
								objectiveAcomplish [2].setState (0);
				
								state = States.Show_Skip;
								Timer (1.5f);
						}
			
				} else if (state == States.Mark_Obj2) {
			
						// Entered whenever objective 2 finished. If all objectives pass,
						// Show_Acomplish runs on the next frame because the timer is not reset;
						// otherwise the objectives are updated and the run ends at Show_Skip.
						if (Blackboard.Instance.Mission.AllObjectivesRulesAcomplished (true)) {
								state = States.Show_Acomplish;
						} else {
								Blackboard.Instance.Mission.objectives [0].UpdateObjective();
								Blackboard.Instance.Mission.objectives [1].UpdateObjective();
								Blackboard.Instance.Mission.objectives [2].UpdateObjective();
								state = States.Show_Skip;
								Timer (1.5f);
						}
			
				} else if (state == States.Show_Acomplish) {
						Debug.Log("Hemos conseguido los tres de misiones");
						// Replaces the title with the accomplished label and hides the objective
						// labels before the reward appears 1 s later.
						labelCurrentMission.gameObject.SetActiveRecursively (false);
						labelMissionAcomplished.gameObject.SetActiveRecursively (true);



						objectiveLabel [0].gameObject.SetActiveRecursively (false);
						objectiveLabel [1].gameObject.SetActiveRecursively (false);
						objectiveLabel [2].gameObject.SetActiveRecursively (false);
			
						state = States.Show_Reward;
						Timer (1.0f);
				} else if (state == States.Show_Reward) {
						// The amount written to rewardAmountComplete here is later parsed by
						// DuplicarReward. With no mission, the reward objects are hidden instead.
						if (Blackboard.Instance.Mission != null) {
							rewardComplete.SetActive(true);
							reward.gameObject.SetActiveRecursively(true);
							
							Utils.UpdateText(rewardAmountComplete, Blackboard.Instance.Mission.Reward().ToString());
							rewardAmountComplete.text= "" + Blackboard.Instance.Mission.Reward();
							Timer (1.0f);
						} else {
							rewardComplete.SetActive(false);
							reward.gameObject.SetActiveRecursively(false);
							
							Timer (0.0f);
						}
						// Waitting has no step, so the sequence stops here until a touch handler,
						// such as ContinueGameOverTouch, sets Show_NewMission.
						state = States.Waitting;			
				} else if (state == States.Waitting) {
			
				} else if (state == States.Show_NewMission) {
			
						// When the old mission is fully accomplished, this reports achievements,
						// counts the mission and pays its reward. In every case it updates the old
						// objectives, then replaces the mission and saves.
						labelCurrentMission.gameObject.SetActiveRecursively (true);
						labelMissionAcomplished.gameObject.SetActiveRecursively (false);
						labelNewMission.gameObject.SetActiveRecursively (true);
			
						
						
						reward.gameObject.SetActiveRecursively (true);
			
						if (Blackboard.Instance.Mission != null) {
								if (Blackboard.Instance.Mission.AllObjectivesRulesAcomplished (true)) {
										// The count includes the mission just accomplished.
										int numMissions = Blackboard.Instance.GetNumberMissionsAcomplished () + 1;
				
										// Each achievement is reported only up to its own
										// threshold, as a percentage. For example, the fourth
										// mission reports 80% for the 5-mission achievement and
										// 40% for the 10-mission one.
										if (numMissions <= 5) {
												GameCenterBinding.reportAchievement (Blackboard.ACHIEVEMENT_COMPLETE_5_MISSIONS, (numMissions * 100f / 5f));
										}		
										if (numMissions <= 10) {				
												GameCenterBinding.reportAchievement (Blackboard.ACHIEVEMENT_COMPLETE_10_MISSIONS, (numMissions * 100f / 10f));
										}
										if (numMissions <= 100) {
												GameCenterBinding.reportAchievement (Blackboard.ACHIEVEMENT_COMPLETE_100_MISSIONS, (numMissions * 100f / 100f));
										}	
										if (numMissions <= 1000) {
												GameCenterBinding.reportAchievement (Blackboard.ACHIEVEMENT_COMPLETE_1000_MISSIONS, (numMissions * 100f / 1000f));
										}	
										if (numMissions <= 10000) {
												GameCenterBinding.reportAchievement (Blackboard.ACHIEVEMENT_COMPLETE_10000_MISSIONS, (numMissions * 100f / 10000f));
										}	
										
										// Incrementamos el número de misiones y las monedas recibidas
										Blackboard.Instance.IncrementMissionsAcomplished ();
										// Paid after the increment, so the analytics label carries
										// the new total of accomplished missions.
										Blackboard.Instance.IncreaseCoinsCount (Blackboard.Instance.Mission.Reward ());
				                                                                
				                        float recompensa = Blackboard.Instance.Mission.Reward();
				                        
				                        AnalyticsManager.LlamoResource(GameAnalyticsSDK.GAResourceFlowType.Source, "softcoin", recompensa, "Achievement", "mision nº " + Blackboard.Instance.GetNumberMissionsAcomplished().ToString());
				                        
										ShopMenu.RefreshAll ();
								}

								// Actualiza los objetivos para bloquear los que haya que bloquear
								Blackboard.Instance.Mission.objectives [0].UpdateObjective ();
								Blackboard.Instance.Mission.objectives [1].UpdateObjective ();
								Blackboard.Instance.Mission.objectives [2].UpdateObjective ();
						}			
			
						// Crea una nueva misión
						Blackboard.Instance.Mission = MissionManager.CreateNewMission ();
						Blackboard.Instance.SaveGame ();
						savedGame = true;
			
						state = States.ShowNew_Obj0;
						Timer (1.0f);
				} else if (state == States.ShowNew_Obj0) {
			
						// Reveals the new objectives one at a time, 0.5 s apart, each with a short
						// shake; labels 1 and 2 stay hidden until their own steps.
						objectives.SetActiveRecursively (true);
			
						objectiveLabel [0].gameObject.SetActiveRecursively (true);
						objectiveLabel [0].SetText (Blackboard.Instance.Mission.objectives [0].GetPhrase (false, true));
						iTween.ShakeScale (objectiveLabel [0].gameObject, iTween.Hash ("x", 0.2f,
																			 "y", 0.2f,
																			 "time", 0.5f,
				"ignoretimescale", true));
			
						objectiveLabel [1].gameObject.SetActiveRecursively (false);
			
						objectiveLabel [2].gameObject.SetActiveRecursively (false);
			
						objectiveAcomplish [0].gameObject.SetActiveRecursively (true);
						objectiveAcomplish [0].setState (0);
			
						state = States.ShowNew_Obj1;
						Timer (0.5f);
				} else if (state == States.ShowNew_Obj1) {
			
						objectiveLabel [1].gameObject.SetActiveRecursively (true);
						objectiveLabel [1].SetText (Blackboard.Instance.Mission.objectives [1].GetPhrase (false, true));
						iTween.ShakeScale (objectiveLabel [1].gameObject, iTween.Hash ("x", 0.2f,
																			 "y", 0.2f,
																			 "time", 0.5f,
				"ignoretimescale", true));
			
						objectiveAcomplish [1].gameObject.SetActiveRecursively (true);
						objectiveAcomplish [1].setState (0);
			
						state = States.ShowNew_Obj2;
						Timer (0.5f);
				} else if (state == States.ShowNew_Obj2) {
			
						objectiveLabel [2].gameObject.SetActiveRecursively (true);
						objectiveLabel [2].SetText (Blackboard.Instance.Mission.objectives [2].GetPhrase (false, true));
						iTween.ShakeScale (objectiveLabel [2].gameObject, iTween.Hash ("x", 0.2f,
																			 "y", 0.2f,
																			 "time", 0.5f,
				"ignoretimescale", true));
			
						objectiveAcomplish [2].gameObject.SetActiveRecursively (true);
						objectiveAcomplish [2].setState (0);
			
						state = States.Show_Skip;
						Timer (0.5f);
			
						// After the last objective appears, any HUD message is hidden.
						Hud hud = FindObjectOfType (typeof(Hud)) as Hud;
						if (hud != null) {
								hud.HideMessage ();
						}
				} else if (state == States.Show_Skip) {
			
						// Saves only if this run has not already saved. The skip button shows the
						// current price and is enabled only when coins cover it: with a price of
						// 120 and 100 coins, it stays disabled.
						if (Blackboard.Instance.Mission != null && !savedGame) {
								Blackboard.Instance.Mission.objectives [0].UpdateObjective();
								Blackboard.Instance.Mission.objectives [1].UpdateObjective();
								Blackboard.Instance.Mission.objectives [2].UpdateObjective();
								Blackboard.Instance.SaveGame ();
								savedGame = true;
						}
			
						newMissionButton.gameObject.SetActiveRecursively (true);
						priceNewMission.SetText ("" + PriceCoinsSkipMission ());
			
						if (Blackboard.Instance.GetCoinsCount () >= PriceCoinsSkipMission ()) {
								newMissionButton.Enable = true;
						} else {
								newMissionButton.Enable = false;
						}
						// End has no step, so the state machine idles until something sets a new
						// state.
						state = States.End;
			
				} else if (state == States.End) {
			
				}
		}
	}

	/// <summary>
	/// Hooks each assigned button. OnDisable removes the same handlers, so an enable and disable
	/// cycle never adds a handler twice.
	/// </summary>
	void OnEnable ()
	{
	    if (DuplicarMision != null)
            {
            DuplicarMision.onTouch += DuplicarMision_onTouch;
            }
	    
		if (newMissionButton != null) {
				newMissionButton.onTouch += NewMissionTouch;
		}

		if (nextMissionButton != null) {
				nextMissionButton.onTouch += NextMissionTouch;
		}

		if(backgroundButton != null) {
				backgroundButton.onTouch += BackgroundMissionTouch;
		}
		
				if (ContinueGameOver != null) {
		    ContinueGameOver.onTouch += ContinueGameOverTouch;    
		}

	}

	void OnDisable ()
	{
	    if (DuplicarMision != null)
            {
            DuplicarMision.onTouch -= DuplicarMision_onTouch;
            }
	    
		if (newMissionButton != null) {
				newMissionButton.onTouch -= NewMissionTouch;
		}

		if (nextMissionButton != null) {
				nextMissionButton.onTouch -= NextMissionTouch;
		}
	

		if(backgroundButton != null) {
				backgroundButton.onTouch -= BackgroundMissionTouch;
		}
	
		if (ContinueGameOver != null) {
				ContinueGameOver.onTouch -= ContinueGameOverTouch;
		}
	}
	
	
	/// <summary>
	/// Requires hitTracker and hud, found in Start and Awake. coins is 1.2% of the score, truncated
	/// (10000 gives 120), and is only logged. After showing the game-over panels, Reset and
	/// Timer(0) set Show_NewMission to run on the next frame, which pays and replaces the mission.
	/// </summary>
	void ContinueGameOverTouch(DeviceInput _touchInfo, GameObject button)
	{
			int coins = (int)(hitTracker.TotalScore * 0.012f);
			
			Destroy(star1);
			Destroy(star2);
			Destroy(star3);
			
			misiones2.SetActive(true);
			misiones2.GetComponentInChildren<Animator>().Play("GameOverMissionAni");
			
			rewardComplete.SetActive(false);
			stats.SetActiveRecursively (true);
			menuFrameCenter.SetActiveRecursively (true);
			labelScoreNuevo.text = Blackboard.Instance.GetAlwaysHighScore().ToString();
			labelScoreNuevo.ForceUpdateMesh(labelScoreNuevo.meshFilter.mesh);
			hud.ShowLevelStats();
			mission1.SetActive (false);
			
			Debug.Log(hitTracker.TotalScore + "esto es la puntuacion");
			Debug.Log(hitTracker.TotalZombiesKilled + "esto es los zombiesMuertos");
			Debug.Log(coins + "esto es el dinero conseguido");
			
			menuFrameBot.SetActiveRecursively(true);
			userResources.SetActiveRecursively (true);
			
			Timer (0.0f);
			Reset ();		
			
			RefreshObjectives (false);
			objectives.SetActiveRecursively (false);
			
			state = States.Show_NewMission;
	}

	/// <summary>
	/// Charges the price computed before Show_NewMission can raise the mission count, then that
	/// state replaces the mission on the next frame. Example: 3 missions make the price 80, so 200
	/// coins drop to 120, which still covers 80 and leaves the button enabled.
	/// </summary>
	void NewMissionTouch (DeviceInput _touchInfo, GameObject button)
	{
		Timer (0.0f);
		Reset ();
		
		state = States.Show_NewMission;
		Blackboard.Instance.DecreaseCoinsCount (PriceCoinsSkipMission ());
		ShopMenu.RefreshAll ();

		newMissionButton.gameObject.SetActiveRecursively (true);
		priceNewMission.SetText ("" + PriceCoinsSkipMission ());
			
		if (Blackboard.Instance.GetCoinsCount () >= PriceCoinsSkipMission ()) {
			newMissionButton.Enable = true;
		} else {
			newMissionButton.Enable = false;
		}
	}

	/// <summary>
	/// Only restarts the timer and hides the panel pieces; the state is left as it is.
	/// </summary>
	void NextMissionTouch (DeviceInput _touchInfo, GameObject button)
	{
		Timer (0.0f);
		Reset ();
	}

	/// <summary>
	/// Closes the static view when the background is touched.
	/// </summary>
	void BackgroundMissionTouch (DeviceInput _touchInfo, GameObject button)
	{
		HideOnlyMission ();
	}
	
	/// <summary>
	/// Sets the "pulsado" animator flag, shows the loading popup and requests a rewarded video,
	/// with DuplicarReward on success and ActionVideoFailed otherwise.
	/// </summary>
	void DuplicarMision_onTouch(DeviceInput _touchInfo, GameObject _sender)
	{
	    Debug.Log("DUPLICAR MISSION TOUCH");
	    rewardComplete.GetComponent<Animator>().SetBool("pulsado",true);
	    
        Hud.popUpLoadingVideo.SetActive(true);

        Singleton<FyberManager>.Instance.LoadVideoReward(DuplicarReward, ActionVideoFailed);
	}
	
	void DuplicarReward()
	{
		Hud.popUpLoadingVideo.SetActive(false);		
		// Parses the amount shown in Show_Reward and credits it minus 25: a reward of 100 adds 75.
		// int.Parse throws if the text is not an integer.
		Blackboard.Instance.IncreaseCoinsCount(int.Parse(rewardAmountComplete.text)-25);
		x2.SetActive(true);		
	}

	/// <summary>
	/// The no-video popup opened here disables ContinueGameOver's collider through Update in
	/// Escenario1 to 3.
	/// </summary>
	void ActionVideoFailed()
	{
	    Hud.popUpLoadingVideo.SetActive(false);
		Debug.Log("NO HA VISTO EL VIDEO PARA LAS RECOMPENSAS DE LA MISION!");
		ArenaMode.popUpNoVideo.SetActive(true);
	}

}
