/*
 * Holds an array of StageEnemyData as an asset that can be edited.
 */
using UnityEngine;
using Stage;

public class ScriptableObject_Stage : ScriptableObject {
	public StageEnemyData[] stageEnemyData;
}
