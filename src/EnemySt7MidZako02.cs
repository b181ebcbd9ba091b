/*
 * An enemy that uses the base movement until seekTime 0.4, turns toward the player while seekTime
 * is between 0.4 and 0.6, and then escapes by flying along its local down for five seconds. After
 * that it destroys its move curve and deletes itself. Once isEscape is set, OnMove returns at
 * once, so only the GoToOutOfDisplay coroutine moves it from then on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySt7MidZako02 : EnemyParameter
{
    /// <summary>
    /// Divides the time since the turn began, ramping the turn fraction.
    /// </summary>
    float rotationTime = 3f; 
    float maxSpeed = 0.5f;
    float rotationStartTime;
    bool isTurn = true;
    bool turnStart = false;
    bool isEscape = false;
    /// <summary>
    /// The largest fraction of the remaining angle that one frame's Slerp covers.
    /// </summary>
    float maxTurnSpeed = 0.03f;

    Quaternion turnTarget;
    Quaternion turnFrom;
    float escapeSpeed;
    float turnStartTime;

    protected override void OnPlay()
    {
        base.OnPlay();
        turnStart = false;
        isEscape = false;
        isTurn = true;

        // isTurn was just set to true, so AutoDestroy is always cleared here.
        if(isTurn)
        AutoDestroy = false;
    }

    protected override void OnMove(float seekTime, float elapsedTime)
    {


        if(isEscape)
        {
            return;
        }
        else
        {
            // A seekTime of exactly 0.4 or 0.6 enters this branch but neither turns nor escapes,
            // so the enemy stands still for that frame.
            if(isTurn && seekTime >= 0.4f)
            {

                if(isTurn && 0.4f < seekTime && seekTime < 0.6f)
                {

                    if(!turnStart)
                    {
                        turnStart = true;
                        turnStartTime = ElapsedTime;
                    }
                    
                    // turnFrom is read again every frame, so each frame covers a fraction of the
                    // angle still remaining, which eases the turn as it closes in.
                    turnFrom = transform.localRotation;

                    if(GetTargetPlayerTransform() != null)
                    {
                        var dir = (GetTargetPlayerPos()-pos).normalized;

                        float angle = (Mathf.Atan2(dir.y,dir.x) * Mathf.Rad2Deg)-90;

                        turnTarget = Quaternion.Euler(Vector3.forward * angle );
                    }
                    else
                    {
                        turnTarget = turnFrom;
                    }

                    // t = elapsed/3, and the fraction is 0.03*t until t passes 0.03, at about 0.09
                    // s, after which it is capped at 0.03. For example, at 0.045 s t is 0.015 and
                    // the fraction is 0.00045.
                    float t = (ElapsedTime - turnStartTime)/rotationTime;

                    float speed;
                    if(t > maxTurnSpeed)
                    {
                        speed = maxTurnSpeed;
                    }
                    else
                    {
                        speed = Mathf.Lerp(0,maxTurnSpeed,t);
                    }
                    transform.localRotation = Quaternion.Slerp(turnFrom,turnTarget,speed);
                }

                // This runs once, because isEscape makes every later OnMove return at once.
                if(seekTime > 0.6f)
                {
                    isEscape = true;
                     StartCoroutine(GoToOutOfDisplay());
                }
            }
            else
            {
                base.OnMove(seekTime,elapsedTime);
            }
        }   
    }

    IEnumerator GoToOutOfDisplay()
    { 
        float moveStart = ElapsedTime;
        float speed;
        while(ElapsedTime - moveStart < 5f)
        {
            // Speed ramps from 0 to 0.5 units per physics step over 3 s and stays there until the
            // 5 s loop ends. At 1.5 s it is 0.25. Translate moves in local space, so the enemy
            // goes along its own down axis.
            float t = (ElapsedTime - moveStart) / 3f;
            if(t> 1)
            {
                speed = maxSpeed; 
            }
            else
            {
                speed = Mathf.Lerp(0,maxSpeed,t);
            }
            transform.Translate(0,-speed,0);
            yield return new WaitForFixedUpdate();
        }

        // The move curve object is destroyed before the enemy's own Delete.
        if(moveCurve != null)
        Destroy(moveCurve.gameObject);

        Delete(explosionDereteDelay);
    }
}
