/*
 * Enemy that follows its move curve like the base enemy, adds a timed roll about its forward axis,
 * and fires straight ahead instead of at the player. OnPlay can read the roll's start time,
 * duration and total angle from exactly three animation parameter strings. Each step, OnMove sets
 * the position from the curve, then the heading, then the roll. Both Shot overloads start IEShot,
 * which spaces ShotToFront calls evenly over the given duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using shooting;
using System.Globalization;

public class EnemyA10 : EnemyParameter
{
    /// <summary>
    /// Seconds after Play at which the roll begins; it stays 0 unless three animation parameters
    /// are supplied.
    /// </summary>
    float rollStart;
    float rollRotation;
    float rollTime = 1.3f;

    protected override void OnPlay() {
        base.OnPlay();
        // とりあえずカスタムパラメータでどうにかさせる(小high用)
        if (param.animationParameter.Count == 3) {
            // Parsed with the invariant culture, so "1.5" reads the same on every locale. The
            // order is start, duration, angle.
            rollStart = float.Parse(param.animationParameter[0], CultureInfo.InvariantCulture);
            rollTime = float.Parse(param.animationParameter[1], CultureInfo.InvariantCulture);
            rollRotation = float.Parse(param.animationParameter[2], CultureInfo.InvariantCulture);
        }
    }

    protected override void OnMove(float seekTime, float elapsedTime) {
        // Unlike the base OnMove, this reads moveCurve without a null check, so this enemy
        // requires a curve.
        var seekLength = animationPattern.speedCurve.Evaluate(seekTime);

        Vector3 point = moveCurve.GetPointAtDistance(seekLength);
        transform.position = point;

        float angle;
        if (param.lookAtFront) {
            float lookAngle;
            if (GetLookAtFrontAngle(out lookAngle)) {
                angle = lookAngle;
            } else {
                // Keeps the current heading; this branch runs only when there was no movement.
                angle = transform.localEulerAngles.z;
            }
        }
        else {
            angle = animationPattern.rotationCurve.Evaluate(seekLength);
        }
        // The heading is rewritten every step before the roll, so the Rotate calls below add to a
        // fresh yaw instead of accumulating across steps.
        transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));

        //roll: 1回転（背面飛行を取る）
        // 進みながらロール
        if (elapsedTime > rollStart && elapsedTime < (rollStart + rollTime)) {
            var seekRollTime = (elapsedTime - rollStart) / rollTime;
            // Cosine ease-in-out over the roll. With rollRotation 360 and seekRollTime 0.5,
            // cos(π/2)=0 gives 1-(0+0.5)=0.5, so the angle is 180.
            var rotateAngle = Mathf.Lerp(0f, rollRotation, 1 - (Mathf.Cos(Mathf.PI * seekRollTime) / 2f + 0.5f));
            transform.Rotate(transform.forward, rotateAngle);
        } else if (elapsedTime >= (rollStart + rollTime)) {
            // After the roll window the full angle is applied each step, so the final attitude
            // holds.
            transform.Rotate(transform.forward, rollRotation);
        }
    }
    public override void Shot() {
        StartCoroutine(IEShot((int)param.shotParam1, param.shotParam2));
    }

    public override void Shot(int shotNum, float duration, SHOT shotData) {
        this.shotData = shotData;
        StartCoroutine(IEShot(shotNum, duration));
    }

    /// <summary>
    /// With 4 shots over 2 seconds, a shot fires every 0.5 s, the last at 1.5 s. A shotNum of 0
    /// fires nothing, and isEnd stops the remaining shots.
    /// </summary>
    protected override IEnumerator IEShot(int shotNum, float duration) {
        for (int i = 0; i < shotNum; i++) {
            if (isEnd) {
                yield break;
            }
            ShotToFront();
            yield return new WaitForSeconds(duration / shotNum);
        }
    }
}
