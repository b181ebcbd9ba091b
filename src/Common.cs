using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide constants and the asset lookup that prefers assets registered at run time.
/// </summary>
public static class Common
{
	public static class ASPECT
	{
		// 画面の縦横比 (16:9)
		public const float asp = 16f / 9f;
	}

	// 回頭の速さ (ObjectPlayer: 15 * PLAYER_SPEED degrees per second)
	public const float PLAYER_SPEED = 12f;

	// ショットレベルの上限 (0 to 2: the laser takes levels 1 and 2, the sub shot uses data entries 3 and 4)
	public const int DAT_PLAYER_POWLEVEL_MAX = 2;

	// 自機爆発が敵に与えるダメージ (share of the target's remaining life)
	public const float DAT_DEATH_PLAYER_HP_DELTA = 0.5f;

	// オプション攻撃1回分の燃料
	public const int PLAYER_FULL_OPTENERGY_APACHE = 100;
	public const int PLAYER_FULL_OPTENERGY_COMANCHE = 100;
	public const int PLAYER_FULL_OPTENERGY_HOKUM = 100;

	// 燃料の上限 (six attacks, the count the OptionMax achievement checks)
	public const int DAT_PLAYER_APACHE_OPTENERGY_MAX = PLAYER_FULL_OPTENERGY_APACHE * 6;
	public const int DAT_PLAYER_COMANCHE_OPTENERGY_MAX = PLAYER_FULL_OPTENERGY_COMANCHE * 6;
	public const int DAT_PLAYER_HOKUM_OPTENERGY_MAX = PLAYER_FULL_OPTENERGY_HOKUM * 6;

	// スコアのカンスト (eight digits, as the ranking shows)
	public const int DAT_SCORE_COUNTER_STOP = 99999999;

	private static readonly Dictionary<string, Object> inserted = new Dictionary<string, Object>();

	/// <summary>
	/// Registers an asset under a Resources-style path; Load returns it while it exists.
	/// </summary>
	public static void Insert(string path, Object obj)
	{
		inserted[path] = obj;
	}

	public static Object Load(string path)
	{
		Object obj;
		if (inserted.TryGetValue(path, out obj) && obj != null)
		{
			return obj;
		}
		return Resources.Load(path);
	}
}
