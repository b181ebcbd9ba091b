/*
 * Holds one advice text in five languages and picks the one that matches the current option
 * language; ADVICE pairs that text with an AdvicePoint and forwards text to it.
 */
using UnityEngine;

namespace shooting {
	[System.Serializable]
	public struct ADVICE_DATA {
		public string japanese;
		public string americanEnglish;

		public string chinese;
		public string korean;
		public string taiwanese;

		public string text {
			get {
				string localized = this.americanEnglish;
				// With no OptionSetting instance, or a language with no case, the American English
				// text is returned.
				if(OptionSetting.Instance != null) {
					switch (OptionSetting.Instance.language) {
						case (int)NXNativePlugins.Language.JAPANESE:
							localized = this.japanese;
							break;
						case (int)NXNativePlugins.Language.ENGLISH:
							localized = this.americanEnglish;
							break;
						// Both Chinese codes share one field, as do the traditional and Taiwanese
						// codes below.
						case (int)NXNativePlugins.Language.CHINESE:
						case (int)NXNativePlugins.Language.CHINESE_SIMPLIFIED:
							localized = this.chinese;
							break;
						case (int)NXNativePlugins.Language.KOREAN:
							localized = this.korean;
							break;
						case (int)NXNativePlugins.Language.CHINESE_TRADITIONAL:
						case (int)NXNativePlugins.Language.CHINESE_TAIWANESE:
							localized = this.taiwanese;
							break;
						default:
							break;
					}
				}

				return localized;
			}
		}
	}

	[System.Serializable]
	public struct ADVICE {
		public ADVICE_DATA textData;
		public AdvicePoint advicePoint;

		public string text {
			get {
				return textData.text;
			}
		}
	}
}
