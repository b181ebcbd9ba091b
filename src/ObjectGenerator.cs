/*
 * Spawns pooled copies of a prefab at this transform every createTime seconds after each enable,
 * up to createCount. Update catches up on missed spawns in a loop, then disables the component
 * once the count is reached. Each copy is parented, positioned, passed with its index to the
 * optional ObjectGeneratorIdGetter, then activated.
 */
using UnityEngine;

public class ObjectGenerator : MonoBehaviour {
   [SerializeField]
   private GameObject prefab;
   public float createTime = 0.5f;
   public int createCount = 1000;
   [SerializeField]
   private Transform parent;
   [SerializeField]
   private ObjectGeneratorIdGetter msg;
   private float nextCreateTime;
   private float enableTime;
   private int enableCount;
   private Transform trans;

   private void OnEnable() {
      this.nextCreateTime = 0f;
      this.enableTime = 0f;
      this.enableCount = 0;
      if(this.trans == null) {
         this.trans = transform;
      }
   }

   private void Update() {
      // Example: with createTime 0.5, a 1.2 s frame makes the next Update create two objects, at
      // 0.5 and 1.0. With createTime 0, every object spawns in the first Update.
      while(this.enableTime >= this.nextCreateTime && this.createCount > this.enableCount) {
         this.CreateObject();
         this.nextCreateTime += this.createTime;
         this.enableCount++;
      }
      this.enableTime += Time.deltaTime;
      if(this.enableCount >= this.createCount) {
         enabled = false;
      }
   }

   private void CreateObject() {
      // A skipped spawn still uses up one slot of createCount.
      if(Rensaren.Singleton<PlayField>.Instance.isShotSeared) {
         return;
      }
      GameObject obj = ObjectPoolManager.GetObject(this.prefab);
      obj.transform.SetParent(this.parent, false);
      obj.transform.position = this.trans.position;
      obj.transform.localEulerAngles = Vector3.zero;
      if(this.msg != null) {
         this.msg.OnCreateObject(obj, this.enableCount);
      }
      obj.SetActive(true);
   }
}
