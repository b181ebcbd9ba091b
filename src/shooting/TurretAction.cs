using UnityEngine;
using Rensaren;

namespace shooting {
	/// <summary>
	/// 詳細ボス情報
	/// Json化しているものです。
	/// </summary>
	[System.Serializable]
	public struct TurretAction {
		/// <summary>
		/// B_ID picks the entry of bulletIDs at index PlayerInfo.difficulty. When blank, it steps
		/// down to lower indices, and with none left it gives bulletID. When difficulty is past the
		/// end, it starts from the last entry. With "3,,7" difficulty 1 gives 3 and difficulty 5
		/// gives 7.
		/// </summary>
		[TooltipAttribute("呼び出すタレットのID (BossParamter系のInspector TurretListのID)")]
		public int turretID;

		[TooltipAttribute("Boss Turretの呼び出したい挙動のID")]
		public int turretActionID;

		/// <summary>
		/// タレットから出す弾幕のID
		/// </summary>
		[TooltipAttribute("Turretから射出する弾のID (Shot Data 内のID)")]
		public int bulletID;

		/// <summary>
		/// ID （コンマ区切り）
		/// Indexは難易度それぞれの弾が発射される
		/// </summary>
		[TooltipAttribute("難易度別に弾を設定したい場合はこちら")]
		public string bulletIDs;

		/// <summary>
		/// 開始するまでの時間
		/// </summary>
		[TooltipAttribute("呼びされてから少し待機をさせたい場合 0 以上の値を入れる")]
		public float startWait;

		/// <summary>
		/// 発射をできる体力の条件
		/// </summary>
		[TooltipAttribute("0:いつでも 1:体力以上 2:体力半分以下")]
		public uint shotSeek;
		
		/// <summary>
		/// bulletIDsがあれば、難易度から調べに行くコード
		/// </summary>
		/// <returns></returns>
		public int B_ID() {
			// データチェック
			if (string.IsNullOrEmpty(bulletIDs)) {
				// Without bulletIDs, bulletID is used for every difficulty.
				return bulletID;
			}

			// 配列に分割
			string[] ids = bulletIDs.Split(',');

			// 最大値をセット
			int idx = ids.Length - 1;

			// 戻り値用の数値
			int result = bulletID;

			// 確認用フラグ
			bool isBlank = false;

			// 難易度に対応する弾幕が設定されている場合
			if (ids.Length > PlayerInfo.difficulty) {
				// 配列の数がない
				if (ids.Length == 0) {
					return 0;
				}

				// 難易度の位置から調べる
				idx = PlayerInfo.difficulty;

				// 値チェック
				do {
					// 初期化
					isBlank = false;

					// チェック
					if (string.IsNullOrEmpty(ids[idx])) {
						// チェック失敗を指定
						isBlank = true;

						// 次へ移行
						idx--;
					}
					else {
						// チェック成功
						result = int.Parse(ids[idx]);
					}
				} while (isBlank && idx >= 0);

				// 戻り値を返す
				return result;
			}

			// 配列を返せるものがない
			if (ids.Length == 0) {
				// An entry that int.Parse rejects throws.
				return 0;
			}

			// 値チェック
			do {
				// 初期化
				isBlank = false;

				// チェック
				if (string.IsNullOrEmpty(ids[idx])) {
					// チェック失敗を指定
					isBlank = true;

					// 次へ移行
					idx--;
				}
				else {
					// チェック成功
					result = int.Parse(ids[idx]);
				}
			} while (isBlank && idx >= 0);

			// 戻り値を返す
			return result;
		}
	}
}
