/*
 * Replaces the attached Text's content every frame with the LanguageDictionary entry for Key; when
 * the key is missing, the text stays unchanged and a message is logged.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslateText : MonoBehaviour
{
	Text textComponent;
	string text;
	public string Key;

	void Update ()
	{

		textComponent = GetComponent<Text> ();
		text = textComponent.text;

		if (LanguageDictionary.stringList.ContainsKey (Key)) {
						textComponent.text = LanguageDictionary.stringList [Key];
				} else {
						Debug.Log ("algunas keys dan error");
				}
	}
}
