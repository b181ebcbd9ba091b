/*
 * Holds an array of ENDING entries as an asset that can be edited.
 */
using UnityEngine;
using shooting;

public class Scriptableobject_Ending : ScriptableObject {
	public ENDING[] setData;
}
