/*
 * Holds the game's on-screen text as a key-to-text table that SetLanguage rebuilds for a chosen
 * system language. Each supported language fills the same six keys, so callers can look a key up
 * without knowing the language. Any other language leaves the table empty.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LanguageDictionary
{
	/// <summary>
	/// Starts empty, so lookups made before SetLanguage find no keys.
	/// </summary>
	public static Dictionary<string,string> stringList=new Dictionary<string, string>();
	public static void SetLanguage(SystemLanguage lang)
	{
		// A new instance is assigned instead of clearing the old one, so any reference taken
		// before this call keeps the previous language's table.
		stringList= new Dictionary<string, string>();
		switch(lang)
		{
			// Unknown falls through to Spanish, making Spanish the fallback when the platform
			// cannot report a language.
			case SystemLanguage.Spanish:
			case SystemLanguage.Unknown:
			{
				stringList.Add ("TITULO","¿En qué oleada quieres aparecer?");
				stringList.Add ("VIDEO","Jugar GRATIS");
				// GRATUITO and DIAMANTES carry the same text in every language.
				stringList.Add ("GRATUITO","COMENZAR");
				stringList.Add ("DIAMANTES","COMENZAR");
				stringList.Add ("VIDEO_NO_DISPONIBLE","No hay vídeos disponibles");
				stringList.Add ("CONTINUAR","CONTINUAR");
				break;
			}
		}
		// lang can match at most one of these checks, so only one block adds keys and Add never
		// meets a duplicate. A language with no branch, such as Portuguese, passes every check and
		// leaves the table empty.
		if (lang == SystemLanguage.French)  
		{ 
			stringList.Add ("TITULO","Qu'est-ce que vous voulez vague apparaître?");
			stringList.Add ("VIDEO","Jouer GRATUITEMENT");
			stringList.Add ("GRATUITO","DÉBUT");
			stringList.Add ("DIAMANTES","DÉBUT");
			stringList.Add ("VIDEO_NO_DISPONIBLE","Aucune vidéo disponible");
			stringList.Add ("CONTINUAR","CONTINUER");
		}
		if (lang == SystemLanguage.Italian)  
		{
			stringList.Add ("TITULO","Cosa onda che si desidera visualizzare?");
			stringList.Add ("VIDEO","Gioca GRATIS");
			stringList.Add ("GRATUITO","INIZIO");
			stringList.Add ("DIAMANTES","INIZIO");
			stringList.Add ("VIDEO_NO_DISPONIBLE","Non ci sono video disponibili");
			stringList.Add ("CONTINUAR","CONTINUA");
		}
		if (lang == SystemLanguage.German)  
		{
			stringList.Add ("TITULO","Was winken Ihnen angezeigt werden soll?");
			stringList.Add ("VIDEO","Spiele KOSTENLOS");

			stringList.Add ("GRATUITO","ANFANG");
			stringList.Add ("DIAMANTES","ANFANG");
			stringList.Add ("VIDEO_NO_DISPONIBLE","Es stehen keine Videos zur Verfügung");
			stringList.Add ("CONTINUAR","FORTSETZEN");
		}
		if (lang == SystemLanguage.English)  
		{
			stringList.Add ("TITULO","What wave do you want to appear on?");
			stringList.Add ("VIDEO","Play FREE");
			stringList.Add ("GRATUITO","START");
			stringList.Add ("DIAMANTES","START");
			stringList.Add ("VIDEO_NO_DISPONIBLE","There aren’t any videos available");
			stringList.Add ("CONTINUAR","CONTINUE");
		}
	}
}
