using System.Collections.Generic;

/// <summary>
/// The user's save (SaveData's UserData file): entry 0 is OptionSetting's JSON, entry 1 the
/// ranking string.
/// </summary>
public static class SaveUser
{
	const int INDEX_OPTION = 0;
	const int INDEX_RANKING = 1;

	private static string optionData = "";
	private static string rankingData = "";

	/// <summary>
	/// Never null: an empty string means no ranking saved yet.
	/// </summary>
	public static string RankingData
	{
		get { return rankingData; }
		set { rankingData = value ?? ""; }
	}

	/// <summary>
	/// Reads the file, gives the options to OptionSetting (the first-run settings when none are
	/// saved) and reloads the texts in the loaded language.
	/// </summary>
	public static void loadLocalUserSaveData()
	{
		List<string> list;
		if (SaveData.readFile(SaveData.LocalSaveType.UserData, out list))
		{
			optionData = list.Count > INDEX_OPTION ? list[INDEX_OPTION] : "";
			rankingData = list.Count > INDEX_RANKING ? list[INDEX_RANKING] : "";
		}

		if (OptionSetting.Instance != null)
		{
			// 初回起動時
			if (string.IsNullOrEmpty(optionData))
			{
				optionData = OptionSetting.Instance.GetInitString();
			}
			OptionSetting.Instance.Load(optionData);
		}
		Localize.Instance.Load();
	}

	/// <summary>
	/// Writes the current options and the ranking string; the options last read are kept while
	/// there is no OptionSetting.
	/// </summary>
	public static void saveLocalUserSaveData()
	{
		if (OptionSetting.Instance != null)
		{
			optionData = OptionSetting.Instance.GetSaveString();
		}
		List<string> list = new List<string>();
		list.Add(optionData);
		list.Add(rankingData);
		SaveData.writeFile(SaveData.LocalSaveType.UserData, list);
	}
}
