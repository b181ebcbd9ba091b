/*
 * Moves a character along an outward spiral. It records its position on the first Update after
 * enabling, then each frame raises angle.z by rotateSpeed per second and the radius by radiusSpeed
 * per second. After autoDeleteTime seconds it removes itself through DeleteEx. Explosion spawns
 * dropItems before the base explosion runs.
 */
using UnityEngine;

public class ObjectCharacterCircleMove : ObjectCharacter {
   public float startAngle;
   public float rotateSpeed = 90f;
   public float radiusSpeed = 10f;
   [SerializeField]
   private float autoDeleteTime = 5f;
   [SerializeField]
   private shooting.ItemType[] dropItems;
   private Vector3 startPos = Vector3.zero;
   private float radius;
   private float enableTime;

   protected override void OnEnable() {
      base.OnEnable();
      this.enableTime = 0f;
   }

   private void Update() {
      // enableTime is reset in OnEnable, so this branch runs only on the first Update, with the
      // radius starting at 0.
      if(this.enableTime <= float.Epsilon) {
         this.startPos = pos;
         this.startPos.z = 0f;
         this.radius = 0f;
         this.angle = Vector3.forward * this.startAngle;
      }
      this.angle += Vector3.forward * this.rotateSpeed * Time.deltaTime;
      this.radius += this.radiusSpeed * Time.deltaTime;
      pos = this.startPos + ObjectBase.RotateVector(Vector2.up, this.angle.z) * this.radius;
      this.enableTime += Time.deltaTime;
      // DeleteEx bypasses Explosion, so a timed-out character gives no score, effect or drops.
      if(this.enableTime >= this.autoDeleteTime) {
         this.DeleteEx();
      }
   }

   public override void Explosion() {
      if(this.dropItems != null && this.dropItems.Length != 0) {
         Vector3 dropItemAxis = ObjectItem.GetDropItemAxis(this);
         ObjectItem.CreateItemObject(this.dropItems, trans.position, dropItemAxis);
      }
      base.Explosion();
   }
}
