/*
 * Turns this cannon about its local z axis toward the targeted player each frame. It keeps the aim
 * inside an arc of rotationLimit degrees either side of baseRotation and eases into it with
 * SmoothDampAngle. Update aims while isTargetting is true, which it is from the start and again
 * after StartTargetting. The static helpers pick Player1 or Player2 from
 * EnemyParameter.NowTargetPlyer and return null or Vector3.zero when that player has no instance,
 * so Update skips frames with no target.
 */
using UnityEngine;

public class C17Cannon : MonoBehaviour
{
	[SerializeField]
	private float baseRotation;
    [SerializeField]
    private float maxRotationSpeed = 80.0f;
    [SerializeField]
    private float rotationSmoothTime = 0.5f;

    private const float rotationLimit = 80;
    private bool isTargetting = true;
    /// <summary>
    /// Velocity state that SmoothDampAngle reads and updates; it persists between frames so the
    /// easing carries on smoothly.
    /// </summary>
    private float _rotationVelocity;

	void Start()
    {
    }

	public void StartTargetting()
    {
        isTargetting = true;
    }

	void Update ()
    {
        if (isTargetting)
        {
            //プレイヤーの座標取得
            Transform target		= GetTargetPlayerTransform();

            //プレイヤーの位置が取得できない場合は処理スキップ
            if (target != null) 
            {
                //プレイヤーの局所位置を取得している
                Vector3 p1				= target.localPosition;
                //相互参照を取得する事によって、関連付けられる基準となるポイントが取得できる
                Vector3 p2				= target.parent.InverseTransformPoint(this.transform.position);

                //プレイヤーとの角度を測る
                float angle				= Mathf.Atan2(p1.y - p2.y, p1.x - p2.x) * Mathf.Rad2Deg + 180;
                //前面を背にするためにエネミーロジック側で回転方向を調整している
                float rot				= 360f - angle;
                // Atan2 plus 180 lies in (0, 360], so rot starts in [0, 360) and this folds it to
                // [-180, 180]; for example rot 270 becomes -90.
                rot                     = rot > 180 ? rot - 360 : rot;

                //撃てる角度
                float cannonBaseMin     = (baseRotation - rotationLimit) % 360.0f;
                cannonBaseMin           = cannonBaseMin > 180.0f ? cannonBaseMin - 360.0f : cannonBaseMin;
                float cannonBaseMax     = (baseRotation + rotationLimit) % 360.0f;
                cannonBaseMax           = cannonBaseMax > 180.0f ? cannonBaseMax - 360.0f : cannonBaseMax;
                
                // When the arc straddles 180 the wrapped ends come out reversed, e.g. baseRotation
                // 150 gives 70 and -130, which are swapped to -130 and 70.
                if (cannonBaseMin > cannonBaseMax)
                {
                    float swap = cannonBaseMin;
                    cannonBaseMin = cannonBaseMax;
                    cannonBaseMax = swap;
                }

                //撃てる角度の範囲外のプレイヤー向き補正
                // Measured from baseRotation by the shortest angle, which also holds for an arc across 180.
                if (Mathf.Abs(Mathf.DeltaAngle(baseRotation, rot)) > rotationLimit)
                {
                    // The aim snaps to whichever arc end is angularly nearer, so a player just
                    // past one edge pins the cannon at that edge.
                    if (Mathf.Abs(Mathf.DeltaAngle(rot, cannonBaseMin)) < Mathf.Abs(Mathf.DeltaAngle(rot, cannonBaseMax)))
                    {
                        rot = cannonBaseMin;
                    }
                    else
                    {
                        rot = cannonBaseMax;
                    }
                }

                rot                     = rot < 0f ? rot + 360.0f : rot;

                //算出したラジアンに回転させる
                float targetRotation = Mathf.SmoothDampAngle(this.transform.localEulerAngles.z, rot, ref _rotationVelocity, rotationSmoothTime, maxRotationSpeed);
                transform.localRotation     = Quaternion.Euler(0, 0, targetRotation);
            }
        }
	}

	/// <summary>
	/// PlayerのTransformを取得そうでなければ
	/// </summary>
	/// <returns>The target player transform.</returns>
	public static Transform GetTargetPlayerTransform()
	{
		if (EnemyParameter.NowTargetPlyer == 0) {
			if (ObjectPlayer<Player1>.instance == null) {
				return null;
			}
			return ObjectPlayer<Player1>.instance.transform;
		} else {
			if (ObjectPlayer<Player2>.instance == null) {
				return null;
			}
			return ObjectPlayer<Player2>.instance.transform;
		}
	}

	public static Vector3 GetTargetPlayerPos()
	{
		if (EnemyParameter.NowTargetPlyer == 0) {
			if (ObjectPlayer<Player1>.instance == null) {
				return Vector3.zero;
			}
			return ObjectPlayer<Player1>.instance.pos;
		} else {
			if (ObjectPlayer<Player2>.instance == null) {
				return Vector3.zero;
			}
			return ObjectPlayer<Player2>.instance.pos;
		}
	}
}
