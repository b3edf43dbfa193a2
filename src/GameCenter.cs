/*
 * Wraps the Game Center plugin for one scene object: it starts local player authentication on
 * Awake, listens for the plugin's authentication and score-load callbacks while enabled, and turns
 * them into its own two events. A successful login requests all-time scores and then raises
 * onGameCenterLogin, and a later score load raises onScoresUpdated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameCenter : MonoBehaviour
{
	public event Action onScoresUpdated;
	public event Action onGameCenterLogin;
	void Awake()
	{
		GameCenterBinding.authenticateLocalPlayer();
	}
	void OnEnable()
	{
		GameCenterManager.playerAuthenticated += playerAuthenticated;
		GameCenterManager.scoresForPlayerIdLoaded += scoresForPlayerIdLoaded;
	}
	
	void OnDisable()
	{
		GameCenterManager.playerAuthenticated -= playerAuthenticated;
		GameCenterManager.scoresForPlayerIdLoaded -= scoresForPlayerIdLoaded;
	}
	/// <summary>
	/// Reports without the availability and authentication checks that the Show methods apply.
	/// </summary>
	public void UploadAndStoreScore(string leaderboardId, int score)
	{
		GameCenterBinding.reportScore(score, leaderboardId);
	}
	
	public void ShowLeaderboard()
	{
		if (GameCenterBinding.isGameCenterAvailable() && GameCenterBinding.isPlayerAuthenticated())
			GameCenterBinding.showLeaderboardWithTimeScope( GameCenterLeaderboardTimeScope.AllTime );
	}
	
	public void ShowAchievements()
	{
		if (GameCenterBinding.isGameCenterAvailable() && GameCenterBinding.isPlayerAuthenticated())
			GameCenterBinding.showAchievements();
	}
	
	public void RefreshScores()
	{
		if (GameCenterBinding.isGameCenterAvailable() )
		{
			GameCenterBinding.authenticateLocalPlayer();
			GameCenterBinding.retrieveScores( false, GameCenterLeaderboardTimeScope.AllTime, 1, 100 );
		}
	}
	
	
// Event Listeners
	void playerAuthenticated()
	{
		RefreshScores();
		
		if( onGameCenterLogin != null )
			onGameCenterLogin();
	}
	
	/// <summary>
	/// The loaded list is not passed on; subscribers only learn that a load finished.
	/// </summary>
	void scoresForPlayerIdLoaded( List<GameCenterScore> scores )
	{
		if( onScoresUpdated != null )
			onScoresUpdated();
	}
}
