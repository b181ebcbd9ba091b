/*
 * Holds player animator names, invincibility times, and the curve and duration used for the clear
 * movement.
 */
using UnityEngine;
using shooting;

public class Scriptableobject_PlayerAnim : ScriptableObject{
	public ANIM_NAME_PLAYER		animatorName;
	public INVINCIBLE_TIME_PLAYER	invincibleTime;
	/// <summary>
	/// The curve defaults to a straight line from 0 to 1.
	/// </summary>
	public AnimationCurve	clearMoveCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public float			clearMoveTime = 1f;
}
