/*
 * Restores and changes the game's language through LanguageDictionary and keeps the choice in
 * PlayerPrefs under "Idioma". Awake maps the stored code to a language. Each public setter applies
 * one language and stores its code, so the next Awake restores it.
 */
using UnityEngine;

public class SetLanguage : MonoBehaviour {
	
	int languageCode;
	bool change;
	
	void Awake()
	{
		// Codes are 1 Spanish, 2 English, 3 French, 4 German and 5 Italian. With no stored key,
		// the default 1 gives Spanish, and any other value leaves the language unchanged.
		languageCode = PlayerPrefs.GetInt("Idioma",1);

		if( languageCode == 1)
			LanguageDictionary.SetLanguage(SystemLanguage.Spanish);

		else if(languageCode == 2)
			LanguageDictionary.SetLanguage(SystemLanguage.English);
		
		else if(languageCode == 3)
			LanguageDictionary.SetLanguage(SystemLanguage.French);
				
		else if(languageCode == 4)
			LanguageDictionary.SetLanguage(SystemLanguage.German);	
		
		else if(languageCode == 5)
			LanguageDictionary.SetLanguage(SystemLanguage.Italian);
		
		// Logs the device's system language, which can differ from the language just applied.
		Debug.Log("Language set: " + Application.systemLanguage);
	}

	void Update () {
		
	}
	
	public void SetEnglish()
	{
		LanguageDictionary.SetLanguage(SystemLanguage.English);
		languageCode = 2;
		PlayerPrefs.SetInt("Idioma", languageCode);
		change = true;
	}
	
	public void SetFrench()
	{		
		LanguageDictionary.SetLanguage(SystemLanguage.French);
		languageCode = 3;
		PlayerPrefs.SetInt("Idioma", languageCode);
		change = true;
	}
	
	public void SetSpanish()
	{
		LanguageDictionary.SetLanguage(SystemLanguage.Spanish);		
		languageCode = 1;
		PlayerPrefs.SetInt("Idioma", languageCode);	
		change = true;
	
	}
	
	public void SetItalian()
	{
		LanguageDictionary.SetLanguage(SystemLanguage.Italian);		
		languageCode = 5;
		PlayerPrefs.SetInt("Idioma", languageCode);	
		change = true;
	}
	
	public void SetGerman()
	{
		LanguageDictionary.SetLanguage(SystemLanguage.German);		
		languageCode = 4;
		PlayerPrefs.SetInt("Idioma", languageCode);	
		change = true;
	}
	
}
