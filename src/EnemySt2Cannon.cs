/*
 * A cannon that snaps each frame to face the targeted player and fires one shot toward that player
 * on each ShotToPlayer. Shots come from the object pool when its manager exists and are
 * instantiated otherwise. Each shot is placed under the player's parent, at the first shot
 * position or else at the cannon itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySt2Cannon :  EnemySt5Cannon
{
    #region 変数

    #endregion  変数

    #region 関数
    protected override void Update()
    {
        Transform target		= EnemyParameter.GetTargetPlayerTransform();
        // Rotation is 360 minus the Atan2 angle, less 90; a target straight to the right gives z
        // 270, and one straight above gives z 180.
        if (target != null) 
        {
            //プレイヤーの局所位置を取得している
            Vector3 p1				= target.transform.localPosition;
            //相互参照を取得する事によって、関連付けられる基準となるポイントが取得できる
            Vector3 p2				= target.transform.parent.InverseTransformPoint(this.transform.position);

            //ベクトルを求めている
            float angle				= Mathf.Atan2(p1.y - p2.y, p1.x - p2.x) * Mathf.Rad2Deg;
            //前面を背にするためにエネミーロジック側で回転方向を調整している
            float rot				= 360f - angle;

            //算出したラジアンに回転させる
            this.transform.localEulerAngles	= new Vector3(0, 0, rot - 90);
        }
    }

    protected override void ShotToPlayer()
    {
        Transform target					= EnemyParameter.GetTargetPlayerTransform();
        // With no target player there is nothing to aim at, so the cannon holds its fire.
        if (target == null)
            return;
        List<Transform> shotPositionList	= GetShotPositionList();

        GameObject enemyShot;
        if (Rensaren.Singleton<ObjectPoolManager>.Instance != null)
        {
            enemyShot = ObjectPoolManager.GetObject(shotData.commons.prefab);
        }
        else
        {
            enemyShot = Instantiate(shotData.commons.prefab);
        }
        enemyShot.SetActive (true);
        // Passing false keeps local values, and the rotation and scale are reset below, so the
        // shot starts upright at unit scale in the player's space.
        enemyShot.transform.SetParent (target.parent, false);
        if (shotPositionList.Count > 0 && shotPositionList [0] != null) //どうしても沈まらない。バレル処理中にShotToPlayerが呼ばれた時はnullになるみたい。
        {
            enemyShot.transform.position	= shotPositionList [0].position;
        }
        else
        {
            enemyShot.transform.position	= this.transform.position;
        }
        enemyShot.transform.localEulerAngles	= Vector3.zero;
        enemyShot.transform.localScale			= Vector3.one;

        ObjectShot shotArea				= enemyShot.GetComponent<ObjectShot> ();
        if (shotArea == null)
        {
            shotArea			= enemyShot.AddComponent<ObjectShot>();
        }

        // The direction subtracts the cannon position, converted into the player parent's space,
        // from GetTargetPlayerPos; the 90 offset makes the shot's +y face along it.
        Vector2 toPlayer 	    = (EnemyParameter.GetTargetPlayerPos() - target.parent.InverseTransformPoint(trans.position)).normalized;
        float targetRad 	            = Mathf.Atan2(toPlayer.y, toPlayer.x);
        float targetDeg		            = targetRad * Mathf.Rad2Deg - 90;//プレイヤーをまっすぐ撃つため、-90している。
        shotArea.angle                  = Vector3.forward * targetDeg;
        shotArea.Init (shotData, false, ObjectShot.Parent.Enemy, 0);

        SoundManager.CallSE("ST2_CANNON_SHOT");
    }
    #endregion 関数
}
