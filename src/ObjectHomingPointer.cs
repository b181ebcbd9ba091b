/*
 * Each Update, sets its own GameObject inactive if that GameObject is not active in the hierarchy.
 */
using UnityEngine;

public class ObjectHomingPointer : ObjectBase {
   private void Update() {
      if(!gameObject.activeInHierarchy) {
         gameObject.SetActive(false);
      }
   }
}
