/*
 * Helicopter-style enemy whose body is reoriented at init and whose propeller animation starts on
 * play. When its own Animator runs the pattern, it deletes itself two seconds after that clip
 * finishes. When a move curve drives it, the Animator is frozen and deletion follows the curve
 * object disappearing or being deactivated.
 */
using UnityEngine;

public class EnemyCH47 : EnemyParameter
{
    [SerializeField]
    Animator propellerAnimator;
    Animator anim;

    bool isMoveCurve;

    protected override void OnInit() {
        base.OnInit();
        // CH47はz軸周りに180度回転させているので戻す
        enemyBody.localRotation = Quaternion.Euler(0, 180, -90);
        enemyBody.localPosition = Vector3.zero;
    }

    protected override void OnPlay() {
        base.OnPlay();
        propellerAnimator.Play("Propeller", 0);
        anim = gameObject.GetComponent<Animator>();
        if (anim != null) {
            anim.Play(param.animationPattern, 0);
            if (animationPattern.moveCurve != null) {
                // Speed 0 holds the Animator on the state's first frame while the pattern has a
                // move curve.
                anim.speed = 0f;
            } else {
                anim.speed = 1f;
            }
            
        }
        // Records that a curve was given, so LateUpdate can tell a destroyed curve apart from
        // never having had one.
        isMoveCurve = false;
        if (moveCurve != null) {
            isMoveCurve = true;
        }
    }
    protected override void LateUpdate()
    {
        base.LateUpdate();
        // anim is only set in OnPlay, and only when the object has an Animator.
        if (anim != null && anim.speed != 0) {
            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) {
                Delete(2f);
            }
        }
        if (isMoveCurve) {
            if (moveCurve == null) {
                Delete(2f);
            } else {
                if (moveCurve.gameObject.activeSelf == false) {
                    Delete(2f);
                }
            }
        }
    }
}
