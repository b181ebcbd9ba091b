/*
 * Holds an array of DIFFICULTY entries as an asset that can be edited.
 */
using UnityEngine;
using shooting;

public class Scriptableobject_Difficulty : ScriptableObject {
	public DIFFICULTY[] setData;
}
