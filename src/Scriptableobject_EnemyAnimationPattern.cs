/*
 * Holds an array of EnemyAnimationPattern entries as an asset that can be edited.
 */
using UnityEngine;
using Stage;

public class ScriptableObject_EnemyAnimationPattern : ScriptableObject {
	public EnemyAnimationPattern[] list;
}
