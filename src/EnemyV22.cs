/*
 * A tilt-rotor enemy that follows its move curve, banks about local y with horizontal motion, and
 * blends the Animator float "RendStatus" between 0 and 1. OnInit reads rend start and end times
 * from entries 3 and 4 of a five-entry animationParameter. OnMove calls UndoRend once when elapsed
 * time enters that window and DoRend once after it ends. Each starts a ValueTo coroutine that
 * drives RendSeek, and Update copies RendSeek to the Animator every frame.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class EnemyV22 : EnemyParameter 
{
	[SerializeField] private Animator enemyAnimator;

	float rollStart;
	float rollTime = 1.3f;
	float rollRotation;
	//ローター回転
	const float	rendTime				= 3f;
	float	rendStartTime;
	float	rendEndTime;
	float	rendSeek				= 1;
	bool	isRend					= true;
	bool	isDoRend 				= false;

	/// <summary>
	/// The setter clamps to [0, 1], e.g. 1.2 stores 1 and -0.3 stores 0; OnInit writes the field
	/// directly.
	/// </summary>
	float RendSeek
	{
		get
		{
			return this.rendSeek;
		}
		set
		{
			if(value > 1)
			{
				this.rendSeek = 1;
			}
			else if(value < 0)
			{
				this.rendSeek = 0;
			}
			else
			{
				this.rendSeek = value;
			}
		}
	}
	//回転角度上限
	private float		maxRotation			=  30.0f;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override  void OnInit()
	{
		rendSeek 	= 1;
		isRend		= true; 

		if (param.animationParameter.Count == 5) 
		{
			rendStartTime = float.Parse (param.animationParameter [3], CultureInfo.InvariantCulture);
			rendEndTime = float.Parse (param.animationParameter [4], CultureInfo.InvariantCulture);
			// Only a positive start time enables the change, so 0 leaves it off.
			if (rendStartTime > 0) 
			{
				isDoRend = true;
			}
			else 
			{
				isDoRend = false;
			}
		}
		else
		{
			isDoRend = false;
		}
	}

	protected override void OnPlay()
	{
		enemyAnimator.SetFloat ("RendStatus", 1);

		enemyAnimator.Play ("Propeller", 1, 0);
		enemyAnimator.Play ("RendTree", 0, 0);
	}

	/// <summary>
	/// 移動時処理
	/// </summary>
	/// <param name="seekTime">カーブ上のシーク位置.</param>
	/// <param name="elapsedTime">開始からの経過時間</param>
	protected override void OnMove(float seekTime, float elapsedTime)
	{
		if (moveCurve != null)
		{
			//シーク位置から座標を取得し、移動処理
			float dist = animationPattern.speedCurve.Evaluate (seekTime);
			Vector3 point = moveCurve.GetPointAtDistance (dist);
			transform.position = point;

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

			//ベクトル
			float tilt                  = Mathf.Clamp(MoveDelta.x/ 2, -1, 1)*-1;
            // Tilt is MoveDelta.x halved, clamped to [-1, 1] and negated, so MoveDelta.x of 1
            // gives -0.5 and a -40 degree bank target, approached at 45 degrees per second.
            float nextAngle 			= tilt * 80f;
			nextAngle					= Mathf.MoveTowardsAngle(trans.localEulerAngles.y, nextAngle, Time.deltaTime * 45f);
			Vector3 eulerAngles         = trans.localEulerAngles;
			eulerAngles.y			    = nextAngle;
			trans.localEulerAngles		= eulerAngles;

			//回転処理
			transform.localRotation = Quaternion.Euler (0, nextAngle, angle);
		}

		//レンズ開始
		if(elapsedTime > rendStartTime && elapsedTime < rendEndTime && isRend && isDoRend)
		{
			//レンズクローズ
			UndoRend();
			// Clearing isRend keeps this from repeating and arms the DoRend branch below.
			isRend = false;
		}
		//レンズ終了
		if(elapsedTime > rendEndTime && !isRend && isDoRend)
		{
			//レンズオープン
			DoRend();
			isRend = true;
		}
	}

	protected virtual void Update()
	{
		//レンズ状態遷移
		enemyAnimator.SetFloat("RendStatus", RendSeek);
	}

	/// <summary>
	/// バトラン
	/// </summary>
	public void DoRend()
	{
		// Duration equals the distance still to cover, so the rate is one unit per second; from
		// 0.25 it takes 0.75 s, and from 1 it ends at once with a single onUpdate(to).
		StartCoroutine(ValueTo(RendSeek, 1f, 1f-RendSeek, (float value) => 
		{
			this.RendSeek = value;
		}));
	}

	/// <summary>
	/// バトラン
	/// </summary>
	public void UndoRend()
	{
		StartCoroutine(ValueTo(RendSeek, 0f, RendSeek, (float value) => 
		{
			this.RendSeek = value;
		}));
	}

	/// <summary>
	/// ローター起動
	/// </summary>
	/// <returns>The to.</returns>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	/// <param name="t">T.</param>
	/// <param name="onUpdate">On update.</param>
	IEnumerator ValueTo(float from, float to, float t, System.Action<float> onUpdate)
	{
		float startTime = Time.time;
		float elapsedTime = 0f;

		while(elapsedTime < t)
		{
			elapsedTime = Time.time - startTime;
			float rate = elapsedTime / t;
			onUpdate(Mathf.Lerp(from, to, rate));
			yield return new WaitForFixedUpdate();
		}
		onUpdate(to);
	}
}
