/*
 * A stage cannon that turns every frame to face the target player about z, and fires aimed shots
 * only while a target exists. Update works in the space of the player's parent, comparing the
 * player's local position with its own converted position. ShotToPlayer takes a shot from the pool
 * or instantiates one, places it at the first shot position, and angles it toward the player.
 */
using UnityEngine;
using System.Collections.Generic;

using Rensaren;
using Stage;

public class EnemySt5Cannon : StageEnemyParameter
{
    protected virtual void Update()
    {
        // プレイヤーを向くように回転する
        Transform targetTransform = GetTargetPlayerTransform();
        if (targetTransform != null)
        {
            var playerPos = targetTransform.localPosition;
            var local = targetTransform.parent.InverseTransformPoint(transform.position);

            float radangle = Mathf.Atan2(playerPos.y - local.y, playerPos.x - local.x);
            float degree = radangle * Mathf.Rad2Deg;

            // The Atan2 angle is negated, modulo 360. A player to the right, at 0 degrees, gives
            // 360, and a player straight up, at 90 degrees, gives 270.
            float zangle = 360 - degree;

            transform.localEulerAngles = new Vector3(0, 0, zangle);
        }

    }

    protected override void ShotToPlayer()
    {
        Transform targetTransform = GetTargetPlayerTransform();
        Vector3 targetPos = GetTargetPlayerPos();
        // With no target player there is nothing to aim at, so the cannon holds its fire.
        if (targetTransform == null)
            return;

        List<Transform> shotList = GetShotPositionList();
        GameObject obj;
        if (Rensaren.Singleton<ObjectPoolManager>.Instance != null)
        {
            obj = ObjectPoolManager.GetObject(shotData.commons.prefab);
        }
        else
        {
            obj = Instantiate(shotData.commons.prefab);
        }
        obj.SetActive(true);
        obj.transform.SetParent(targetTransform.parent, false);

        // The first shot position is used when it exists, and the cannon's own position otherwise.
        // It is set after parenting so the world placement is exact.
        if(shotList.Count >0 && shotList[0] != null)
        {
            obj.transform.position = shotList[0].position;
        }
        else
        {
            obj.transform.position = transform.position;
        }
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        ObjectShot objectShot = obj.GetComponent<ObjectShot>();

        if (objectShot == null)
            objectShot = obj.AddComponent<ObjectShot>();

        // Atan2 minus 90 measures the angle from +y, so a target directly to the right gives -90.
        Vector2 directionA = (targetPos - targetTransform.parent.InverseTransformPoint(trans.position)).normalized;
        float rotationA = (Mathf.Atan2(directionA.y, directionA.x) * Mathf.Rad2Deg) - 90;
        objectShot.angle = Vector3.forward * rotationA;

        objectShot.Init(shotData, false, ObjectShot.Parent.Enemy);
    }
}
