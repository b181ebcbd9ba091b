/*
 * Turns a boss part toward the target player every LateUpdate. In game-space mode, it sets the
 * angle of the ObjectCharacter found on this object or its children, either snapping to the player
 * direction plus an offset or turning at a fixed rate without overshooting. Otherwise, it rotates
 * this transform with a look rotation kept level at its own height, holds the selected axis within
 * a clamp range, and either snaps to or blends toward the result.
 */
using UnityEngine;

/// <summary>
/// 特定のオブジェクトに対して常にプレイヤーを向くようにロックを行う
/// </summary>
public class BossLockPlayer : MonoBehaviour
{
  
    /// <summary>
    /// conditionAngle is added, in degrees, to the computed target angle in both modes.
    /// </summary>
    [SerializeField] private float conditionAngle = 0;
    /// <summary>
    /// upward serves only as the up vector for the look rotation in the non-game-space mode.
    /// </summary>
    [SerializeField] private Vector3 upward = Vector3.up;

    // 回転を許可する軸
    [SerializeField] private Vector3 axis = Vector3.forward;

    public bool isFixedLock = true;
    /// <summary>
    /// 部品の向きをプレイヤーに向ける係数.
    /// </summary>
    public float rotateSpeed = 15f;

    /// <summary>
    /// isGameSpace chooses between driving the ObjectCharacter's game angle and rotating this
    /// transform directly.
    /// </summary>
    [SerializeField]
    private bool isGameSpace = true;

    /// <summary>
    /// ゲーム空間に対応するオブジェクト
    /// </summary>
    private ObjectCharacter _obj;
    /// <summary>
    /// ゲーム空間に対応するオブジェクト
    /// </summary>
    private ObjectCharacter obj
    {
        get
        {
            if (_obj == null)
            {
                // The lookup is repeated on each access until a component is found.
                _obj = GetComponentInChildren<ObjectCharacter>();
            }
            return _obj;
        }
    }

    /// <summary>
    /// timer is the blend weight for the non-fixed transform mode. It grows by deltaTime each frame
    /// up to 1 and is never reset, so after about one second the rotation matches the target every
    /// frame.
    /// </summary>
    float timer = 0;
    void LateUpdate()
    {
        // Nothing happens while either the ObjectCharacter or the target player is missing.
        if (obj == null || EnemyParameter.GetTargetPlayerTransform() == null)
            return;

        if (isGameSpace == true)
        {

            float targetAngle;
            Vector3 thisPos;
            // Outside a PlayField, the part's world position is converted into the PlayField
            // singleton's local space before taking the direction to the player. Inside one,
            // obj.pos is used as is.
            if (GetComponentInParent<PlayField>() == null)
            {
                thisPos = Rensaren.Singleton<PlayField>.Instance.transform.InverseTransformPoint(obj.transform.position);
                targetAngle = ObjectCharacter.GetAngle((EnemyParameter.GetTargetPlayerPos() - thisPos).normalized);
            }
            else
            {
                targetAngle = ObjectCharacter.GetAngle((EnemyParameter.GetTargetPlayerPos() - obj.pos).normalized);
            }
            if (isFixedLock == true)
            {
                // The result is multiplied by axis and replaces the whole angle vector. With the
                // default forward axis, only z is set.
                obj.angle = axis * (targetAngle + conditionAngle);
            }
            else
            {

                // The part turns rotateSpeed degrees per second the short way round. If a step
                // passes the target, the remaining difference changes sign and is added back. For
                // example, at 10 degrees with target 12, speed 15 and delta 0.2, the part steps to
                // 13, then corrects by -1 to 12.
                float diffAngle = Mathf.DeltaAngle(obj.angle.z, targetAngle);

                // 回る速さは一定とする
                float move_value = rotateSpeed * Time.deltaTime;
                if (diffAngle > 0)
                {
                    //回った結果対象の角度よりも大きくなってしまうため、例外も考慮する
                    obj.angle = obj.angle + axis * move_value;
                    diffAngle = Mathf.DeltaAngle(obj.angle.z, targetAngle);
                    if (diffAngle < 0)
                    {
                        obj.angle = obj.angle + axis * diffAngle;
                    }
                }
                else if (diffAngle < 0)
                {
                    //回った結果対象の角度よりも大きくなってしまうため、例外も考慮する
                    obj.angle -= axis * move_value;
                    diffAngle = Mathf.DeltaAngle(obj.angle.z, targetAngle);
                    if (diffAngle > 0)
                    {
                        obj.angle = obj.angle + axis * diffAngle;
                    }

                }
            }
        }
        else
        {
            //クオータニオン（四元数）
            //X, Y, Z, Wの４つのパラメータで、回転を表す単位ベクトルを表現できる

            var plPos = EnemyParameter.GetTargetPlayerTransform().position;

            //.yは見下ろしの際リミットをかけそこからフォローできるようにすると見下ろしや過剰な角度に対応しやすい
            plPos.y = transform.position.y;

            //指定した方向を向くQuaternion
            Quaternion look = Quaternion.LookRotation(plPos - transform.position, upward);
            // conditionAngle is applied only along axis, on top of the look rotation.
            look.eulerAngles += axis * conditionAngle;
            if (isFixedLock == true)
            {
                // In fixed mode, the rotation is applied at once, and a clamped result below may
                // overwrite it.
                transform.rotation = look;
            }
            //まず無制限に回ってしまうオブジェクトの回転軸を制限しなければならない

            float ang = 0;
            // Only the first nonzero component of axis, checked in the order x, y, z, selects
            // which Euler angle is clamped.
            if (axis.x != 0)
            {
                ang = look.eulerAngles.x;
            }
            else if (axis.y != 0)
            {
                ang = look.eulerAngles.y;
            }
            else if (axis.z != 0)
            {
                ang = look.eulerAngles.z;
            }

            bool isInAngle = false;
            //汎用データへ
            float clampMin = 0;
            float clampMax = 360;
            const float VALUE360 = 360;
            //汎用データへ
            if (clampMin >= 0)
            {
                if (clampMax >= 0)
                {
                    // An angle counts as inside only when it lies strictly between the two bounds.
                    if (clampMin < ang && clampMax > ang)
                        isInAngle = true;
                }
                else
                {
                    if (clampMin < ang && clampMax > ang - VALUE360)
                        isInAngle = true;
                }
            }
            else
            {
                if (clampMax >= 0)
                {
                    if (clampMax < ang && clampMin > ang - VALUE360)
                        isInAngle = true;
                }
                else
                {
                    if (clampMin < ang - VALUE360 && clampMax > ang - VALUE360)
                        isInAngle = true;
                }
            }
            if (isInAngle == false)
            {
                // Negative bounds are read as counted back from 360, so -30 becomes 330.
                float min = clampMin >= 0 ? clampMin : VALUE360 + clampMin;
                float max = clampMax >= 0 ? clampMax : VALUE360 + clampMax;
                float cAngMin = min;
                float cAngMax = max;
                float cAng = ang;
                // The angle outside the range moves to the nearer bound. For example, with min 30,
                // max 300 and ang 320, |30-320| = 290 exceeds |300-320| = 20, so the angle is set
                // to 300.
                if (Mathf.Abs(cAngMin - cAng) > Mathf.Abs(cAngMax - cAng))
                {
                    //右側が近い為最大角度へ拘束
                    Vector3 eu = look.eulerAngles;
                    if (axis.x != 0)
                    {
                        eu.x = max;
                    }
                    else if (axis.y != 0)
                    {
                        eu.y = max;
                    }
                    else if (axis.z != 0)
                    {
                        eu.z = max;
                    }
                    look.eulerAngles = eu;
                }
                else
                {
                    //左側が近い為最小角度へ拘束
                    Vector3 eu = look.eulerAngles;
                    if (axis.x != 0)
                    {
                        eu.x = min;
                    }
                    else if (axis.y != 0)
                    {
                        eu.y = min;
                    }
                    else if (axis.z != 0)
                    {
                        eu.z = min;
                    }
                    look.eulerAngles = eu;
                }
                // In fixed mode, the clamped rotation replaces the one set earlier.
                if (isFixedLock == true)
                {
                    transform.rotation = look;
                }
            }

            if (isFixedLock == false)
            {
                // The Lerp weight is the accumulated timer, not a per-frame fraction, so the blend
                // tightens over the first second.
                timer = Mathf.Clamp((timer + Time.deltaTime), 0, 1);
                transform.rotation = Quaternion.Lerp(transform.rotation, look, timer);
            }
        }
    }
}
