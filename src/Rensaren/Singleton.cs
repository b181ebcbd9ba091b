using UnityEngine;

namespace Rensaren {
	/// <summary>
	/// シングルトンのクラス
	/// このクラスを継承した子は、自動的にシングルトンになる(Instanceによってアクセスできる)
	/// 
	/// ・staticなのでシーンが変更しても破棄されずに残る。
	/// ・他に同じクラスが存在した場合は自身を破棄する
	/// </summary>
	/// <typeparam name="T">移管するクラスは型指定が必要</typeparam>
	public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T> {

		/// <summary>
		/// インスタンス
		/// </summary>
		[HideInInspector]
		public static T Instance = null;

		/// <summary>
		/// 稼働・・・？
		/// </summary>
		protected virtual void Awake() {
			// インスタンスがない場合は自身を設定する
			if (Instance == null) {
				// 引数に子のクラスを指定する
				Instance = this as T;
				// Counts registered instances across all Singleton types.
				SingletonCounter.SingletonTotalCt++;
			}
			else {
				// A duplicate destroys its whole GameObject, along with any other components on
				// it.
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// 初期化・・・？
		/// </summary>
		protected virtual void Start() { }

		/// <summary>
		/// このオブジェクトを破壊するとき
		/// </summary>
		protected virtual void OnDestroy() {
			//シングルトンで他のインスタンスが存在していない場合
			if (Instance == this as T) {
				// Only the registered instance clears Instance, so destroying a duplicate leaves
				// it set.
				Instance = null;
				SingletonCounter.SingletonTotalCt--;
			}
		}
	}

	/// <summary>
	/// カウンタはシングルトンとは何の関係もないのでスタティックで作ります。
	/// </summary>
	static class SingletonCounter {
		private static int _SingletonTotalCt = 0;

		public static int SingletonTotalCt
		{
			get { return _SingletonTotalCt; }
			set { _SingletonTotalCt = value; }
		}
	}
}
