/*
 * Keeps the current language in PlayerPrefs, falling back to the system language, and looks up
 * strings in the data that LanguageXmlReader loads.
 */
using UnityEngine;

public static class Translator
{
	public static void Init()
	{
		if (LanguageXmlReader.Instance.Data != null)
		{
			return;
		}
		// Assigning the stored language to itself runs the setter, which loads the data, publishes
		// LanguageChangeEvent and saves the preference.
		Language = Language;
	}

	public static string Translate(string key)
	{
		if (LanguageXmlReader.Instance.Data.ContainsKey(key))
		{
			return LanguageXmlReader.Instance.Data[key];
		}
		// A key missing from the data is returned unchanged.
		return key;
	}

	public static bool IsRussian
	{
		get
		{
			switch (Language)
			{
			case SystemLanguage.Russian:
			case SystemLanguage.Ukrainian:
			case SystemLanguage.Belarusian:
				return true;
			default:
				return false;
			}
		}
	}

	public static SystemLanguage Language
	{
		get
		{
			return (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), PlayerPrefs.GetString("Language", Application.systemLanguage.ToString()));
		}
		set
		{
			LanguageXmlReader.Instance.Read(value);
			EventsBus.Publish(new LanguageChangeEvent());
			PlayerPrefs.SetString("Language", value.ToString());
			PlayerPrefs.Save();
		}
	}
}
