using System.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
	[Fact]
	public void J35_MusicRotatesAndSoundsPlayOnPooledSources()
	{
		AudioClip first = new AudioClip { length = 2 }, second = new AudioClip { length = 2 };
		// The songs are put in the play list in the editor.
		Host.Deferred(() => Scene.Add<MusicManager>("Music").playList = new System.Collections.Generic.List<AudioClip> { first, second });
		MusicManager music = MusicManager.Instance;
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
		// A faded switch ends at the set volume.
		music.playMusic(first, true, 1f, true);
		Host.Run(1f);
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

		// A touch the system cancels is no tap, and frees the finger for the next one.
		Finger.At(ui, button.transform.position, TouchPhase.Began);
		Finger.At(ui, button.transform.position, TouchPhase.Canceled);
		Assert.Equal(1, taps);
		Assert.Empty(button.touchesIds);
		Finger.At(ui, button.transform.position, TouchPhase.Began);
		Finger.At(ui, button.transform.position, TouchPhase.Ended);
		Assert.Equal(2, taps);

		// A switched-off camera in front leaves the touches to the one behind it.
		Camera top = Scene.Add<Camera>("Top Camera");
		top.depth = 5;
		top.gameObject.AddComponent<InputManager>().enabled = false;
		Finger.At(ui, button.transform.position, TouchPhase.Began);
		Finger.At(ui, button.transform.position, TouchPhase.Ended);
		Assert.Equal(3, taps);

		// Switched off, a button takes its single-texture disabled look.
		Texture2D off = new Texture2D(8, 8);
		button.buttonDisable = new SpriteInfo { name = "Off", singleTexture = off };
		button.Enable = false;
		Assert.Same(off, button.GetComponent<Renderer>().material.mainTexture);
	}

	[Fact]
	public void J38_PasswordFieldKeepsItsTextThroughEditsAndCancels()
	{
		InputField field = null;
		Host.Deferred(() =>
		{
			Scene.Add<Camera>("UI Camera").gameObject.AddComponent<InputManager>();
			Scene.Add<exSpriteFont>("Password");
			Scene.Add<FixedSpriteFont>("Password");
			field = Scene.Add<InputField>("Password");
			field.isPassword = true;
			field.transform.position = new Vector3(0, 0, 10);
		});
		Host.Step(0.02f);
		exSpriteFont shown = field.GetComponent<exSpriteFont>();
		string committed = null;
		field.OnInputFieldEvent += text => committed = text;

		// Typed and committed with Enter: listeners get the text, the screen the mask.
		Finger.Tap(field);
		Input.inputString = "abc\n";
		Host.Step(0.02f);
		Assert.Equal("abc", committed);
		Assert.Equal("***", shown.text);

		// Switched off and on again, it keeps the text.
		field.gameObject.SetActive(false);
		field.gameObject.SetActive(true);
		Assert.Equal("abc", field.GetCurrentText());

		// A tap while editing cancels back to the text, still masked.
		Finger.Tap(field);
		Input.inputString = "x";
		Host.Step(0.02f);
		Finger.Tap(field);
		Assert.Equal("abc", field.GetCurrentText());
		Assert.Equal("***", shown.text);

		// Switched off while editing, the edit is dropped, and typing waits for the next tap.
		Finger.Tap(field);
		field.gameObject.SetActive(false);
		field.gameObject.SetActive(true);
		Input.inputString = "y";
		Host.Step(0.02f);
		Assert.Equal("abc", field.GetCurrentText());

		// On a phone, the keyboard's last text is committed; a cancelled keyboard commits nothing.
		Application.platform = RuntimePlatform.Android;
		Finger.Tap(field);
		TouchScreenKeyboard.last.text = "abcd";
		TouchScreenKeyboard.last.done = true;
		Host.Step(0.02f);
		Assert.Equal("abcd", committed);
		Finger.Tap(field);
		TouchScreenKeyboard.last.text = "zz";
		TouchScreenKeyboard.last.done = true;
		TouchScreenKeyboard.last.wasCanceled = true;
		Host.Step(0.02f);
		Assert.Equal("abcd", field.GetCurrentText());
		Assert.Equal("abcd", committed);
	}

	[Fact]
	public void J38_ListAndBarSnapToTheirSteps()
	{
		ScrollList list = null;
		SlideBar bar = null;
		GameObject[] rows = new GameObject[3];
		Host.Deferred(() =>
		{
			list = Scene.Add<ScrollList>("List");
			list.scrollType = ScrollList.ScrollType.VERTICAL;
			list.snapping = true;
			list.scrollListLayer = "UI";
			Scene.Wire(list);
			for (int i = 0; i < 3; i++)
			{
				rows[i] = Scene.Obj("Row" + i);
				rows[i].transform.position = new Vector3(0, -2 * i, 0);
			}
			list.scrollableElements = rows;
			list.snapPosition.position = new Vector3(0, -1.5f, 0);
			list.upperLimit.position = new Vector3(0, -1, 0);
			list.lowerLimit.position = new Vector3(0, -3, 0);

			bar = Scene.Add<SlideBar>("Bar");
			bar.transform.position = new Vector3(100, 0, 0);
			bar.dragableAnchor = Scene.Add<SlideBarDragableAnchor>("Bar/Anchor");
			bar.maxValue = 10;
			bar.maxDistance = 10;
			bar.movementAxis = Vector3.right;
			bar.snap = true;
			bar.snapUmbral = 0.5f;
		});
		Host.Step(0.02f);

		// Released, the list eases its nearest row onto the snap point.
		Scene.Press(list);
		Host.Run(2f);
		Assert.Equal(-1.5f, rows[1].transform.position.y, 2);

		// Cleared twice, the list still takes a touch.
		list.Reset();
		list.Reset();
		Scene.Press(list);

		// Dragged forward from the start, the bar steps to its next value.
		bar.dragableAnchor.OnTouchMoved(new DeviceInput(), new Vector3(100.1f, 0, 0));
		bar.dragableAnchor.OnTouchMoved(new DeviceInput(), new Vector3(102f, 0, 0));
		Assert.Equal(1, bar.GetRoundedCurrentValue());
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
