/*
 * Hook ObjectGenerator calls with each spawned object and its index. The base version does
 * nothing.
 */
using UnityEngine;

public class ObjectGeneratorIdGetter : MonoBehaviour {
   public virtual void OnCreateObject(GameObject obj, int id) {
   }
}
