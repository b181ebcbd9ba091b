using UnityEngine;
using shooting;

public class Scriptableobject_OptionAttack : ScriptableObject {
	public OPTION	setData;
}
