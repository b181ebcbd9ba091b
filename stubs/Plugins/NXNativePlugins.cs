// Stand-in for the NXNativePlugins native plugin: the system language, read from the SYSTEM_LANGUAGE setting (a Language name, default ENGLISH), and its mapping to the game's language index.
using System;

public static class NXNativePlugins
{
	public enum Language
	{
		JAPANESE = 0,
		ENGLISH = 1,
		CHINESE = 6,
		KOREAN = 7,
		CHINESE_TAIWANESE = 11,
		CHINESE_SIMPLIFIED = 15,
		CHINESE_TRADITIONAL = 16,
	}

	public static int GetLanguageID()
	{
		return (int)(Enum.TryParse(Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE"), true, out Language language) ? language : Language.ENGLISH);
	}

	// App language index: 0 ja, 1 en, 2 ko, 3 zh-Hans, 4 zh-Hant.
	public static int GetLanguageID2AppLangId(Language id)
	{
		switch (id)
		{
			case Language.JAPANESE: return 0;
			case Language.KOREAN: return 2;
			case Language.CHINESE:
			case Language.CHINESE_SIMPLIFIED: return 3;
			case Language.CHINESE_TAIWANESE:
			case Language.CHINESE_TRADITIONAL: return 4;
			default: return 1;
		}
	}
}
