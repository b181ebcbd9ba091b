/*
 * An enemy that follows its move curve with the same eased timed roll as the other curve
 * followers, but resets its own and its body's transforms in OnInit and starts the "Propeller"
 * animation on the body. OnMove does nothing while there is no move curve. LateUpdate schedules
 * Delete(2f) once a curve that existed at play time is destroyed or turned inactive.
 */
using UnityEngine;
using System.Globalization;

public class EnemyWRotor : EnemyParameter
{
    private float rollTime = 1.3f;

    private float rollStart;
    private float rollRotation;
    bool isMoveCurve = false;
    protected override void OnInit()
    {
        // This replaces the base OnInit entirely and puts the body and the root back to a fixed
        // pose at the local origin.
        enemyBody.localRotation = Quaternion.Euler(0, 180, -90);
		enemyBody.localPosition = Vector3.zero;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
    }

    protected override void OnPlay()
    {
        base.OnPlay();
        // Roll values are only read when the list exists and has exactly three entries, otherwise
        // the roll defaults to an angle of 0.
        if (param.animationParameter != null && param.animationParameter.Count == 3)
        {
            rollStart = float.Parse(param.animationParameter[0], CultureInfo.InvariantCulture);
            rollTime = float.Parse(param.animationParameter[1], CultureInfo.InvariantCulture);
            rollRotation = float.Parse(param.animationParameter[2], CultureInfo.InvariantCulture);
        }

        isMoveCurve = false;
        // Remembering that a curve existed lets LateUpdate tell a lost curve apart from an enemy
        // that never had one.
        if (moveCurve != null)
        {
            isMoveCurve = true;
        }

        enemyBody.GetComponent<Animator>().Play("Propeller");
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();


        if (isMoveCurve)
        {
            if (moveCurve == null)
            {
                Delete(2f);
            }
            else if (!moveCurve.gameObject.activeSelf)
            {
                Delete(2f);
            }
        }
    }

    protected override void OnMove(float seekTime, float elapsedTime)
    {
        float dist = animationPattern.speedCurve.Evaluate(seekTime);
        // Without a curve, position and rotation stay as they were on the previous frame.
        if (moveCurve == null)
            return;
        Vector3 pos = moveCurve.GetPointAtDistance(dist);
        transform.position = pos;

        float angle;
        if (param.lookAtFront)
        {
            float tmpAngle;
            if (GetLookAtFrontAngle(out tmpAngle))
            {
                angle = tmpAngle;
            }
            else
            {
                angle = transform.localEulerAngles.z;
            }
        }
        else
        {
            angle = animationPattern.rotationCurve.Evaluate(dist);
        }

        transform.localRotation = Quaternion.Euler(0, 0, angle);

        if (elapsedTime > rollStart && elapsedTime < rollStart + rollTime)
        {
            float tRoll = (elapsedTime - rollStart) / rollTime;

            // The cosine easing turns t in 0..1 into 0..1 smoothly, so the roll is halfway at
            // t=0.5.
            float rot = Mathf.Lerp(0, rollRotation, 1 - (Mathf.Cos(Mathf.PI * tRoll) / 2 + 0.5f));

            transform.Rotate(transform.forward, rot);
        }
        else if (elapsedTime >= rollStart + rollTime)
        {
            transform.Rotate(transform.forward, rollRotation);
        }
    }
}
