using UnityEngine;
using Rensaren;

namespace shooting {
	/// <summary>
	/// スコア用の構造体
	/// </summary>
	[System.Serializable]
	public struct SCORE {
		/// <summary>
		/// ステージの名前
		/// </summary>
		public string stage;

		/// <summary>
		/// かかった時間
		/// </summary>
		public float time;

		/// <summary>
		/// スコア
		/// </summary>
		public int score;

		/// <summary>
		/// 倒した敵の数
		/// </summary>
		public int shotDown;

		/// <summary>
		/// 壊した建物の数
		/// </summary>
		public int breakDown;

		/// <summary>
		/// コンテニュー回数
		/// </summary>
		public int continueCount;

		/// <summary>
		/// 回収したオプション
		/// </summary>
		public int optionCount;

		/// <summary>
		/// パワーを回収した数
		/// </summary>
		public int getPowerCount;

		/// <summary>
		/// ボムを回収した数
		/// </summary>
		public int getEnergyCountS;

		/// <summary>
		/// 機体を回収した数
		/// </summary>
		public int getEnergyCountL;

		/// <summary>
		/// 初期化を自動でする
		/// </summary>
		public static SCORE initialize {
			get {
				// Each access builds a new value. stage is set to "" rather than null, and every
				// count and time starts at 0.
				var rc = new SCORE(); //初期化したいインスタンスを作る
				rc.stage = "";     //初期化したいフィールドに初期値を入れる

				return rc;  //インスタンスを返す
			}
		}
	}
}
