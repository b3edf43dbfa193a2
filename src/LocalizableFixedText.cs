/*
 * Shows the localized string for keyText on this object's FixedText component and refreshes it
 * when the language changes. Awake looks for a FixedTextMesh first and then a FixedSpriteFont.
 * Start and setKey fill the text from LocalizationManager. While the component is enabled, it
 * listens to the manager's onLanguageChanged event. If no language is loaded, the current text is
 * kept and a warning is logged.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(exSpriteFont))]
[RequireComponent(typeof(FixedSpriteFont))]
public class LocalizableFixedText : MonoBehaviour
{
	public string keyText;
	private FixedText cachedText;
	public bool deactivateOnNotFound = true;

	void  Awake()
	{
		cachedText= GetComponent<FixedTextMesh>();
		if(cachedText==null)
		{
			cachedText = GetComponent<FixedSpriteFont>();
			if(cachedText==null)
			{
				Logger.LogError("LocalizableFixedText.Awake(): FixedText couldn't be find on '" + gameObject.name + "'.");
			}
		}
	}
	
	void  Start()
	{
		updateText();
	}
	
	public void  setKey(string _key)
	{
		keyText= _key;
		updateText();
	}
	
	public void  updateText()
	{
		if (LocalizationManager.getInstance().hasLanguageLoaded())
		{
			cachedText.text= LocalizationManager.getInstance().GetText(keyText);
			// updateScale runs after every text change so the component can fit the new string.
			cachedText.updateScale();
		}
		else
		{
			Logger.LogWarning("LocalizableFixedText.updateText(): text '" + keyText + "' couldn't be find. Localization manager has no Language loaded");
		}
	}

	void OnEnable()
	{
		// The handler is added in OnEnable and removed in OnDisable, so disabled objects are not
		// refreshed. Removal works with a new delegate because delegates with the same target and
		// method compare equal.
		LocalizationManager.getInstance().onLanguageChanged += new LocalizationManager.LanguageChangedHandler(onLanguageChanged);
	}

	void OnDisable()
	{
		LocalizationManager.getInstance().onLanguageChanged -= new LocalizationManager.LanguageChangedHandler(onLanguageChanged);
	}

	public void onLanguageChanged()
	{
		updateText();
	}
}
