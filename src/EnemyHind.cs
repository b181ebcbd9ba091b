/*
 * Plays "Propeller" on layer 0 and "Roter" on layer 1 when play begins.
 */
using UnityEngine;

public class EnemyHind : EnemyParameter 
{
	[SerializeField] private Animator propellerAnimator;

	protected override void OnPlay()
	{
		base.OnPlay ();

		propellerAnimator.Play("Propeller", 0);
		propellerAnimator.Play("Roter", 1);
	}
}
