/*
 * Holds a list of ActionList entries, which starts empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;
using shooting;

public class ScriptableObject_BossTurretAction : ScriptableObject{
	public List<ActionList> actionList = new List<ActionList>();
}
