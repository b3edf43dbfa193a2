/*
 * Wraps the FacebookBinding calls for login, profile, score, picture, posting and friend requests,
 * and keeps a cached Profile that their callbacks fill in. Login leads to OnLoggedIn, which grants
 * the one-time coin reward, saves, and then requests the player's name. Scores and pictures land
 * on the profile only if it exists when their callbacks arrive.
 */
using UnityEngine;

/// <summary>
/// The player's Facebook session and profile. The first login ever pays Mission.REWARD_FACEBOOK
/// coins.
/// </summary>
public class FacebookWrapper
{
	public class Profile
	{
		public string name;
		public int score;
		public Texture picture;
	}

	private Profile profile;

	public bool IsLoggedIn { get { return FacebookBinding.isSessionValid(); } }
	public bool HasScores { get; private set; }

	public void Login()
	{
		FacebookBinding.login(OnLoggedIn);
	}

	private void OnLoggedIn()
	{
		if (!Blackboard.Instance.HasLoggedIntoFacebook())
		{
			Blackboard.Instance.gameState.hasLoggedIntoFacebook = true;
			Blackboard.Instance.IncreaseCoinsCount(Mission.REWARD_FACEBOOK);
			Blackboard.Instance.SaveGame();
		}
		// Builds a new Profile each time, so any score or picture set on an earlier one is
		// dropped.
		FacebookBinding.requestMe(name => profile = new Profile { name = name });
	}

	public void RequestScores()
	{
		FacebookBinding.requestScore(score =>
		{
			if (profile != null)
				profile.score = score;
			// Set even when there was no profile to hold the score.
			HasScores = true;
		});
	}

	public void RequestPictures()
	{
		FacebookBinding.requestPicture(picture =>
		{
			if (profile != null)
				profile.picture = picture;
		});
	}

	/// <summary>
	/// Null until logged in and the profile has arrived.
	/// </summary>
	public Profile GetPlayerProfile()
	{
		return IsLoggedIn ? profile : null;
	}

	public void PostScore(int _score)
	{
		FacebookBinding.postScore(_score);
	}

	public void ShowFriendRequestDialog(string _message)
	{
		FacebookBinding.showDialog("apprequests", new System.Collections.Generic.Dictionary<string, string> { { "message", _message } });
	}
}
