/*
 * Holds an array of ITEM_PARAM entries and one prefab for items.
 */
using UnityEngine;
using shooting;

public class Scriptableobject_Item : ScriptableObject {
	public ITEM_PARAM[]		setData;
	public GameObject		prefab;
}
