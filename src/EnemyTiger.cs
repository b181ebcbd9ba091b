/*
 * Plays the "Propeller" state on animator layer 0 when play begins.
 */
using UnityEngine;

public class EnemyTiger : EnemyParameter 
{
	[SerializeField] private Animator propellerAnimator;

	protected override void OnPlay()
	{
		base.OnPlay ();

		propellerAnimator.Play("Propeller", 0);
	}
}
