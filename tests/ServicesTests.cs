using System.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
	[Fact]
	public void J35_MusicRotatesAndSoundsPlayOnPooledSources()
	{
		AudioClip first = new AudioClip { length = 2 }, second = new AudioClip { length = 2 };
		MusicManager music = MusicManager.Instance;
		music.playList.Add(first);
		music.playList.Add(second);
		music.playMusic(first, true);
		Host.Step(0.02f);
		Assert.Same(first, music.getCurrentMusic());
		Host.Run(2.1f);
		Assert.Same(second, music.getCurrentMusic());
		AudioSource source = music.GetComponentInChildren<AudioSource>();
		music.setVolume(2f);
		Assert.Equal(1f, source.volume);
		music.setVolume(0.5f);
		Assert.Equal(0.5f, source.volume);

		// A button's click and a second sound at once take two pooled sources.
		AudioClip click = new AudioClip(), bang = new AudioClip();
		SpriteButton button = Scene.Add<SpriteButton>("Button");
		button.buttonClickSound = click;
		Scene.Press(button);
		SoundManager.Instance.Play2DSound(bang);
		AudioSource[] sources = SoundManager.Instance.GetComponentsInChildren<AudioSource>();
		Assert.Equal(new[] { click, bang }, sources.Where(s => s.isPlaying).Select(s => s.clip));

		Blackboard.Instance.EnableSound(false);
		Scene.Press(button);
		Assert.Equal(2, sources.Count(s => s.isPlaying));
	}

	[Fact]
	public void J38_TouchesReachControlsThroughTheInputManager()
	{
		Camera ui = null;
		SpriteButton button = null;
		ToggleSpriteButton toggle = null;
		Host.Deferred(() =>
		{
			ui = Scene.Add<Camera>("UI Camera");
			ui.orthographic = true;
			ui.gameObject.AddComponent<InputManager>();
			button = Scene.Add<SpriteButton>("Button");
			button.transform.position = new Vector3(0, 0, 10);
			toggle = Scene.Add<ToggleSpriteButton>("Toggle");
			toggle.transform.position = new Vector3(3, 0, 10);
		});
		Host.Step(0.02f);
		int taps = 0;
		button.onTouch += (input, sender) => taps++;
		Finger.Tap(button);
		Assert.Equal(1, taps);
		Finger.Tap(toggle);
		Assert.Equal(1, toggle.currentStateIndex);

		// Released off the button: cancelled, no tap.
		Finger.At(ui, button.transform.position, TouchPhase.Began);
		Finger.At(ui, new Vector3(-5, 3, 10), TouchPhase.Moved);
		Finger.At(ui, new Vector3(-5, 3, 10), TouchPhase.Ended);
		Assert.Equal(1, taps);
	}

	[Fact]
	public void J41_PopupsShowTheirTextsAndRunTheirCallbacks()
	{
		Blackboard.Instance.EnableRegularGame();
		Blackboard.Instance.SetFirstUpgradeConsumed();
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		InputManager input = GameObject.Find("UI Camera").GetComponent<InputManager>();

		// Coins can pay the upgrade, credits can't.
		PopUpConfirmationUpgrade upgrade = s.garage.confirmationDialogUpgrade;
		bool? withCredits = null;
		upgrade.onContinue += credits => withCredits = credits;
		upgrade.Activate("UPGRADE_TITLE", "UPGRADE_MESSAGE", new CostManager.LevelCost(250, 3), false, true);
		Assert.False(upgrade.buyWithCreditsButton.Enable);
		Assert.Equal(Color.red, upgrade.creditsCostLabel.topColor);
		Scene.Press(upgrade.buyWithCreditsButton);
		Assert.Null(withCredits);
		Scene.Press(upgrade.buyWithCoinsButton);
		Assert.False(withCredits);
		Host.Run(1f);
		Assert.False(upgrade.gameObject.activeSelf);

		// The message dialog closes an open confirmation and holds the input until it is closed.
		s.garage.confirmationDialogUnlock.Activate("UNLOCK_TITLE", "UNLOCK_MESSAGE", 2, 5, 10, true);
		bool exited = false;
		s.garage.messageDialog.onExit += () => exited = true;
		s.garage.ShowMessageDialog("PURCHASE_SUCCESS_TITLE", "PURCHASE_SUCCESS_MESSAGE", input);
		Assert.False(s.garage.confirmationDialogUnlock.gameObject.activeSelf);
		Assert.Equal(LocalizationManager.getInstance().GetText("PURCHASE_SUCCESS_MESSAGE"), Scene.Shown(s.garage.messageDialog.message));
		Assert.True(input.ignoreInput);
		Scene.Press(s.garage.messageDialog.continueButton);
		Assert.True(exited);
		Assert.False(input.ignoreInput);
		Assert.False(s.garage.messageDialog.gameObject.activeSelf);

		// The purchase error and success popups.
		PopUpError error = null;
		PopUpSuccess success = null;
		Host.Deferred(() =>
		{
			error = Scene.Add<PopUpError>("Error");
			Scene.Add<SpriteButton>("Retry Button", error.transform);
			Scene.Add<SpriteButton>("Cancel Button", error.transform);
			success = Scene.Add<PopUpSuccess>("Success");
			Scene.Add<SpriteButton>("Accept Button", success.transform);
		});
		bool retried = false, completed = false;
		error.onRetryPurchase += () => retried = true;
		success.onCompletedPurchase += () => completed = true;
		Scene.Press(error.transform.Find("Retry Button").GetComponent<SpriteButton>());
		Scene.Press(success.transform.Find("Accept Button").GetComponent<SpriteButton>());
		Host.Run(1f);
		Assert.True(retried && completed);
		Assert.False(error.gameObject.activeSelf || success.gameObject.activeSelf);
	}

	[Fact]
	public void J42_WithoutAGamepadTheCursorStaysOff()
	{
		Blackboard.Instance.EnableRegularGame();
		Blackboard.Instance.SetFirstUpgradeConsumed();
		Cursor.Instance.Enable(true);
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		Assert.False(Cursor.Instance.CursorEnabled());
		// The back button is the touch one, not the pad's.
		Scene.Press(s.menu.buttonVehiculos);
		Host.Step(0.02f);
		Assert.True(s.cars.gameObject.activeSelf);
	}
}
