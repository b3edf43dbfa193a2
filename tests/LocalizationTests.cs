/*
 * Checks that a label keyed to a text shows it in whichever language was last loaded, that an
 * unknown key comes back as itself, and that the checkpoint screen's title follows the saved
 * language code.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests : GameTest
{
	[Fact]
	public void J33_TextsLoadedAndLabelsFollowTheLanguage()
	{
		LocalizationManager texts = LocalizationManager.getInstance();
		LocalizableFixedText label = null;
		Host.Deferred(() =>
		{
			label = Scene.Add<LocalizableFixedText>("Label");
			label.keyText = "HUD_NEW_WAVE";
		});
		texts.LoadLanguage("Spanish");
		Host.Step(0.02f);
		Assert.Equal("¡Nueva oleada!", label.GetComponent<exSpriteFont>().text);
		// No step follows this load, so the label has to take the new text during LoadLanguage
		// itself.
		texts.LoadLanguage("German");
		Assert.Equal("Neue Welle!", label.GetComponent<exSpriteFont>().text);
		Assert.Equal("NO_SUCH_KEY", texts.GetText("NO_SUCH_KEY"));

		// The checkpoint screen's dictionary follows the saved language code.
		PlayerPrefs.SetInt("Idioma", 3);
		Host.Deferred(() =>
		{
			Scene.Add<SetLanguage>("Language");
			Scene.Add<Text>("Title");
			Scene.Add<TranslateText>("Title").Key = "TITULO";
		});
		// One step lets the deferred objects start, so the title is translated before it is read.
		Host.Step(0.02f);
		Assert.Equal("Qu'est-ce que vous voulez vague apparaître?", GameObject.Find("Title").GetComponent<Text>().text);
	}
}
