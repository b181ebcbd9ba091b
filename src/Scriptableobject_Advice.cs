/*
 * Holds an array of ADVICE entries as an asset that can be edited.
 */
using UnityEngine;
using shooting;

public class Scriptableobject_Advice : ScriptableObject {
	public ADVICE[] setData;
}
