/*
 * Holds a list of StageEnemy entries as an asset that can be edited.
 */
using System.Collections.Generic;
using UnityEngine;
using Stage;

public class ScriptableObject_StageEnemy : ScriptableObject {
	public List<StageEnemy> stageEnemyData;
}
