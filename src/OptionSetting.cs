using System;
using UnityEngine;
using Rensaren;

/// <summary>
/// オプション設定
/// </summary>
[Serializable]
public class OptionSetting : MonoBehaviour {
	// インスタンス
	static OptionSetting instance;
	public static OptionSetting Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Values are stored per button in the saved JSON by their numbers, so renumbering members
	/// changes what existing saves mean.
	/// </summary>
	public enum KeyConfig {
		None = 0,
		Shot = 1,
		Marker = 2,
		OptionAttack = 3,
	}

	#region データ
	#region デフォルト値
	public const bool DefaultScreenFilter = false;

	public const int DefaultSeVolume = 10;
	public const int DefaultBgmVolume = 10;

	public const int DefaultOwnMachine = 3;
	public const int DefaultOptionAttack = 2;
	public const int DefaultContinueNum = 2;

	public const int DefaultLanguage = 1;

	public const KeyConfig DefaultKeyA = KeyConfig.Marker;
	public const KeyConfig DefaultKeyB = KeyConfig.Shot;
	public const KeyConfig DefaultKeyX = KeyConfig.OptionAttack;
	public const KeyConfig DefaultKeyY = KeyConfig.Marker;
	public const KeyConfig DefaultKeyL = KeyConfig.None;
	public const KeyConfig DefaultKeyR = KeyConfig.None;

	public const bool DefaultVibration = true;
	#endregion

	/// <summary>
	/// 画面フィルター
	/// </summary>
	public bool screenFileter = DefaultScreenFilter;

	/// <summary>
	/// BGM音量
	/// </summary>
	public int bgmVolume = DefaultBgmVolume;

	/// <summary>
	/// SE音量
	/// </summary>
	public int seVolume = DefaultSeVolume;

	/// <summary>
	/// 自機数
	/// </summary>
	public int ownMachine = DefaultOwnMachine;

	/// <summary>
	/// 僚機アタック
	/// </summary>
	public int optionAttack = DefaultOptionAttack;
		
	/// <summary>
	/// コンティニュー数
	/// </summary>
	public int continueNum = DefaultContinueNum;

	/// <summary>
	/// 言語
	/// </summary>
	public int language = DefaultLanguage;

	/// <summary>
	/// キーコンフィグ: A
	/// </summary>
	public KeyConfig key1PA = DefaultKeyA;
	
	/// <summary>
	/// キーコンフィグ: B
	/// </summary>
	public KeyConfig key1PB = DefaultKeyB;
	
	/// <summary>
	/// キーコンフィグ: X
	/// </summary>
	public KeyConfig key1PX = DefaultKeyX;

	/// <summary>
	/// キーコンフィグ: Y
	/// </summary>
	public KeyConfig key1PY = DefaultKeyY;

	/// <summary>
	/// キーコンフィグ: L
	/// </summary>
	public KeyConfig key1PL = DefaultKeyL;

	/// <summary>
	/// キーコンフィグ: R
	/// </summary>
	public KeyConfig key1PR = DefaultKeyR;

	public bool Vibration1P = DefaultVibration;

	/// <summary>
	/// キーコンフィグ: A
	/// </summary>
	public KeyConfig key2PA = DefaultKeyA;

	/// <summary>
	/// キーコンフィグ: B
	/// </summary>
	public KeyConfig key2PB = DefaultKeyB;

	/// <summary>
	/// キーコンフィグ: X
	/// </summary>
	public KeyConfig key2PX = DefaultKeyX;

	/// <summary>
	/// キーコンフィグ: Y
	/// </summary>
	public KeyConfig key2PY = DefaultKeyY;

	/// <summary>
	/// キーコンフィグ: L
	/// </summary>
	public KeyConfig key2PL = DefaultKeyL;

	/// <summary>
	/// キーコンフィグ: R
	/// </summary>
	public KeyConfig key2PR = DefaultKeyR;

	public bool Vibration2P = DefaultVibration;
	#endregion

	/// <summary>
	/// 設定を読み込んだかどうか
	/// </summary>
	[NonSerialized]
	bool isLoaded;
	
	public bool IsLoaded {
		get {
			return isLoaded;
		}
		set {
			isLoaded = value;
		}
	}


	/// <summary>
	/// The first instance registered wins; a later duplicate removes only this component, leaving
	/// its GameObject in place.
	/// </summary>
	void Awake() {
		// 二重生成の場合
		if(instance != null && instance != this) {
			Destroy(this);
			return;
		}
		
		instance = this;
	}

	/// <summary>
	/// Resets everything but language, so a reset keeps the language chosen at first launch.
	/// </summary>
	public void InitAllSetting() {
		screenFileter = DefaultScreenFilter;
		bgmVolume = DefaultBgmVolume;
		seVolume = DefaultSeVolume;
		ownMachine = DefaultOwnMachine;
		optionAttack = DefaultOptionAttack;
		continueNum = DefaultContinueNum;
		key1PA = DefaultKeyA;
		key1PB = DefaultKeyB;
		key1PX = DefaultKeyX;
		key1PY = DefaultKeyY;
		key1PL = DefaultKeyL;
		key1PR = DefaultKeyR;
		Vibration1P = DefaultVibration;
		key2PA = DefaultKeyA;
		key2PB = DefaultKeyB;
		key2PX = DefaultKeyX;
		key2PY = DefaultKeyY;
		key2PL = DefaultKeyL;
		key2PR = DefaultKeyR;
		Vibration2P = DefaultVibration;
	}

	#region セーブ&ロード
	const string OPTION_KEY = "option";

    public void Save()
    {
        SaveUser.saveLocalUserSaveData();
    }

	/// <summary>
	/// Reapplies the screen filter as a side effect before serialising, so saving also syncs the
	/// display with the stored flag.
	/// </summary>
	public string GetSaveString() {
		ScreenFilter.instance.SetFilter(screenFileter);
		// Serialises every public field of this component, including all key bindings and both
		// vibration flags.
		return JsonUtility.ToJson(this);
	}

	/// <summary>
	/// 初回起動時
	/// </summary>
	/// <returns>The init string.</returns>
	public string GetInitString() {
		ScreenFilter.instance.SetFilter(screenFileter);

		// IDs 0, 6, 7, 11, 15 and 16 are kept as they are; for example ID 3 becomes 1.
		int id = NXNativePlugins.GetLanguageID();

		switch(id) {
		case 0:
			language = id;
			break;
			
		case 6:
		case 15:
			language = id;
			break;
			
		case 7:
			language = id;
			break;
			
		case 11:
		case 16:
			language = id;
			break;

		default:
            language = DefaultLanguage;
		
			break;
		}

		return JsonUtility.ToJson(this);
	}

	/// <summary>
	/// A null or empty string keeps the current field values and takes the console language with
	/// the fallback that GetInitString applies.
	/// </summary>
	public void Load(string json) {
        if (!string.IsNullOrEmpty(json)) {
			JsonUtility.FromJsonOverwrite(json, this);
		} else {
			GetInitString();
		}

		// ロード時にSEやBGMの音量を再適用する
		if(Singleton<SoundManager>.Instance != null) {
			Singleton<SoundManager>.Instance.UpdateVolume();
		}
		ScreenFilter.instance.SetFilter(screenFileter);
		// Set last, so IsLoaded turns true only after volume and filter have been applied.
		isLoaded = true;
	}
	#endregion
}
