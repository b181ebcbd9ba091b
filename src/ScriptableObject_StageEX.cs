/*
 * Holds a list of StageEnemyDataEX plus one animation pattern asset.
 */
using System.Collections.Generic;
using UnityEngine;
using Stage;

public class ScriptableObject_StageEX : ScriptableObject {
	public List<StageEnemyDataEX> stageEnemyData;
	public ScriptableObject_EnemyAnimationPattern pattern;
}
