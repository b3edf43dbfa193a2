/*
 * Drives a ranking panel whose buttons open leaderboards, achievements and a friend-request
 * dialog. Awake finds the child objects by fixed paths. OnEnable subscribes the buttons and sets
 * the localized texts, and Show picks what to display from a hard network check. Update hides the
 * offline notice once the connection returns. isShowing changes only in Show and Hide.
 */
using UnityEngine;

public class RankingMenu : MonoBehaviour
{
	 private SpriteButton leaderboardsButton;
	 private SpriteButton achievementsButton;
	 private SpriteButton addFriendsButton;
	 private GameObject offline;
	 private bool isShowing;

    public bool IsShowing
    {
        get { return isShowing; }
    }

    private void Awake()
	{
		// Cacheamos los botones
		offline = transform.FindChild("OffLine").gameObject;
		// These child paths must exist under this transform. A missing one throws here, because
		// the lookup result is dereferenced at once.
		leaderboardsButton = transform.FindChild("BottomFrame/LeaderboardsButton").GetComponent<SpriteButton>();
		achievementsButton = transform.FindChild("BottomFrame/AchievementsButton").GetComponent<SpriteButton>();
		addFriendsButton = transform.FindChild("TopFrame/AddFriendsButton").GetComponent<SpriteButton>();
	}


	void OnEnable()
	{
		// Nos subscribimos a los eventos de los botones
		if(leaderboardsButton != null)
			leaderboardsButton.onTouch += new SpriteButton.TouchHandler( HandleLeaderboardsButtononTouch );
		
		if(achievementsButton != null)
			achievementsButton.onTouch += new SpriteButton.TouchHandler( HandleAchievementsButtononTouch );
	
		if(addFriendsButton != null)
			addFriendsButton.onTouch += new SpriteButton.TouchHandler( HandleAddFriendsButtononTouch );
		
		// Establecemos los mensajes
		BravoTextEx2D titulo = transform.FindChild("TopFrame/Title").GetComponent<BravoTextEx2D>();
		// UpdateMesh runs last, so the meshes are rebuilt after the keys are set and the language
		// load is forced.
		titulo.SetKey( "WEEKLY_SCORE" );
		BravoTextEx2D botonRanking = transform.FindChild("BottomFrame/LeaderboardsButton/Text").GetComponent<BravoTextEx2D>();
		botonRanking.SetKey( "RANKING_LEADERBOARDS" );
		
		LocalizationManager.getInstance( ).forcedLoadLanguageEvent( );
		titulo.UpdateMesh();
		botonRanking.UpdateMesh();
	}
	
	void OnDisable()
	{
		// Nos desuscribimos
		if(leaderboardsButton != null)
			leaderboardsButton.onTouch -= new SpriteButton.TouchHandler( HandleLeaderboardsButtononTouch );
		
		if(achievementsButton != null)
			achievementsButton.onTouch -= new SpriteButton.TouchHandler( HandleAchievementsButtononTouch );
	
		if(addFriendsButton != null)
			addFriendsButton.onTouch -= new SpriteButton.TouchHandler( HandleAddFriendsButtononTouch );
	}
	
	public void Show()
	{
        // Activamos las cosicas que hay que activar
        this.gameObject.SetActiveRecursively(true);

        // The offline notice and the online buttons are exclusive: with no connection only the
        // notice shows. The achievements button is hidden in both cases.
        bool connected = NetworkStatus.HasConnectionHard();
        offline.gameObject.SetActiveRecursively( !connected );
        leaderboardsButton.gameObject.SetActiveRecursively( connected );
        achievementsButton.gameObject.SetActiveRecursively( false );
		addFriendsButton.gameObject.SetActiveRecursively( connected );

        isShowing = true;		
	}

	public void Hide()
	{
        // Desactivamos las cosicas que haya que desactivar
        this.gameObject.SetActiveRecursively(false);
        isShowing = false;
    }

    /// <summary>
    /// Only the notice is hidden here; the leaderboards and add-friends buttons keep the state Show
    /// gave them until Show runs again.
    /// </summary>
    private void Update()
	{
		// Si este objeto esta oculto y ha reaparecido la conexion
        if (offline.gameObject.active && NetworkStatus.Instance.HasConnection)
		{
            offline.gameObject.SetActiveRecursively(false);				
		}
	}
	
	
	private void HandleAddFriendsButtononTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		// The dialog text is looked up in the current language at the moment of the touch.
		Blackboard.Instance.FacebookWrapper.ShowFriendRequestDialog( 
			LocalizationManager.getInstance().GetText("FB_ADD_FRIENDS_REQUEST_MESSAGE") );
	}	
	
	private void HandleAchievementsButtononTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		Blackboard.Instance.GameCenter.ShowAchievements();
	}
	
	private void HandleLeaderboardsButtononTouch(DeviceInput _touchInfo, GameObject _sender)
	{	
		Blackboard.Instance.GameCenter.ShowLeaderboard();
	}
}
