using UnityEngine;

/// <summary>
/// Loads the saved language at startup and saves a new choice under the "Idioma" key: 1 Spanish, 2
/// English, 3 French, 4 German, 5 Italian.
/// </summary>
public class SetLanguage : MonoBehaviour {
	
	int res;
	bool change;
	
	void Awake()
	{
		// With nothing saved, the default is 1 (Spanish); any value outside 1..5 leaves the
		// dictionary language unchanged.
		res = PlayerPrefs.GetInt("Idioma",1);

		if( res == 1)
			LanguageDictionary.SetLanguage(SystemLanguage.Spanish);

		else if(res == 2)
			LanguageDictionary.SetLanguage(SystemLanguage.English);
		
		else if(res == 3)
			LanguageDictionary.SetLanguage(SystemLanguage.French);
				
		else if(res == 4)
			LanguageDictionary.SetLanguage(SystemLanguage.German);	
		
		else if(res == 5)
			LanguageDictionary.SetLanguage(SystemLanguage.Italian);
		
		// This logs the device language, not the language set above.
		Debug.Log("Language set: " + Application.systemLanguage);
	}

	void Update () {
		
	}
	
	public void SetEnglish()
	{
		LanguageDictionary.SetLanguage(SystemLanguage.English);
		res = 2;
		PlayerPrefs.SetInt("Idioma", res);
		change = true;
	}
	
	public void SetFrench()
	{		
		LanguageDictionary.SetLanguage(SystemLanguage.French);
		res = 3;
		PlayerPrefs.SetInt("Idioma", res);
		change = true;
	}
	
	public void SetSpanish()
	{
		LanguageDictionary.SetLanguage(SystemLanguage.Spanish);		
		res = 1;
		PlayerPrefs.SetInt("Idioma", res);	
		change = true;
	
	}
	
	public void SetItalian()
	{
		LanguageDictionary.SetLanguage(SystemLanguage.Italian);		
		res = 5;
		PlayerPrefs.SetInt("Idioma", res);	
		change = true;
	}
	
	public void SetGerman()
	{
		LanguageDictionary.SetLanguage(SystemLanguage.German);		
		res = 4;
		PlayerPrefs.SetInt("Idioma", res);	
		change = true;
	}
	
}
