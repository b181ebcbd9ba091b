/*
 * Moves this object between parents: ChangeSpace attaches it under the PlayField singleton's
 * transform and sets its local rotation, and ChangeWorld detaches it to the scene root.
 * ChangeSpaceParent waits one frame and then attaches it under changeParent, keeping its world
 * position. When transCondition is set, ChangeSpace and ChangeSpaceParent both first move this
 * object to that transform's position. They also reset the condition's local position, give it
 * applyRotationTC, and switch any Animator on it to root motion updated in the physics step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossSpaceChanger : MonoBehaviour {

    /// <summary>
    /// 適用しようとする回転
    /// </summary>
    [SerializeField] Vector3 applyRotation = Vector3.zero;

    /// <summary>
    /// 適用しようとする回転(Trans)
    /// </summary>
    [SerializeField] Vector3 applyRotationTC = Vector3.zero;

    /// <summary>
    /// 異界化の条件(transform)
    /// </summary>
    [SerializeField] Transform transCondition;

    /// <summary>
    /// Target parent for ChangeSpaceParent; if left empty it is filled with the PlayField transform
    /// on first use.
    /// </summary>
    [SerializeField] private Transform changeParent;
    /// <summary>
    /// 戦場に変更(親をPlayFieldにくっつける)
    /// </summary>
    public void ChangeSpace()
    {
        Transform trans = this.transform;

        // GimmickCallByTriggerにてgimmickAnimationがあったら座標と回転も適用
        if (transCondition != null) {
            Animator condAnimator = transCondition.GetComponent<Animator>();
            if (condAnimator != null) {
                condAnimator.applyRootMotion = true;
                condAnimator.updateMode = AnimatorUpdateMode.AnimatePhysics;
            }
            // The condition's world position is read before its local position is zeroed, so this
            // object lands where the condition was.
            trans.position = transCondition.position;
            transCondition.localPosition = Vector3.zero;
            transCondition.localEulerAngles = this.applyRotationTC;
        }

        trans.SetParent(Rensaren.Singleton<PlayField>.Instance.transform);
        // SetParent keeps the world position by default, so only the local rotation is overwritten
        // here.
        trans.localEulerAngles = this.applyRotation;
    }

    /// <summary>
    /// 異世界に変更化(親をnullにする)
    /// </summary>
    public void ChangeWorld()
    {
        this.transform.SetParent(null);
    }

    public void ChangeSpaceParent(int stopAnim) {
        if (changeParent == null)
            changeParent = Rensaren.Singleton<PlayField>.Instance.transform;

        Transform trans = this.transform;

        // GimmickCallByTriggerにてgimmickAnimationがあったら座標と回転も適用
        if (transCondition != null) {
            Animator condAnimator = transCondition.GetComponent<Animator>();
            if (condAnimator != null) {
                condAnimator.applyRootMotion = true;
                condAnimator.updateMode = AnimatorUpdateMode.AnimatePhysics;
            }
            trans.position = transCondition.position;
            transCondition.localPosition = Vector3.zero;
            transCondition.localEulerAngles = this.applyRotationTC;
        }

        StartCoroutine(WaitChangeSpaceParent(stopAnim));
    }

    IEnumerator WaitChangeSpaceParent(int stopAnim) {
        Transform trans = this.transform;
        // A nonzero stopAnim needs an Animator on this object, which is disabled so it cannot move
        // the object during the skipped frame.
        if (stopAnim != 0) {
            trans.GetComponent<Animator>().enabled = false;
        }

        Vector3 pos = trans.position;
        Debug.Log("old pos : " + pos);

        yield return null;

        trans.SetParent(changeParent, true);
        // The position captured before the wait is restored after reparenting, undoing any
        // movement made in that frame.
        trans.position = pos;
        Debug.Log("pos : " + trans.position);
    }
}
