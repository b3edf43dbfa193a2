/*
 * Toggles the mission progress panel from a button and offers calls that let other menus show or
 * hide it. Awake looks up the panel and the button by their scene names, so renaming either object
 * breaks the lookups. ShowMissionButtonTouch and ShowMission first create and save a mission when
 * Blackboard has none.
 */
using UnityEngine;

public class ShowMissionProgressMenu : MonoBehaviour {

    private SpriteButton showMissionButton;

	private GameObject missionProgressMenuObj;
    private MissionProgressMenu missionProgressMenu;

    void Awake()
    {
        
        missionProgressMenuObj = GameObject.Find("MissionProgress_DeMomentoNoHacerPrefabNiCambiarNombre");
        missionProgressMenu = missionProgressMenuObj.GetComponent<MissionProgressMenu>();
        showMissionButton = GameObject.Find("MissionProgressButton").GetComponent<SpriteButton>();
    }


    void Start()
    {

		// GameObject.Find only returns active objects, so the panel must be active when Awake
		// finds it, and it is hidden here afterwards.
		missionProgressMenuObj.SetActive(false);

    }

	void OnEnable()
    {
		if (showMissionButton != null) {
			// The button and its children are reactivated each time this component is enabled,
			// before its touch handler is attached.
			showMissionButton.gameObject.SetActiveRecursively(true);
			showMissionButton.onTouch += ShowMissionButtonTouch;
		}
    }

    void OnDisable()
    {
		if (showMissionButton != null)
			showMissionButton.onTouch -= ShowMissionButtonTouch;
	}

    void Update()
    {
    }
    void ShowMissionButtonTouch(DeviceInput input, GameObject _sender)
    {
        if(Blackboard.Instance.Mission == null)
        {
            Blackboard.Instance.SetCurrentScenario(Data.LevelId.None);
            Blackboard.Instance.Mission = MissionManager.CreateNewMission();
            Blackboard.Instance.SaveGame();
        }

        if (Blackboard.Instance.Mission != null)
        {
            Debug.Log("isActive? missionProgressMenu1 " + missionProgressMenu.enabled);
            // Whether the panel is showing decides whether this call shows or hides.
            if (missionProgressMenu.isActiveAndEnabled)
            {
                missionProgressMenu.HideOnlyMission();
            } else
            {
                missionProgressMenu.ShowOnlyMission();
            }
        }
    }

    /// <summary>
    /// Hides the panel only when it is showing; calling this while the panel is hidden does
    /// nothing.
    /// </summary>
    public void HideMission()
    {


        Debug.Log("isActive? missionProgressMenu1 " + missionProgressMenu.enabled);
        
        if (missionProgressMenu.isActiveAndEnabled)
        {
            missionProgressMenu.HideOnlyMission();
        }
        
    }

    /// <summary>
    /// Unlike the button handler, this only ever shows the panel and never hides it.
    /// </summary>
    public void ShowMission()
    {
        if (Blackboard.Instance.Mission == null)
        {
            Blackboard.Instance.SetCurrentScenario(Data.LevelId.None);
            Blackboard.Instance.Mission = MissionManager.CreateNewMission();
            Blackboard.Instance.SaveGame();
        }

        if (Blackboard.Instance.Mission != null)
        {
            Debug.Log("isActive? missionProgressMenu3 " + missionProgressMenu.enabled);
            if (!missionProgressMenu.isActiveAndEnabled)
            {
                missionProgressMenu.ShowOnlyMission();
            }
        }
    }
}
