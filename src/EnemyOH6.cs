/*
 * A helicopter enemy that follows the base curve movement until seekTime 0.4, then turns toward
 * the targeted player while seekTime lies between 0.4 and 0.6. After 0.6 it leaves view: the
 * escape coroutine moves it along its local negative y for five seconds, then destroys its curve
 * object and deletes the enemy.
 */
using UnityEngine;
using System.Collections;

public class EnemyOH6 : EnemyParameter 
{
	[SerializeField] private Animator propellerAnimator;
	private float rotationTime = 3.0f;
	private float maxSpeed = 0.5f;
	private bool isTurn = true;
	private float maxTurnSpeed = 0.03f;
	private float rotationStartTime = 0f;
	private bool turnStart = false;
	private bool isEscape = false;
	private Quaternion turnTarget;
	private Quaternion turnFrom;
	private float escapeSpeed = 0f;
	private float turnStartTime = 0f;

	protected override void OnPlay()
	{
		base.OnPlay ();
		turnStart = false;
		isEscape = false;

		propellerAnimator.Play("Propeller", 0);

		isTurn = true;
		// isTurn was just set true, so AutoDestroy is always cleared here.
		if (isTurn) {
			AutoDestroy = false;
		}
	}

	protected override void OnMove(float seekTime, float elapsedTime)
	{
		//回頭中またはシーク値が0.6以上で処理を抜ける
		if(isEscape)
		{
			return;
		}

		//進行方向に向いた状態を維持
		if(!isTurn || seekTime < 0.4f)
		{
			base.OnMove (seekTime, elapsedTime);
			return;
		}
		else if(isTurn && 0.4f < seekTime && seekTime < 0.6f)
		{
			//開始時に経過時間を記録
			if (!turnStart) 
			{
				turnStart 		= true;
				turnStartTime 	= ElapsedTime;

			}

			turnFrom 	= transform.localRotation;
			//プレイヤーの位置が取得できない場合は変更しない
			if(EnemyParameter.GetTargetPlayerTransform() != null)
			{
				Vector2 toPlayer 	= (EnemyParameter.GetTargetPlayerPos() - pos).normalized;
				float targetRad 	        = Mathf.Atan2(toPlayer.y, toPlayer.x);
				// Atan2 measures from +x, so subtracting 90 points local +y at the player; a
				// player straight up gives 90 - 90 = 0.
				float targetDeg		        = targetRad * Mathf.Rad2Deg - 90;
				turnTarget 			        = Quaternion.Euler( Vector3.forward * targetDeg );
			}
			else
			{
				turnTarget 	= turnFrom;
			}

			// The slerp factor rises linearly to maxTurnSpeed over rotationTime, then stays there.
			// Each frame therefore closes at most 3 percent of the remaining angle.
			float t		= (ElapsedTime - turnStartTime) / rotationTime;
			float speed;

			if(t > 1)
			{
				speed 		= maxTurnSpeed;
			}
			else
			{
				speed 		= Mathf.Lerp (0.0f, maxTurnSpeed, t);
			}
			transform.localRotation	= Quaternion.Slerp(turnFrom, turnTarget, speed);
		}
		// At exactly 0.4 or 0.6 neither the turn branch nor this one runs, so that step changes
		// nothing.
		if(seekTime > 0.6f)
		{
			isEscape = true;
			StartCoroutine (GoToOutOfDisplay ());
		}
	}

	/// <summary>
	/// 画面外に退避
	/// </summary>
	private IEnumerator GoToOutOfDisplay()
	{
		float	moveStart	= ElapsedTime;

		while (ElapsedTime - moveStart < 5.0f)
		{
			// Speed ramps from 0 to maxSpeed over three seconds, e.g. 0.25 at 1.5 s, and then
			// holds for the rest of the five.
			float t 		= (ElapsedTime - moveStart) / 3.0f;
			float speed;
				
			if(t > 1)
			{
				speed 		= maxSpeed;
			}
			else
			{
				speed 		= Mathf.Lerp (0.0f, maxSpeed, t);
			}
			transform.Translate (0, -speed , 0);
			yield return new WaitForFixedUpdate ();
		}

		if (moveCurve != null)
		{
			Destroy (moveCurve.gameObject);
		}
		Delete(explosionDereteDelay);
	}
}
