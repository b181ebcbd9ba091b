/*
 * An EnemyParameter base for stage enemies, set up from a StageEnemy record and overriding the two
 * basic shot patterns. Init copies life, effect id, score and drops, resets the play flags,
 * enables the colliders of active children, runs OnInit and returns true. ShotToPlayer fires an
 * aimed shot from the pool, or a new instance, only when a target exists. ShotToFront always
 * instantiates a new shot facing the enemy's rotation. PlayPhase exposes a serialized phase number
 * that defaults to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Stage;

public class StageEnemyParameter : EnemyParameter
{
    [SerializeField]
	private int playPhase = 1;

    public int PlayPhase
    {
        get
        {
            return playPhase;
        }
        set
        {
            playPhase = value;
        }
    }

    public bool Init(Stage.StageEnemy enemyParam)
    {
        // Both values come from the record, so an enemy reused from a pool restarts at full life.
        lifeMax = enemyParam.life;
        life = enemyParam.life;
        explosionEffId = enemyParam.explosionEffectID;
        isPlay = true;
        // These flags are reset so that an enemy which has ended can be played again.
        isEnd = false;
        isInit = true;
        explosionAddScore = enemyParam.score;
        dropItem = enemyParam.dropItem;

        // Without includeInactive, only colliders on active objects are found, so those under
        // inactive children keep their current state.
        Collider[] colliders = this.GetComponentsInChildren<Collider>();
        if(colliders != null)
        {
            foreach(var c in colliders)
            {
                c.enabled = true;
            }
        }
        // OnInit runs last so that overrides such as EnemyC17's body rotation see the copied
        // values.
        OnInit();
        return true;
    }

    protected override void ShotToPlayer()
    {
        Transform targetTransform = GetTargetPlayerTransform();
        // With no target player there is nothing to aim at, so the enemy holds its fire.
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

        // The first shot position is used when it exists, and the enemy's own position otherwise.
        // It is set after parenting so the world placement is exact.
        if (shotList.Count > 0 && shotList[0] != null)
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

        // The enemy's position is converted into the target's parent space, the space of its pos.
        Vector2 directionA = (GetTargetPlayerPos() - targetTransform.parent.InverseTransformPoint(trans.position)).normalized;
        // Atan2 minus 90 measures the angle from +y. A target straight up gives 0, and one to the
        // left gives 90.
        float rotationA = (Mathf.Atan2(directionA.y, directionA.x) * Mathf.Rad2Deg) - 90;
        objectShot.angle = Vector3.forward * rotationA;

        objectShot.Init(shotData, false, ObjectShot.Parent.Enemy);
    }

    protected override void ShotToFront()
    {
        // This path skips the object pool and always creates a new instance.
        GameObject obj = Instantiate(shotData.commons.prefab);
        obj.SetActive(true);
        obj.transform.SetParent(gameObject.transform.parent, false);
        obj.transform.position = gameObject.transform.position;
        // The world rotation is copied, so the shot faces the same way as the enemy and needs no
        // aiming angle.
        obj.transform.rotation = transform.rotation;

        ObjectShot objectShot = obj.GetComponent<ObjectShot>();
        if (objectShot == null)
            objectShot = obj.AddComponent<ObjectShot>();

        objectShot.Init(shotData, false, ObjectShot.Parent.Enemy);
    }
}
