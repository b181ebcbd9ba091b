/*
 * Holds a list of StageEnemyShot entries as an asset that can be edited.
 */
using System.Collections.Generic;
using UnityEngine;
using Stage;

public class ScriptableObject_StageEnemyShot : ScriptableObject {
	public List<StageEnemyShot> shotData;
}
