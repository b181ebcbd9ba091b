/*
 * Leans an object by how far it travelled since the previous frame, then eases its local rotation
 * toward that lean. Awake records the rest angles once, OnEnable seeds prevPos, each LateUpdate
 * steps toward the new target, and OnDisable snaps back to the rest angles.
 */
using UnityEngine;

/// <summary>
/// 位置情報からアングルを算出するクラス
/// </summary>
public class MoveLeanTransform : MonoBehaviour
{
    [SerializeField] private Vector3 leanAngleMax = Vector3.zero;
    [SerializeField] private Vector3 leanSpeed = Vector3.zero;
    [SerializeField] private float leanLengthMax = 1;

    public bool inActive = true;

    private Transform trans;
    private Vector3 baseAngle = Vector3.zero;
    private Vector3 prevPos = Vector3.zero;

    private void Awake()
    {
        if (trans == null)
        {
            trans = transform;
            baseAngle = trans.localEulerAngles;
        }
    }

    private void OnEnable()
    {
        if (trans == null)
        {
            Awake();
        }
        prevPos = trans.position;
    }

    private void OnDisable()
    {
        if (trans != null)
        {
            trans.localEulerAngles = baseAngle;
        }
    }

    private void LateUpdate()
    {
        Vector3 angle = Vector3.zero;

        // When inActive is false the lean stays zero, so the object eases back to baseAngle.
        if (inActive)
        {
            // prevPos in local space points opposite the motion: moving one unit along local +x
            // gives (-1,0,0), which with leanLengthMax 1 and the swap below gives a yaw of
            // -leanAngleMax.y.
            angle = trans.InverseTransformPoint(prevPos);
            angle.x = Mathf.Clamp(angle.x / leanLengthMax, -1, 1);
            angle.y = Mathf.Clamp(angle.y / leanLengthMax, -1, 1);
            angle.z = 0;
            float tmp = angle.x;
            angle.x = -angle.y;
            angle.y = tmp;
            angle.x *= leanAngleMax.x;
            angle.y *= leanAngleMax.y;
        }

        angle = baseAngle + angle;
        angle.x = Mathf.MoveTowardsAngle(trans.localEulerAngles.x, angle.x, leanSpeed.x * Time.deltaTime);
        angle.y = Mathf.MoveTowardsAngle(trans.localEulerAngles.y, angle.y, leanSpeed.y * Time.deltaTime);
        trans.localEulerAngles = angle;
        prevPos = trans.position;
    }
}
