using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
	/// <summary>
	/// The menu finds its children by these paths, so the hierarchy must match them.
	/// </summary>
	static RankingMenu Ranking()
	{
		RankingMenu ranking = null;
		Host.Deferred(() =>
		{
			ranking = Scene.Add<RankingMenu>("Ranking");
			Scene.Obj("OffLine", ranking.transform);
			Scene.Add<SpriteButton>("BottomFrame/LeaderboardsButton", ranking.transform);
			Scene.Add<BravoTextEx2D>("BottomFrame/LeaderboardsButton/Text", ranking.transform);
			Scene.Add<SpriteButton>("BottomFrame/AchievementsButton", ranking.transform);
			Scene.Add<SpriteButton>("TopFrame/AddFriendsButton", ranking.transform);
			Scene.Add<BravoTextEx2D>("TopFrame/Title", ranking.transform);
		});
		return ranking;
	}

	static SpriteButton Button(RankingMenu ranking, string path)
	{
		return ranking.transform.Find(path).GetComponent<SpriteButton>();
	}

	[Fact]
	public void J29_RankingReportsAndShowsTheLeaderboard()
	{
		// Offline the leaderboard is not offered.
		GameCenterBinding.available = false;
		RankingMenu ranking = Ranking();
		// The network probe must report no connection before Show, or the offline panel is not
		// chosen.
		Until(() => !NetworkStatus.Instance.HasConnection);
		ranking.Show();
		Assert.True(ranking.transform.Find("OffLine").gameObject.activeSelf);
		Assert.False(Button(ranking, "BottomFrame/LeaderboardsButton").gameObject.activeSelf);

		using (ParseServer network = new ParseServer())
		{
			// Every request is sent to the local server.
			WWW.Redirect = url => network.Url + "/";
			// A pause makes NetworkStatus probe the network again.
			NetworkStatus.Instance.OnApplicationPause();
			Until(() => NetworkStatus.HasConnectionHard());
			// A device without GameCenter: nobody signs in and nothing opens.
			ranking.Show();
			Scene.Press(Button(ranking, "BottomFrame/LeaderboardsButton"));
			// With GameCenter unavailable nothing is shown, even though the button was pressed.
			Assert.Empty(GameCenterBinding.shown);
			GameCenterBinding.available = true;
			bool scoresRead = false;
			Blackboard.Instance.GameCenter.onScoresUpdated += () => scoresRead = true;
			Blackboard.Instance.TrySetNewAlwaysHighScore(4200);
			Blackboard.Instance.UploadLeaderboardScores();
			Blackboard.Instance.GameCenter.RefreshScores();
			Host.Run(0.2f);
			Assert.True(scoresRead);
			Assert.Equal(4200, GameCenterBinding.scores[Blackboard.LEADERBOARD_ID]);

			ranking.Show();
			Assert.False(ranking.transform.Find("OffLine").gameObject.activeSelf);
			Assert.False(Button(ranking, "BottomFrame/AchievementsButton").gameObject.activeSelf);
			Scene.Press(Button(ranking, "BottomFrame/LeaderboardsButton"));
			Assert.Equal(new[] { "leaderboard AllTime" }, GameCenterBinding.shown);
			Scene.Press(Button(ranking, "TopFrame/AddFriendsButton"));
			Assert.Equal("apprequests", FacebookBinding.dialogs.Single().Key);
			Assert.Equal(LocalizationManager.getInstance().GetText("FB_ADD_FRIENDS_REQUEST_MESSAGE"), FacebookBinding.dialogs.Single().Value["message"]);
		}
	}

	[Fact]
	public void J31_FacebookLoginPaysOncePostsTheRecordAndFillsTheBanner()
	{
		using (ParseServer network = new ParseServer())
		{
			WWW.Redirect = url => network.Url + "/";
			Blackboard.Instance.EnableRegularGame();
			Blackboard.Instance.SetFirstUpgradeConsumed();
			ArenaScene.Mission(new Mission.GameObjective(Mission.GameObjective.ObjectiveType.ReachWave, 99, Data.VehicleId.None, Data.LevelId.None, Zombie.ZombieType.None, PickableItem.ItemType.None, Data.Id.None, false, 99));
			// Each minion is worth 1000, so the posted record of 3000 is what the killed minions
			// scored.
			ArenaScene s = ArenaScene.Build(configure: a => a.minionPrefab.GetComponent<Zombie>().scoreValue = 1000);
			Host.Run(2f);
			s.KillAll();
			Host.Run(8f);
			// The game's clock outruns the probe's request, so the connection is awaited here.
			Until(() => NetworkStatus.Instance.HasConnection);
			// Lethal damage ends the run; declining the revive leads to the stats screen.
			s.vehicle.GetComponent<DriverDamageable>().DoDamage(10000, Vector3.zero, true, true);
			Host.Run(3.5f);
			Scene.Press(s.hud.reviveMenu.cancelButton);
			Host.Run(0.1f);
			// The balance is read after the run's rewards, so only the login bonus is compared.
			int coins = Blackboard.Instance.GetCoinsCount();

			// Not signed in: the stats screen offers the login, which pays once.
			Scene.Press(s.hud.statsMenu.transform.Find("FacebookFirstTime/Button").GetComponent<SpriteButton>());
			Host.Run(0.2f);
			Assert.True(Blackboard.Instance.FacebookWrapper.IsLoggedIn);
			Assert.Equal(coins + Mission.REWARD_FACEBOOK, Blackboard.Instance.GetCoinsCount());
			Assert.True(s.hud.facebookSendHighscoreButton.gameObject.activeSelf);
			Scene.Press(s.hud.facebookSendHighscoreButton);
			Assert.Equal("stream.publish", FacebookBinding.dialogs.Single().Key);
			Assert.Contains(FacebookBinding.playerName, FacebookBinding.dialogs.Single().Value["description"]);
			Assert.Contains("3000", FacebookBinding.dialogs.Single().Value["description"]);

			// Back in the garage the banner shows the player.
			GarageScene garage = null;
			// Loading a scene now builds the garage so the banner can be checked.
			Host.SceneBuilder = name => garage = GarageScene.Build();
			Scene.Press(StatsMenu.continueButton);
			Host.Run(2f);
			Assert.True(garage.menu.facebookPlayerBanner.gameObject.activeSelf);
			Assert.False(garage.menu.facebookLogin.gameObject.activeSelf);
			// The banner shows only the first 12 characters of the name.
			Assert.Equal(FacebookBinding.playerName.Substring(0, 12), garage.menu.facebookPlayerBanner.Find("Name").GetComponent<exSpriteFont>().text);
		}
	}
}
