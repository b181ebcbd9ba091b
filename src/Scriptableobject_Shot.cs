/*
 * Holds an array of SHOT entries as an asset that can be edited.
 */
using UnityEngine;
using shooting;

public class Scriptableobject_Shot : ScriptableObject{
	public SHOT[] setData;
}
