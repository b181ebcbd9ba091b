using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts and sprite paths in the language of the options (OptionSetting.language, a native
/// language ID, turned into the app language 0 ja, 1 en, 2 ko, 3 zh-Hans, 4 zh-Hant).
/// The texts are the data Resources/Data/LOCALIZE_TEXT; a text missing in a language falls back to
/// English, and a missing key gives the key itself.
/// </summary>
public class Localize
{
	/// <summary>
	/// One entry per key; text[i] is the text in app language i.
	/// </summary>
	[System.Serializable]
	public class Entry
	{
		public string key;
		public string[] text;
	}

	public class TextTable : ScriptableObject
	{
		public Entry[] texts;
	}

	const string TEXT_PATH = "Data/LOCALIZE_TEXT";
	const int ENGLISH = 1;
	static readonly string[] LANGUAGES = { "ja", "en", "ko", "zh-Hans", "zh-Hant" };

	static Localize instance;

	/// <summary>
	/// Made and loaded on first use.
	/// </summary>
	public static Localize Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Localize();
				instance.Load();
			}
			return instance;
		}
	}

	private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

	/// <summary>
	/// Code of the current language, also its folder for sprites ("ja", "en", ...).
	/// </summary>
	public string Language { get; private set; }

	/// <summary>
	/// Reads the language from the options (the system language while there are none) and
	/// reloads the texts.
	/// </summary>
	public void Load()
	{
		int id = OptionSetting.Instance != null ? OptionSetting.Instance.language : NXNativePlugins.GetLanguageID();
		int index = NXNativePlugins.GetLanguageID2AppLangId((NXNativePlugins.Language)id);
		if (index < 0 || index >= LANGUAGES.Length)
		{
			index = ENGLISH;
		}
		Language = LANGUAGES[index];

		texts.Clear();
		TextTable table = Resources.Load<TextTable>(TEXT_PATH);
		if (table == null || table.texts == null)
		{
			return;
		}
		for (int i = 0; i < table.texts.Length; i++)
		{
			string[] text = table.texts[i].text;
			if (text == null)
			{
				continue;
			}
			string value = index < text.Length ? text[index] : null;
			if (string.IsNullOrEmpty(value) && ENGLISH < text.Length)
			{
				value = text[ENGLISH];
			}
			texts[table.texts[i].key] = value ?? "";
		}
	}

	public string GetText(string key)
	{
		string value;
		if (key != null && texts.TryGetValue(key, out value))
		{
			return value;
		}
		return key;
	}

	/// <summary>
	/// Resources path of a localized sprite: Localize/[language]/[key].
	/// </summary>
	public string GetSpriteFilePath(string key)
	{
		return "Localize/" + Language + "/" + key;
	}

	/// <summary>
	/// Resources path of a manual page (from 1): Localize/[language]/Manual/[page].
	/// </summary>
	public string GetManualSpritePath(int page)
	{
		return "Localize/" + Language + "/Manual/" + page;
	}
}
