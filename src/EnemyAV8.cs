/*
 * Flies an aircraft enemy either along a move curve, with a timed roll layered on its heading, or
 * by Animator playback. OnPlay reads roll start, duration and angle from a three-entry
 * animationParameter, plays the pattern, and disables the Animator when the pattern carries a move
 * curve so OnMove takes over. LateUpdate deletes the enemy once the Animator state finishes, or
 * once the curve it started with is destroyed or deactivated.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

public class EnemyAV8 : EnemyParameter 
{
	float rollStart;
	float rollTime = 1.3f;
	float rollRotation;
	Animator anim;

	bool isMoveCurve;

	/// <summary>
	/// 開始時処理
	/// </summary>
	protected override void OnPlay()
	{
		base.OnPlay ();
		if (param.animationParameter != null)
		{
			// Any count other than three keeps the defaults, so rollStart and rollRotation stay 0;
			// invariant culture makes "1.5" parse the same on every locale.
			if (param.animationParameter.Count == 3)
			{
				this.rollStart = float.Parse(param.animationParameter[0], CultureInfo.InvariantCulture);
				this.rollTime = float.Parse(param.animationParameter[1], CultureInfo.InvariantCulture);
				this.rollRotation = float.Parse(param.animationParameter[2], CultureInfo.InvariantCulture);
			}
		}

		if (anim == null) {
			anim = this.gameObject.GetComponent<Animator>();
		}

		if (anim != null)
		{
			anim.Play (param.animationPattern, 0);

			if (animationPattern.moveCurve != null) {
				anim.enabled		= false;
				gameObject.transform.GetChild (0).transform.localPosition = new Vector3 ();
				gameObject.transform.GetChild (0).transform.localEulerAngles = new Vector3(0,180,-90);
			} else {
				anim.enabled		= true;
			}
		}

		// Remembering that a curve existed at start lets LateUpdate tell a curve lost later from
		// one that was never assigned.
		isMoveCurve = false;
		if (moveCurve != null)
		{
			isMoveCurve = true;
		}
	}

	protected override void LateUpdate()
	{
		base.LateUpdate ();
		// An animator-driven flight deletes itself once the current state reaches normalized time
		// 1. anim is only set in OnPlay, and only when the object has an Animator.
		if (anim != null && anim.speed != 0)
		{
			var normalizedTime = anim.GetCurrentAnimatorStateInfo (0).normalizedTime;
			if (normalizedTime >= 1.0f) {
				Delete (0.0f);
			}
		}


		if (isMoveCurve)
		{
			if (moveCurve == null)
			{
				Delete (2);
			}
			else if (moveCurve.gameObject.activeSelf == false)
			{
				Delete (2);
			}
		}
	}

	/// <summary>
	/// 移動時処理
	/// </summary>
	/// <param name="seekTime">カーブ上のシーク位置.</param>
	/// <param name="elapsedTime">開始からの経過時間</param>
	protected override void OnMove(float seekTime, float elapsedTime)
	{
		if (moveCurve == null) return;
		//シーク位置から座標を取得し、移動処理
		float dist	= animationPattern.speedCurve.Evaluate(seekTime);
		Vector3 point	= moveCurve.GetPointAtDistance(dist);
		transform.position	= point;

		float angle;
		//進行方向に向いた状態を維持
		if (param.lookAtFront)
		{
			
			//バレルロール中または飛行機出しアニメーション中でこの処理を通るとめっちゃ回転するためStart時の角度で固定するように変更。
			if (GetLookAtFrontAngle(out angle))
			{
				angle = angle;
			}
			else
			{
				angle = transform.localEulerAngles.z;
			}
				
		}
		//回転方向をアニメーションカーブから取得
		else
		{
			angle	= animationPattern.rotationCurve.Evaluate(dist);
		}

		//回転処理
		transform.localRotation	= Quaternion.Euler(0, 0, angle);

		//バレルロール演出
		if (elapsedTime > rollStart && elapsedTime < rollStart + rollTime) {
			// t runs from 0 to 1 over the roll window, and 1 - (cos(πt)/2 + 0.5) eases it in and
			// out; at t = 0.5 the roll is half of rollRotation. Rotation is rebuilt above each
			// step, so the roll is an offset, not cumulative.
			float t			= (elapsedTime - rollStart) / rollTime;
			float rot		= Mathf.Lerp (0.0f, rollRotation, 1.0f - (Mathf.Cos (Mathf.PI * t) / 2.0f + 0.5f));
			transform.Rotate (transform.forward, rot);
		}
		else if (elapsedTime >= rollStart + rollTime) {
			transform.Rotate (transform.forward, rollRotation);
		}
	}

	/// <summary>
	/// 射撃時処理
	/// </summary>
	public override void Shot()
	{
		StartCoroutine(IEShot());
	}

	/// <summary>
	/// 射撃処理
	/// </summary>
	/// <returns>The shot.</returns>
	IEnumerator IEShot()
	{
		for (int i = 0; i < param.shotParam1; i++)
		{
			if(isEnd)
			{
				yield break;
			}
			ShotToPlayer();
			// Gaps are shotParam2 / shotParam1, so 4 shots over 2 seconds fire 0.5 s apart.
			yield return new WaitForSeconds(param.shotParam2 / param.shotParam1);
		}
	}
}
