/*
 * Keeps named pools of reusable GameObject copies under one parent transform. Each pool is a
 * TAGLIST value in allList. CreateGameObjectPools builds a hidden template and a first batch of
 * inactive copies. GetInstance hands out an inactive copy, or grows the pool from the template.
 * Deactive hides a copy again. The overloads without a tag use the pool named "Non_Names". Because
 * TAGLIST is a struct, changes to its counters are made on a copy and written back into allList,
 * while adds to its List<GameObject> show through at once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rensaren {
	/// <summary>
	/// プールのマネージャーのクラス
	/// </summary>
	public class ObjectPool : MonoBehaviour {

		/// <summary>
		/// プール制御用の管理用構造体
		/// </summary>
		[System.Serializable]
		public struct TAGLIST {

			/// <summary>
			/// プールの名前
			/// </summary>
			public string tag { get; set; }

			/// <summary>
			/// 最大数
			/// </summary>
			public int maxObject { get; set; }

			/// <summary>
			/// プールのリスト
			/// </summary>
			public List<GameObject> list;
			/// <summary>
			/// 最後に更新した時間
			/// </summary>
			public float startTime { get; set; }
			/// <summary>
			/// Goes up with each copy GetInstance hands out and down with each Deactive; Clear
			/// resets it to 0.
			/// </summary>
			public int poolcount;
			/// <summary>
			/// Inactive template kept outside list; each later copy is cloned from it, and Clear
			/// drops the whole pool once it is destroyed.
			/// </summary>
			public GameObject instanceObj;
		}

		[SerializeField] private List<TAGLIST> allList = new List<TAGLIST>();
		/// <summary>
		/// 自動で削除するまでの時間
		/// </summary>
		[SerializeField] public int Time_death = 10;
		[SerializeField] public Transform parent;

		//初期化
		void Awake() {
			// Replaces any value set in the Inspector with this object's own transform, so every
			// pooled copy is parented here.
			this.parent = this.transform;
		}

		/// <summary>
		/// プールが作られているかのチェック
		/// </summary>
		/// <param name="tag">チェックするタグ</param>
		/// <returns>タグが見つかったらfalse それ以外true</returns>
		public bool isCheckTag(string tag) {
			// Returns true when no pool has this tag, so true means the name is still free.
			if (this.allList.Where<TAGLIST>(p => { return p.tag == tag; }).Count() != 0) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// 名前のないプールを作る
		/// </summary>
		/// <param name="obj">親にするオブジェクト</param>
		/// <param name="max">プールの最大数</param>
		/// <returns>成功したかどうか</returns>
		public bool CreateGameObjectPools(GameObject obj, int max) {
			return this.CreateGameObjectPools(obj, "Non_Names", 0, max);
		}
		/// <summary>
		/// 柄のあるプールを作る
		/// </summary>
		/// <param name="obj">親にするオブジェクト</param>
		/// <param name="tag">タグの名前</param>
		/// <param name="max">プールの最大数</param>
		/// <returns>成功したかどうか</returns>
		public bool CreateGameObjectPools(GameObject obj, string tag, int max) {
			return this.CreateGameObjectPools(obj, tag, 0, max);
		}
		/// <summary>
		/// プールを作る
		/// </summary>
		/// <param name="obj">親にするオブジェクト</param>
		/// <param name="tag">プールにつける名前</param>
		/// <param name="min">最初に作るプールの数</param>
		/// <param name="max">プールの最大数</param>
		/// <returns>成功したかどうか</returns>
		public bool CreateGameObjectPools(GameObject obj, string tag, int min, int max) {
			// A tag already in use makes the call return false and create nothing.
			if (!this.isCheckTag(tag)) return false;

			TAGLIST parents = new TAGLIST();

			parents.tag = tag;
			parents.maxObject = max;
			parents.poolcount = 0;
			parents.list = new List<GameObject>();

			//サンプルを作る
			parents.instanceObj = Instantiate(obj);
			// Removes the "(Clone)" suffix that Instantiate adds, so the copy keeps the source
			// object's name.
			parents.instanceObj.name = parents.instanceObj.name.Replace("(Clone)", "");
			parents.instanceObj.transform.SetParent(this.parent, false);
			parents.instanceObj.SetActive(false);

			// The loop makes max minus min copies: min 2 and max 5 give three, and a min at or
			// above max gives none.
			for (int i = min; i < max; i++) {
				GameObject clone = Instantiate(obj);
				clone.name = clone.name.Replace("(Clone)", "");
				clone.transform.SetParent(this.parent, false);
				clone.SetActive(false);
				parents.list.Add(clone);
			}

			parents.startTime = Time.fixedTime;

			this.allList.Add(parents);


			return true;
		}

		/// <summary>
		/// 追加でプールを作る
		/// </summary>
		/// <param name="tag">追加するプールの名前</param>
		/// <param name="addCnt">増やす数</param>
		/// <returns>増やした後の単プールの数</returns>
		public int AddCreateGameObjectPools(string tag, int addCnt) {
			int maxObject = 0;
			var parentss = this.allList.Where(p => p.tag == tag);
			if (parentss.Count() != 0) {
				var item = parentss.FirstOrDefault();

				// The struct copy is taken out and added again after it changes, which moves this
				// pool to the end of allList; Remove matches by value, so it runs before any field
				// changes.
				this.allList.Remove(item);

				item.maxObject += addCnt;

				for (int i = 0; i < addCnt; i++) {
					GameObject clone = Instantiate(item.instanceObj);
					clone.name = clone.name.Replace("(Clone)", "");
					clone.transform.SetParent(this.parent, false);
					clone.SetActive(false);
					item.list.Add(clone);
				}

				item.startTime = Time.fixedTime;

				this.allList.Add(item);
				// Returns the pool's new maximum, or 0 when no pool has this tag.
				maxObject = item.maxObject;
			}

			return maxObject;
		}

		/// <summary>
		/// 名前のないプールから使えるオブジェクトの生成
		/// </summary>
		/// <returns>使われてないオブジェクト</returns>
		public GameObject GetInstance() {
			return this.GetInstance("Non_Names");
		}
		/// <summary>
		/// プールから使えるオブジェクトの生成
		/// </summary>
		/// <param name="tag">プールの名前</param>
		/// <returns>使われてないオブジェクト</returns>
		public GameObject GetInstance(string tag) {
			GameObject obj = null;
			// Stripping "(Clone)" lets a caller pass an instance's name as the tag.
			tag = tag.Replace("(Clone)", "");
			for (int i = 0; i < allList.Count; i++) {
				if (allList[i].tag == tag) {
					// An empty list grows by one copy from the template, which is returned active.
					if (allList[i].list.Count == 0) {
						if (obj == null) {
							obj = Instantiate(allList[i].instanceObj);
							obj.name = obj.name.Replace("(Clone)", "");
							obj.transform.SetParent(this.parent, false);

							var tmp = allList[i];
							tmp.list.Add(obj);
							tmp.maxObject++;
							tmp.poolcount++;
							allList[i] = tmp;

							obj.SetActive(true);
						}
						return obj;
					}

					obj = allList[i].list[0];

					// Unity's null check also treats a destroyed object as null, so a destroyed
					// first entry goes to the else branch.
					if (obj != null) {
						GameObject retObj = null;
						// The first inactive copy that is not null wins, and its child
						// BoxColliders are enabled again as it is handed out.
						foreach (GameObject item in allList[i].list) {
							if (item == null)
								continue;

							if (item.activeSelf == false) {
								item.SetActive(true);
								//有効になったことを伝えて、当たり判定を復活
								foreach (var collider in item.transform.GetComponentsInChildren<BoxCollider>()) {
									collider.enabled = true;
								}
								retObj = item;
								break;
							}
						}

						if (retObj != null) {
							TAGLIST tmps = allList[i];
							tmps.poolcount++;
							tmps.startTime = Time.fixedTime;
							allList[i] = tmps;
						}

						//空きがない場合
						if (retObj == null) {
							obj = Instantiate(allList[i].instanceObj);
							obj.name = obj.name.Replace("(Clone)", "");
							obj.transform.SetParent(this.parent, false);

							var tmps = allList[i];
							tmps.list.Add(obj);
							tmps.maxObject++;
							tmps.poolcount++;
							allList[i] = tmps;

							retObj = obj;

							retObj.SetActive(true);
						}

						return retObj;
					} else {
						// A destroyed first entry is replaced in place by a new copy; if the
						// template is destroyed too, the search goes on and ends in null.
						if (allList[i].instanceObj != null) {
							GameObject retObj = null;

							if (retObj == null) {
								obj = Instantiate(allList[i].instanceObj);
								obj.name = obj.name.Replace("(Clone)", "");
								obj.transform.SetParent(this.parent, false);

								var tmp = allList[i];

								tmp.list[0] = obj;
								tmp.poolcount++;
								allList[i] = tmp;

								retObj = obj;
							}

							retObj.SetActive(true);

							return retObj;
						}
					}
				}
			}

			// Null when no pool has this tag.
			return null;
		}

		/// <summary>
		/// 名前のないプールの使用済みのオブジェクトを返す
		/// </summary>
		/// <param name="obj">返したいオブジェクト</param>
		public void Deactive(GameObject obj) {
			this.Deactive(obj, "Non_Names");
		}
		/// <summary>
		/// プールのオブジェクトを返す
		/// </summary>
		/// <param name="obj">返したいオブジェクト</param>
		/// <param name="tag">プールの名前</param>
		public void Deactive(GameObject obj, string tag) {
			tag = tag.Replace("(Clone)", "");
			for (int i = 0; i < allList.Count; i++) {
				if (allList[i].tag == tag) {
					// The object is moved back under the pool parent and hidden; whether it is in
					// the list is not checked, and with no matching pool it is left as it is.
					obj.transform.SetParent(this.parent, false);
					obj.SetActive(false);

					TAGLIST tmp = allList[i];
					tmp.poolcount--;
					tmp.startTime = Time.fixedTime;
					allList[i] = tmp;
					return;
				}
			}
		}

		/// <summary>
		/// Hides every live copy in every pool; poolcount and startTime stay as they are.
		/// </summary>
		public void DeActiveAll() {
			foreach (var item in this.allList) {
				foreach (var member in item.list) {
					if (member != null) {
						member.SetActive(false);
					}
				}
			}
		}

		/// <summary>
		/// 管理しているすべてのオブジェクトをクリアします。
		/// 呼び出した後にシーンを移動するとエラーが発生します。
		/// </summary>
		public void Clear() {
			// Walking backwards keeps the unvisited indices valid while entries are removed.
			for (int j = this.allList.Count - 1; j >= 0; j--) {
				if (j >= 0) {
					var parentItem = allList[j];
					// A pool whose template is destroyed is dropped whole; otherwise destroyed
					// copies are removed and the rest are hidden.
					if (parentItem.instanceObj == null) {
						this.allList.Remove(parentItem);
					} else {
						parentItem.poolcount = 0;
						for (int i = parentItem.list.Count - 1; i >= 0; i--) {
							if (i >= 0) {
								if (parentItem.list[i] == null) {
									parentItem.list.RemoveAt(i);
								} else {
									parentItem.list[i].SetActive(false);
								}
							}
						}
						// Writes the changed struct copy back so the reset poolcount is kept.
						allList[j] = parentItem;
					}
				}
			}
		}
	}
}
