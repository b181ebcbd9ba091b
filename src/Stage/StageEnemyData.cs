/*
 * Defines serializable records for stage enemies: spawn timing, prefab, movement curves,
 * animation, shots, life, effect IDs and drops. StageEnemyData references its prefab and
 * controller as assets. StageEnemyDataEX holds its prefab and animation pattern as strings.
 * StageEnemy and StageEnemyDataEX build an item array from three drop counts, and StageEnemyShot
 * holds barrage settings keyed by enemy and shot ID.
 */
using UnityEngine;

namespace Stage{
	/// <summary>
	/// Groups the move curve, animator controller, speed curve and rotation curve, which
	/// StageEnemyData also holds as separate fields.
	/// </summary>
	[System.Serializable]
	public class EnemyAnimationPattern{
		public BezierCurve moveCurve;
		public RuntimeAnimatorController animation;
		public AnimationCurve speedCurve;
		public AnimationCurve rotationCurve;


	}
	[System.Serializable]
	public class StageEnemyData{
		public float spawnTime;//出現時間
		public GameObject objectPrefab;
		public Vector3 offset;
		public BezierCurve moveCurve;
		public RuntimeAnimatorController animation;
		public AnimationCurve speedCurve;
		public bool lookAtFront;
		public AnimationCurve rotationCurve;
		public string[] animationParameter;
		public float moveTime;
		public int shotID;
		public float shotParam1;
		public float shotParam2;
		public float shotTime;
		public bool isBoss;
		public shooting.ItemType[] dropItem;
		public int life = 1;
		public int explosionEffectID = 20;
		public int fragmentsEffectID = 3;
	}

	[System.Serializable]
	public class StageEnemy{
		public int enemyID;//マスタID
		public int score;//撃破時の得点
		public int dropPowerUp;//ドロップするアイテムの数
		public int dropEnergyS;//ドロップするアイテムの数
		public int dropEnergyL;//ドロップするアイテムの数

		/// <summary>
		/// Builds a new array on each read, with all power-ups first, then large energy, then small
		/// energy. With dropPowerUp 1, dropEnergyL 2 and dropEnergyS 1, it yields PowerUp,
		/// OptionEnergyL, OptionEnergyL, OptionEnergyS. A zero or negative count adds nothing.
		/// </summary>
		public shooting.ItemType[] dropItem
		{
			get
			{
				var items = new System.Collections.Generic.List<shooting.ItemType>();
				for(int i = 0; i < dropPowerUp; i++) items.Add(shooting.ItemType.PowerUp);
				for(int i = 0; i < dropEnergyL; i++) items.Add(shooting.ItemType.OptionEnergyL);
				for(int i = 0; i < dropEnergyS; i++) items.Add(shooting.ItemType.OptionEnergyS);
				return items.ToArray();
			}
		}
		/// <summary>
		/// Unlike StageEnemyData, this life is a float, defaulting to 1.
		/// </summary>
		public float life = 1;
		public int explosionEffectID = 20;
		public int fragmentsEffectID = 3;
	}
	[System.Serializable]
	public class StageEnemyShot{
		public int enemyID;
		public int shotID;//バレットシナリオID
		public int shotNum;//弾幕1発ごとの弾数
		public float duration;//弾幕の発射間隔
		public float seekTime;//弾幕の射撃開始時間の揺らぎ間隔
		public int phase = 1;
	}

	[System.Serializable]
	public class StageEnemyDataEX{
		public float spawnTime;//出現時間

		public string objectPrefab;
		public Vector3 offset;

		public string animationPattern;
		public bool lookAtFront;
		public System.Collections.Generic.List<string> animationParameter;

		public float moveTime;
		public int shotID;
		public float shotParam1;
		public float shotParam2;
		public float shotTime;
		public bool isBoss;

		public int score;//撃破時の得点
		[Header("drop item")]
		public int dropPowerUp;//ドロップするアイテムの数
		public int dropEnergyS;//ドロップするアイテムの数
		public int dropEnergyL;//ドロップするアイテムの数

		/// <summary>
		/// Uses the same order as StageEnemy.dropItem (power-ups, then large energy, then small
		/// energy) and builds a fresh array on each read.
		/// </summary>
		public shooting.ItemType[] dropItem
		{
			get
			{
				var items = new System.Collections.Generic.List<shooting.ItemType>();
				for(int i = 0; i < dropPowerUp; i++) items.Add(shooting.ItemType.PowerUp);
				for(int i = 0; i < dropEnergyL; i++) items.Add(shooting.ItemType.OptionEnergyL);
				for(int i = 0; i < dropEnergyS; i++) items.Add(shooting.ItemType.OptionEnergyS);
				return items.ToArray();
			}
		}
		public float life = 1;
		public int explosionEffectID = 20;
		public int fragmentsEffectID = 3;
	}

}
