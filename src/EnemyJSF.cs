/*
 * An enemy moved either by a move curve or by its own Animator. OnPlay turns the Animator off when
 * the pattern has a move curve and on when it does not. LateUpdate schedules Delete(2f) once layer
 * 0 of the Animator has played through, or once the followed curve is destroyed or inactive.
 */
using UnityEngine;
using Stage;
public class EnemyJSF : EnemyParameter
{
    Animator anim;

    bool isMoveCurve = false;

    protected override void OnPlay()
    {
        base.OnPlay();

        if (this.anim == null)
            this.anim = gameObject.GetComponent<Animator>();

        if (this.anim != null)
        {
            if (animationPattern.moveCurve != null)
            {
                this.anim.enabled = false;
            }
            else
            {
                this.anim.enabled = true;
            }
        }
        isMoveCurve = false;
        if (moveCurve != null)
        {
            isMoveCurve = true;
        }
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        // normalizedTime reaches 1 when the current state has finished one full pass.
        if (this.anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
        {
            Delete(2f);
        }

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
}
