/*
 * Returns a boss object to a stored local position and rotation over time. RePosition builds a
 * timing curve from a duration and, for each axis, picks the current angle or its plus-or-minus
 * 360 copy nearest the rest angle, so the turn goes the short way. Update then lerps position and
 * rotation by the curve until it reaches 1 and snaps to the rest pose. The setters let scripts or
 * animations move the rest pose.
 */
using UnityEngine;

// --------------------------
// Boss オブジェクトの指定
// --------------------------

public class BossMotionSAnim : MonoBehaviour
{
    [SerializeField, Header("基本位置(Position)"), Tooltip("戻す際の座標位置")]
    private Vector3 pos = new Vector3();
    [SerializeField, Header("基本位置(Rotate)"), Tooltip("戻す際の回転位置")]
    private Vector3 rotate = new Vector3();

    public float SetPos_x { set { pos.x = value; } }
    public float SetPos_y { set { pos.y = value; } }
    public float SetPos_z { set { pos.z = value; } }
    /// <summary>
    /// Rotation setters store the value wrapped into the 0 to 360 range.
    /// </summary>
    public float SetRotate_x { set { rotate.x = NormalizeRotateValue(value); } }
    public float SetRotate_y { set { rotate.y = NormalizeRotateValue(value); } }
    public float SetRotate_z { set { rotate.z = NormalizeRotateValue(value); } }

    /// <summary>
    /// NormalizeRotateValue wraps a value into [0, 360). For example, 725 becomes 5, -30 becomes
    /// 330, and 360 or 720 becomes 0.
    /// </summary>
    float NormalizeRotateValue(float value)
    {
        float nValue = value;
        if (0 < nValue)
        {
            for (; 360 < nValue; nValue -= 360) { }
        }
        if (nValue < 0)
        {
            for (; nValue < 0; nValue += 360) { }
        }
        if (nValue == 360)
            nValue = 0;

        return nValue;
    }

    [SerializeField]
    private bool isPlay = false;
    [SerializeField]
    private bool isPositionUpdate = false;
    [SerializeField]
    private bool isRotateUpdate = false;
    /// <summary>
    /// seek is the curve time in seconds since play started. It grows by deltaTime, capped at 1 per
    /// frame.
    /// </summary>
    private float seek = 0;
    [SerializeField]private AnimationCurve curve;
    /// <summary>
    /// clockwise is the start rotation chosen by RePosition. BossMotionSAnimPlay leaves it as it
    /// is, so that path starts from the last value RePosition stored, or from zero.
    /// </summary>
    private Vector3 clockwise = new Vector3();

    private void Awake()
    {
        seek = 0;
        isPlay = false;
    }

    private void Update()
    {
        if (isPlay == true)
        {
            // The check comes before the step, so the frame that reaches 1 still lerps and then
            // snaps to the exact rest pose below.
            if (curve.Evaluate(seek) >= 1)
            {
                isPlay = false;
            }

            // Position lerps from the current position each frame, so it closes in faster than the
            // curve alone. Rotation lerps from the fixed start in clockwise.
            Vector3 trgPos = Vector3.Lerp(transform.localPosition, pos, curve.Evaluate(seek));
            Vector3 trgRot = Vector3.Lerp(clockwise, rotate, curve.Evaluate(seek));
            
            if (isPositionUpdate == true)
            {
                transform.localPosition = trgPos;
            }
            if (isRotateUpdate == true)
            {
                transform.localEulerAngles = new Vector3(NormalizeRotateValue(trgRot.x), NormalizeRotateValue(trgRot.y),NormalizeRotateValue(trgRot.z));
            }
            seek += Mathf.Clamp01(Time.deltaTime);

            if (isPlay == false)
            {
                if (isPositionUpdate == true)
                {
                    transform.localPosition = pos;
                }
                if (isRotateUpdate == true)
                {
                    transform.localEulerAngles = rotate;
                }
            }
        }
    }

    /// <summary>
    /// アニメーション開始
    /// </summary>
    public void BossMotionSAnimPlay()
    {
        isPlay = true;
        seek = 0;
    }

    /// <summary>
    /// 定位置まで戻って、開始する
    /// </summary>
    public void RePosition(ulong time)
    {
        // A zero duration gives a constant curve of 1, so the next Update snaps to the rest pose.
        // Otherwise, the curve rises linearly from 0 to 1 over time seconds, so 2 takes two
        // seconds.
        if (time == 0)
            curve = new AnimationCurve(new Keyframe(0, 1) { inTangent = 0, outTangent = 0 });
        else
            curve = AnimationCurve.Linear(0, 0, time, 1);
        clockwise.x = NearRotate(rotate.x, transform.localEulerAngles.x);
        clockwise.y = NearRotate(rotate.y, transform.localEulerAngles.y);
        clockwise.z = NearRotate(rotate.z, transform.localEulerAngles.z);
        Debug.Log(clockwise);
        seek = 0;
        isPlay = true;
    }

    /// <summary>
    /// Picks the current angle, the current angle plus 360 or minus 360, whichever is nearest to
    /// the rest angle, e.g. rest 350 and current 10 returns 370, and rest 10 and current 350
    /// returns -10, turning 20 degrees instead of 340.
    /// </summary>
    private float NearRotate(float rValue, float eValue)
    {
        float reeValue = eValue;

        float c = Mathf.Abs(eValue - rValue);
        float d = Mathf.Abs(eValue + 360 - rValue);
        float e = Mathf.Abs(eValue - 360 - rValue);

        if (e < c && e < d)
        {
            reeValue = eValue - 360;
        }
        else if (c < d)
        {
            reeValue = eValue;
        }
        else
        {
            reeValue = eValue + 360;
        }
        return reeValue;
    }
}
