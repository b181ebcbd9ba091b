/*
 * A cannon part that, after a start delay, repeats an open, fire and close cycle shotCount times.
 * Each cycle calls the turret with the shot asset, shotID and bullet area. shotID must be set
 * before Shot is called, as EnemySt7Cannon does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Stage;
using Rensaren;

public class EnemySt7CannonChild : EnemyParameter
{
    [SerializeField]
    Animator anim;

    [SerializeField]
    BossTurret turret;

    [SerializeField]
    Scriptableobject_Shot shot;

    [SerializeField]
    GameObject bulletArea;

    //! 開始時の待ち時間
    [SerializeField]
    float timeStartDelay = 0.5f;
    //! ショット開始までの待ち時間
    [SerializeField]
    float timeShotWait = 0.5f;
    //! ショットの撃ってる時間
    [SerializeField]
    float timeShoting = 0.5f;
    //! ショットの間隔時間
    [SerializeField]
    float timeShotInterval = 0.5f;

    //! ショットの数
    [SerializeField]
    int shotCount = 1;

    public int shotID { get; set; }

    public override void Shot()
    {
        StartCoroutine(IESequence());
    }

    /// <summary>
    /// With the default values, the first shot fires 1 s after Shot, and each cycle takes 1.5 s,
    /// covering the open wait, firing and interval. Both animations restart from time 0 on every
    /// cycle.
    /// </summary>
    IEnumerator IESequence()
    {
        yield return new WaitForSeconds(timeStartDelay);
        for (int i = 0; i < shotCount; ++i)
        {

            anim.Play("open", 0, 0f);

            yield return new WaitForSeconds(timeShotWait);

            turret.CallShot(1, shot, shotID, bulletArea, null);

            yield return new WaitForSeconds(timeShoting);
            anim.Play("close", 0, 0f);

            yield return new WaitForSeconds(timeShotInterval);
        }
    }
}
