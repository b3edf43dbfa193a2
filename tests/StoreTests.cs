using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : GameTest
{
	public StoreTests()
	{
		// Every test here starts in a regular game with the first upgrade already consumed.
		Blackboard.Instance.EnableRegularGame();
		Blackboard.Instance.SetFirstUpgradeConsumed();
	}

	[Fact]
	public void J27_UnpaidPurchasesGrantNothingPaidOnesAreKept()
	{
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		PopUpCredits store = s.shop.creditsStorePopup;
		Scene.Press(s.shop.buyButton);
		Scene.Press(store.credtis1Button);
		// The pack button stays disabled while its purchase is pending and comes back once the
		// store declines it.
		Assert.False(store.credtis1Button.Enable);
		Host.Run(0.1f);
		Assert.True(store.credtis1Button.Enable);
		Assert.Equal(0, Blackboard.Instance.GetCreditsCount());
		// A cancel after a declined pack closes the store for good.
		Scene.Press(store.cancelButton);
		Host.Run(0.1f);
		Assert.False(store.gameObject.activeSelf);

		// A payment that arrives after the store has closed still grants the pack and updates the
		// label.
		UnityPurchasing.PayFor("com.elmenex.riprally.zombierace.gems100");
		Assert.Equal(100, Blackboard.Instance.GetCreditsCount());
		Assert.Equal("100", s.shop.creditsLabel.text);

		// Remove ads: the billing service declines, then a paid one is granted.
		Scene.Press(s.garage.removeAdsButton);
		Assert.True(s.garage.removeAdsPopup.gameObject.activeSelf);
		Scene.Press(s.garage.removeAdsPopup.buyButton);
		Host.Run(0.1f);
		Assert.False(Blackboard.Instance.GetAdsFreePurchased());
		Assert.Equal(LocalizationManager.getInstance().GetText("PURCHASE_FAIL_TITLE"), Scene.Shown(s.shop.informationPopup.title));
		IABAndroidManager.PayFor(Blackboard.storeProductIds[(int)Blackboard.ProductId.AdsFree]);
		Assert.True(Blackboard.Instance.GetAdsFreePurchased());
		Assert.Equal(LocalizationManager.getInstance().GetText("PURCHASE_SUCCESS_TITLE"), Scene.Shown(s.shop.informationPopup.title));
		// The remove-ads button hides one step after the purchase, not at once.
		Host.Step(0.02f);
		Assert.False(s.garage.removeAdsButton.gameObject.activeSelf);

		// A restore with nothing more owned reports success.
		s.garage.removeAdsPopup.Activate();
		Scene.Press(s.garage.removeAdsPopup.restoreButton);
		Host.Run(0.1f);
		Assert.Equal(LocalizationManager.getInstance().GetText("RESTORESUCCESSMESSAGE"), Scene.Shown(s.shop.informationPopup.message));

		// Credits and the ads-free status must survive a restart.
		Restart();
		Assert.Equal(100, Blackboard.Instance.GetCreditsCount());
		Assert.True(Blackboard.Instance.GetAdsFreePurchased());
	}

	[Fact]
	public void J28_AdsShowUntilAdsFreeIsBought()
	{
		// The ad object comes from the splash and is kept.
		Scene.Add<AdmobMelriDex>("AdsLibsAdmob");
		// Stepping once before the garage is built makes the ad object live before the scene that
		// uses it.
		Host.Step(0.02f);
		GarageScene.Build();
		Host.Run(0.5f);
		// The interstitial calls must come in this order: init, network, cache, then show.
		Assert.Equal(new[] { "Init AdsLibsAdmob", "InitAdNetwork AdMob", "CacheInterstitial", "ShowCachedInterstitial" }, AdsLib.AdsLibManager.calls);
		Assert.True(BurstlyBinding.bannersShown);
		Assert.DoesNotContain("StartOfferwall", BurstlyBinding.calls);

		// Once ads-free is owned, banners and the arena fullscreen ad stop, but the offerwall
		// stays reachable.
		IABAndroidManager.PayFor(Blackboard.storeProductIds[(int)Blackboard.ProductId.AdsFree]);
		Restart();
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		Assert.False(BurstlyBinding.bannersShown);
		Assert.DoesNotContain("ShowBannersPostCloseOfferwall", BurstlyBinding.calls);
		Assert.True(s.shop.offerwallButton.gameObject.activeSelf);
		Scene.Press(s.shop.offerwallButton);
		Assert.Contains("ShowOfferwall", BurstlyBinding.calls);

		Restart();
		ArenaScene.Build();
		Host.Run(0.5f);
		Assert.DoesNotContain("ShowFullscreen", BurstlyBinding.calls);
	}

	[Fact]
	public void J28_RewardedVideosPlayWhenTheyArrive()
	{
		ManagerFyber videos = Scene.Wire(Scene.Add<ManagerFyber>("Videos"));
		Host.Step(0.02f);

		// No video yet: the button does nothing; one that arrives is played once.
		Scene.Press(videos.buttonVideo);
		FyberPlugin.RewardedVideoRequester.Create().Request();
		Host.Step(0.02f);
		Assert.Single(FyberPlugin.Fyber.calls, "Start REWARDED_VIDEO");
		// A second press must not start the video again.
		Scene.Press(videos.buttonVideo);
		Assert.Single(FyberPlugin.Fyber.calls, "Start REWARDED_VIDEO");

		// With no reward waiting, a video asked for with a currency requester plays to its end.
		videos.gameObject.SetActive(false);
		Singleton<FyberManager>.Instance.RewardedVideoRequest(FyberPlugin.VirtualCurrencyRequester.Create());
		Host.Run(0.1f);
		// The manager path starts a second video even with the button object inactive.
		Assert.Equal(2, FyberPlugin.Fyber.calls.Count(c => c == "Start REWARDED_VIDEO"));
	}

	[Fact]
	public void J37_BalancesPurchasesAndSpendsReachAnalytics()
	{
		Blackboard.Instance.IncreaseCoinsCount(6000);
		Blackboard.Instance.IncreaseCreditsCount(7);
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		var events = GameAnalyticsSDK.GameAnalytics.events;
		// Starting balances are reported as soon as the garage opens.
		Assert.Contains("design:balance:softcoin:6000", events);
		Assert.Contains("design:balance:hardcoin:7", events);

		Scene.Press(s.menu.buttonVehiculos);
		Scene.Press(s.cars.transform.Find("Button Van").GetComponent<UIControl>());
		Scene.Press(ChangeCarMenu.coinsButton);
		// Unlocking the van spends 5000 coins and logs one sink event.
		Assert.Contains("resource:Sink:softcoin:5000:Unlock:Van", events);

		string pack = Blackboard.storeProductIds[(int)Blackboard.ProductId.Credits500];
		Blackboard.Instance.BuyProduct(Blackboard.ProductId.Credits500);
		// BuyProduct logs the source and business events itself. The business amount is in cents,
		// so 299 means 2.99 EUR.
		Assert.Contains("resource:Source:hardcoin:500:IAP:" + pack, events);
		Assert.Contains("business:EUR:299:pack:" + pack + ":Store", events);
		UnityPurchasing.PayFor("com.elmenex.riprally.zombierace.gems500");
		// After the paid pack, the player dimension is the last event sent.
		Assert.Equal("dimension02:minnow", events.Last());
	}
}
