/*
 * Extends the enemy animator base with boss-specific hooks. It can switch the Animator component
 * on and off, set its "direction" float, and fire indexed UnityEvents from animation events.
 * Before handing a play request to the base AnimatorAnim, it fills the inherited animationNameList
 * from the controller's clip names if that list is still empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BossAnimator : EnemyAnimatorBase
{

    [Serializable]
    public class OnCall : UnityEvent { }

    public bool sFlag_on;

    public OnCall[] onCall;


    //ボスアニメーションの有効化を行います
    public void AnimatorEnable()
    {
        anim.enabled = true;
    }

    //ボスアニメーションの無効化を行います
    public void AnimatorDisable()
    {
        anim.enabled = false;
    }

    public void EmptyMessage()
    {

    }

    public override bool AnimatorAnim( int layer, string animationName, bool isEnforce = false, bool isDead = false)
    {
        // The name list is built only on the first call that finds it missing or empty, and is
        // reused afterwards.
        if (animationNameList == null || animationNameList.Count == 0)
        {
            UpdateAnimationNameList();
        }

        return base.AnimatorAnim(layer, animationName, isEnforce, isDead);
    }

    //アニメーションイベントから呼ばれる関数
    public void EndAnimator(int number)
    {
        // An index at or beyond the array length, or an empty slot, is ignored, so an animation
        // event with no matching entry does nothing.
        if (onCall != null && onCall.Length > number && onCall[number] != null)
        {
            onCall[number].Invoke();
        }
    }

    public void AnimatorSpped(float speed)
    {
        anim.SetFloat("direction", speed);
    }

    private void UpdateAnimationNameList()
    {
        animationNameList = new List<string>();
        AnimatorOverrideController eca = anim.runtimeAnimatorController as AnimatorOverrideController;

        if (eca != null)
        {
            // For an override controller the original clip names are collected, so lookups use the
            // base controller's state names rather than the overriding clips' names.
            foreach (var pair in eca.clips)
            {
                animationNameList.Add(pair.originalClip.name);
            }
        }
        else
        {
            foreach (var clip in anim.runtimeAnimatorController.animationClips)
            {
                animationNameList.Add(clip.name);
            }
        }
    }
}
