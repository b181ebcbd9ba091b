/*
 * An enemy that follows its move curve, faces either its direction of travel or a rotation curve,
 * and makes one timed roll about its forward axis while firing aimed shots evenly spread over
 * shotParam2 seconds. OnPlay reads the roll start, duration and angle from exactly three animation
 * parameters. OnMove rebuilds the whole rotation every frame and then adds the current roll on
 * top, so the roll never accumulates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class EnemySU35 : EnemyParameter
{
    private float rollTime = 1.3f;

    private float rollStart;
    private float rollRotation;

    protected override void OnPlay()
    {
        base.OnPlay();
        // With any other count, the defaults stay: start 0, duration 1.3 and angle 0, so the roll
        // adds nothing.
        if (param.animationParameter.Count == 3)
        {
            rollStart = float.Parse(param.animationParameter[0], CultureInfo.InvariantCulture);
            rollTime = float.Parse(param.animationParameter[1], CultureInfo.InvariantCulture);
            rollRotation = float.Parse(param.animationParameter[2], CultureInfo.InvariantCulture);
        }
    }

    protected override void OnMove(float seekTime, float elapsedTime)
    {
        float dist = animationPattern.speedCurve.Evaluate(seekTime);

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
                // When no front angle is available, the current z angle is kept.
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

            // The cosine easing turns t in 0..1 into 0..1 smoothly, and t=0.5 gives 0.5. So a
            // 360-degree roll is at 180 degrees halfway through.
            float rot = Mathf.Lerp(0, rollRotation, 1 - (Mathf.Cos(Mathf.PI * tRoll) / 2 + 0.5f));

            transform.Rotate(transform.forward, rot);
        }
        else if (elapsedTime >= rollStart + rollTime)
        {
            // After the roll ends, the full roll angle is held on every frame.
            transform.Rotate(transform.forward, rollRotation);
        }
    }

    public override void Shot()
    {
        StartCoroutine(IEShot());
    }

    IEnumerator IEShot()
    {
        for (int i = 0; i < param.shotParam1; i++)
        {
            if (isEnd)
                yield break;

            ShotToPlayer();
            yield return new WaitForSeconds(param.shotParam2 / param.shotParam1);
        }
    }
}
