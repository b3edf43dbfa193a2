using UnityEngine;

/// <summary>
/// A text label. Text set through a key follows the language: it is translated again whenever
/// the language changes; literal text replaces the key.
/// </summary>
public abstract class BravoText : MonoBehaviour
{
	private string key;
	private string[] tags;
	private string[] values;

	protected abstract void ShowText(string _text);
	public abstract void UpdateScale();

	public void SetText(string _text)
	{
		key = null;
		ShowText(_text);
	}

	public void SetKey(string _key)
	{
		SetKey(_key, null, null);
	}

	public void SetKey(string _key, string[] _tags, string[] _values)
	{
		key = _key;
		tags = _tags;
		values = _values;
		Translate();
	}

	private void Translate()
	{
		if (key != null)
		{
			ShowText(tags == null ? LocalizationManager.getInstance().GetText(key) : LocalizationManager.getInstance().GetText(key, tags, values));
		}
	}

	void OnEnable()
	{
		LocalizationManager.getInstance().onLanguageChanged += Translate;
	}

	void OnDisable()
	{
		LocalizationManager.getInstance().onLanguageChanged -= Translate;
	}
}
