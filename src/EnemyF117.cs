/*
 * Moves an F-117 enemy along its move curve with a timed roll added to its heading. OnPlay reads
 * roll start, duration and angle from animationParameter when it has exactly three entries. OnMove
 * sets position and heading from the curves each step and then adds the roll. Shot starts a burst
 * that checks isEnd before each shot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// F-117の敵機クラス
/// </summary>
public class EnemyF117 : EnemyParameter
{
	/// <summary>
	/// 復帰開始時間
	/// </summary>
	float rollStart;
	/// <summary>
	/// 復帰にかける時間
	/// </summary>
	float rollTime = 1.3f;
	/// <summary>
	/// 回転量
	/// </summary>
	float rollRotation;

	/// <summary>
	/// 開始時処理
	/// </summary>
	protected override void OnPlay()
	{
		base.OnPlay ();
		if (param.animationParameter.Count == 3) {
			this.rollStart = float.Parse (param.animationParameter [0], CultureInfo.InvariantCulture);
			this.rollTime = float.Parse (param.animationParameter [1], CultureInfo.InvariantCulture);
			this.rollRotation = float.Parse (param.animationParameter [2], CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// 移動時処理
	/// </summary>
	/// <param name="seekTime">カーブ上のシーク位置</param>
	/// <param name="elapsedTime">開始からの経過時間</param>
	protected override void OnMove(float seekTime, float elapsedTime)
	{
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
				// When GetLookAtFrontAngle reports no angle, the current z angle is kept.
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
			float t			= (elapsedTime - rollStart) / rollTime;
			float rot		= Mathf.Lerp (0.0f, rollRotation, 1.0f - (Mathf.Cos (Mathf.PI * t) / 2.0f + 0.5f));
			transform.Rotate (transform.forward, rot);
		}
		else if (elapsedTime >= rollStart + rollTime) {
			// After the window the full rollRotation is added every step; because localRotation is
			// rebuilt first, the plane holds that roll instead of spinning.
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
			// The burst spans shotParam2 seconds in total, so 3 shots over 1.5 seconds fire 0.5 s
			// apart.
			yield return new WaitForSeconds(param.shotParam2 / param.shotParam1);
		}
	}
}
