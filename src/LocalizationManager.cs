/*
 * Loads a delimited text asset from Resources and serves one language column of it as a
 * key-to-text lookup. The asset's first row names the languages by column, and every later row
 * starts with a key. The table, the current language and the column index are static, so all
 * instances share them. The event lives on the lazily created singleton returned by getInstance.
 * LoadLanguage fills the table and raises onLanguageChanged after a full read. The GetText
 * overloads read the table and fall back to the key or an empty string.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class LocalizationManager : ScriptableObject
{
	public delegate void LanguageChangedHandler();
	public event LanguageChangedHandler onLanguageChanged;


	/// <summary>
	/// Column of the current language, set while the header row is scanned. If no header cell
	/// matches, it ends equal to the header's cell count.
	/// </summary>
	private static int currentLanguageIndex= 0;
	private static Hashtable textTable= null;
	private static string currentLanguage= null;
	
	public SystemLanguage defaultLanguage= SystemLanguage.English;
	public string PathOnResources= "Localization/";
	public string TextFileName = "texts";
	public string TextFileSplitter = ";";
	
    private static LocalizationManager m_instance = null;

    public static LocalizationManager getInstance()
    {
        if (m_instance == null)
        {
            // A fresh instance has the default field values, so the asset is loaded from
            // "Localization/texts" and split on ';'.
            m_instance = ScriptableObject.CreateInstance<LocalizationManager>();
        }
        return m_instance;
    }
	
	//Loads the texts of the specified language from the texts file
	public bool LoadLanguage(SystemLanguage language)
	{
		bool Completed = false;
		string newLang = System.Enum.GetName(typeof(SystemLanguage), language);
		
		// Reloads only when the language name changes or the table is empty. Asking again for the
		// language already loaded returns false without rereading.
		if (currentLanguage != newLang || !hasLanguageLoaded())
		{
			// The name is stored before the asset is checked, so getLanguageLoaded reports the new
			// name even when loading fails.
			currentLanguage = newLang;
			string textName = PathOnResources + TextFileName;
			TextAsset assetLanguage = (TextAsset)Resources.Load(textName, typeof(TextAsset));
			
			if (assetLanguage == null)
			{
				Logger.LogError("LocalizationManager.LoadLanguage(" + currentLanguage +"): " + textName + " file not found");
				return Completed;
			}
		
			if (textTable == null)
			{
				textTable = new Hashtable();
			}
			// Clearing before parsing means that, if the language column is missing from the
			// header, hasLanguageLoaded is false until the English fallback fills the table.
			textTable.Clear();
		
			StringReader reader = new StringReader (assetLanguage.text);
		
			string line;
			
			bool found = false;
			
			//first split the first row to check which column is associated with current language
			if ((line = reader.ReadLine()) != null) 
			{
				// Each character of TextFileSplitter is a separate separator, not the whole
				// string.
				string[] splittedLine= line.Split(TextFileSplitter.ToCharArray());
				for (currentLanguageIndex= 0; currentLanguageIndex < splittedLine.Length; currentLanguageIndex++) 
				{
					// Header cells must equal the upper-cased enum name exactly, with no trimming.
					// For example, SystemLanguage.Spanish matches only a cell reading "SPANISH".
					if (splittedLine[currentLanguageIndex] == currentLanguage.ToUpper())
					{
						found= true;
						break;
					}
				}
			}
			

			
			//let's read the localized strings
			if (found)
			{
				while (true)
				{
					line= reader.ReadLine();
					if (line != null)
					{
						// A literal backslash followed by n in the file becomes a real newline
						// before the row is split.
						line = line.Replace("\\n", "\n");
					
						string[] splittedLine = line.Split (TextFileSplitter.ToCharArray());

						string key= splittedLine[0];

						// Rows with an empty first cell, such as blank lines, are skipped. For a
						// repeated key the first row wins and later rows only log a warning.
						if (!string.IsNullOrEmpty(key))
						{

							if (textTable.ContainsKey(key))
							{
								Logger.LogWarning("LocalizationManager.LoadLanguage(" + newLang + "): Duplicated key '" + key + "' on language: " + currentLanguage.ToUpper());
							}
							else
							{
								// A row with too few cells for the language column gets no entry,
								// so GetText later returns the key itself.
								if (splittedLine.Length > currentLanguageIndex)
								{

									string translation = splittedLine[currentLanguageIndex];
									textTable.Add(key, translation);
								}
								else
								{
									Logger.LogError(splittedLine[0] + " key in " + assetLanguage.name + " has empty value in the selected language" + currentLanguage);
								}
							}
						}
					}
					else
					{
						Completed = true;
						break;
					}
				}

				// Listeners are notified only after the whole file has been read.
				if (onLanguageChanged != null)
				{
					onLanguageChanged();
				}


			}
			else if (language != SystemLanguage.English)
			{
				// If the header lacks the requested language, English is loaded instead. This
				// call's result is ignored, so the outer call still returns false. If English is
				// also missing, no further fallback happens.
				LoadLanguage("English");
			}

			reader.Close();
			
			assetLanguage = null;
				
			
			
			return Completed;
		}
		
		return Completed;
	}

	public bool LoadLanguage(string _language)
	{
		return LoadLanguage(ToSystemLanguage(_language));
	}

	public SystemLanguage ToSystemLanguage(string _language)
	{
		// Codes or names are matched case-insensitively, and anything else maps to English. For
		// example, "pt" gives English, so NormalizeLanguage("pt") returns "English".
		switch(_language.ToLower())
		{
			case "es":
			case "spanish":
				return SystemLanguage.Spanish;
			case "en":
			case "english":
				return SystemLanguage.English;
			case "fr":
			case "french":
				return SystemLanguage.French;
			case "de":
			case "german":
				return SystemLanguage.German;
			case "it":
			case "italian":
				return SystemLanguage.Italian;
			default:
				return SystemLanguage.English;
		}
	}

	public void forcedLoadLanguageEvent()
	{
		if (onLanguageChanged != null)
		{
			onLanguageChanged();
		}
	}

	public string NormalizeLanguage(string _language)
	{
		return ToSystemLanguage(_language).ToString();
	}
	
	public bool hasLanguageLoaded()
	{
		// "Loaded" means the table holds at least one entry. A language column that produced no
		// rows therefore counts as not loaded.
		if (textTable != null && textTable.Count > 0){
			return true;
		}
		return false;
	}
	
	public string getLanguageLoaded()
	{
		return currentLanguage;
	}

	// get localized text for the current language.
	public string GetText (string key)
	{
		// Returns an empty string when nothing is loaded. A missing key or an empty translation
		// returns the key, so GetText("TITLE") without a TITLE row gives "TITLE".
		if (hasLanguageLoaded())
		{
			if (textTable.ContainsKey(key))
			{
				string value= (string)textTable[key];
				if (value == string.Empty)
				{
					return key;
				}
				return value;
			}
			
			return key;
		}
		return string.Empty;
	}
	
	// get localized text for the current language and replace a tag with a new value.
	// Logs a warning if the tag not exist on the text.
	public string GetText(string key, string tagToReplace, string newText)
	{
		string text= GetText(key);
		// Tags are replaced unless no language is loaded, because the key fallback keeps text
		// non-empty otherwise.
		if (!string.IsNullOrEmpty(text))
		{
			text= replaceTextTag(text, tagToReplace, newText);
		}
		return text;
	}
	
	// get localized text for the current language and replace an array of tags with a new values.
	// Both arrays must have the same length. 
	// Logs a warning if any tag not exist on the text.
	public string GetText(string key, string[] tagsToReplace, string[] newTexts)
	{
		string text= GetText(key);
		if (!string.IsNullOrEmpty(text))
		{
			// The loop runs over tagsToReplace, so newTexts needs at least as many entries.
			for(int i= 0; i < tagsToReplace.Length; i++)
			{
				text= replaceTextTag(text, tagsToReplace[i], newTexts[i]);
			}
		}
		return text;
	}
	
	public int GetTextLines (string key)
	{
		if (textTable != null)
		{
			if (textTable.ContainsKey(key))
			{
				// Counts the '|'-separated segments of the stored text: "a|b|c" gives 3 and an
				// empty entry gives 1. A missing key gives 0 instead of the key fallback used by
				// GetText.
				string[] matches = ((string)textTable[key]).Split(new string[]{"|"},System.StringSplitOptions.None);
				return matches.Length;
			}
			
			return 0;
		}
		return 0;
	}

	private string replaceTextTag(string _text, string _tag, string _newText)
	{
		string result= _text;
		// Replace swaps every occurrence of the tag. If the tag is absent, the text is returned
		// unchanged and a warning is logged.
		if (result.Contains(_tag))
		{
			result= result.Replace(_tag, _newText);
		}
		else
		{
			Debug.LogWarning("LocalizationManager.replaceTextTag(" + _text +", " + _tag + ", " + _newText + "): Text not contain tag '" + _tag + "'");
		}
		
		return result;
	}

}
