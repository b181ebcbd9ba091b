/*
 * An enemy that fires its cannons on a schedule read from its animation parameters and, when
 * destroyed, plays a "dead" animation before it is removed. OnPlay starts the move animator and
 * every cannon's targeting, and holds the dead animation paused at its start. Shot stores the
 * start time and runs IEShot, which turns the per-cannon time lists into one sorted schedule and
 * fires each entry once its time has passed. Explosion sets isEnd so that no further shots fire,
 * then drops items, plays the effect and schedules Delete. DeadEffect stops all coroutines and,
 * when a dead animator is set, IEDead plays that animation to its end and then deletes the enemy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Globalization;


public class EnemyC17 : EnemyParameter
{
     /// <summary>
     /// The position of a cannon in this list is the cannon index used by the schedule, so its
     /// order must match the order of the entries in animationParameter.
     /// </summary>
     [SerializeField]
    List<C17Cannon> cannonList;

    [SerializeField]
    UnityEngine.Transform explosionParent;
    [HeaderAttribute("爆発エフェクトの発生位置のずれ幅（オブジェクトから見た上方向のみ）")]
    [SerializeField]
    public float upHeight = 30;

    [SerializeField]
    private UnityEngine.Animator deadAnimator;

    /// <summary>
    /// Set by Shot; IEShot measures every scheduled time in seconds from this Time.time value.
    /// </summary>
    private float shotStartTime;

    /// <summary>
    /// Applied to enemyBody in OnInit after the base setup.
    /// </summary>
    private readonly Vector3 defaultBodyRotation = new Vector3(0,180,-90);

    protected override void OnPlay()
    {
        if(moveAnimator != null)
        {
            moveAnimator.speed = 1;
        }
        for(int i=0;i<cannonList.Count;i++)
        {
            cannonList[i].StartTargetting();
        }
        // Explosion raises ids below 20 up to 20, so this id passes through unchanged.
        explosionEffId = 1410;
        
        if(deadAnimator != null)
        {
            // The state starts and then freezes at speed 0, so the body keeps its starting pose
            // until IEDead sets the speed back to 1.
            deadAnimator.Play("dead",0);
            deadAnimator.speed = 0;
            Invincible(0,true);
        }
    }

    public override void Shot()
    {
         shotStartTime = Time.time;
        StartCoroutine(IEShot());

    }

    IEnumerator IEShot()
    {
        // Entry i holds the fire times for cannonList[i]. For example, entry 1 "0.5,1.5;" loses
        // its semicolons and splits on commas into times 0.5 and 1.5 for cannon 1.
        List<string> cannonTimes = param.animationParameter;
        // An empty list, or an empty first entry, cancels the whole schedule even when later
        // entries hold times.
        if(cannonTimes.Count == 0  || string.IsNullOrEmpty(cannonTimes[0]) ) yield break;              // shotを走らせない

        List<ShotDatas> shotData = new List<ShotDatas>();
        for(int i=0;i<cannonTimes.Count;i++)
        {
            if(!string.IsNullOrEmpty(cannonTimes[i]))
            {
                var times = cannonTimes[i].Replace(";","").Split(',');
                for(int j=0;j<times.Length;j++)
                {
                    if(!string.IsNullOrEmpty(times[j]))
                    {
                        // The invariant culture makes "0.5" parse the same on every locale, and
                        // empty pieces such as one after a trailing comma are skipped.
                        shotData.Add(new ShotDatas(float.Parse(times[j], CultureInfo.InvariantCulture),i));
                    }
                }
            }
        }
        // Sorting means the loop only needs to test the next pending entry. For example, cannon 0
        // at 1.0 and cannon 1 at 0.5 fire as cannon 1 first.
        shotData = shotData.OrderBy(s=>s.time).ToList();
            
        int cnt = 0;
        while(shotData.Count > cnt)
        {
            // The comparison is strict and the loop fires at most one entry per frame, so entries
            // that share a time fire on consecutive frames.
            if(Time.time-shotStartTime > shotData[cnt].time)
            {
                // isEnd is only checked when a shot is due, so the coroutine can outlive the
                // enemy's end until the next due time.
                if(isEnd)yield break;

                ShotToCannonFront(cannonList[shotData[cnt].cannon]);
                cnt++;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Spawns one shot at the cannon, taking it from the object pool when a pool manager exists and
    /// otherwise instantiating it. The shot is aimed at the target player when there is one and
    /// otherwise takes the cannon's rotation.
    /// </summary>
    void ShotToCannonFront(C17Cannon cannon)
    {
        GameObject obj;
        Transform targetTransform = GetTargetPlayerTransform();
        Vector3 targetPos = GetTargetPlayerPos();
        if (Rensaren.Singleton<ObjectPoolManager>.Instance != null)
        {
            obj = ObjectPoolManager.GetObject(shotData.commons.prefab);
        }
        else
        {
            obj = Instantiate(shotData.commons.prefab);
        }
        obj.SetActive(true);
        if (targetTransform != null)
        {
            obj.transform.SetParent(targetTransform.parent, false);
        }
        else
        {
            obj.transform.SetParent(transform.parent, false);
        }
        obj.transform.SetParent(gameObject.transform.parent, false);
        // The world position is set after parenting, so the shot starts exactly at the cannon
        // whatever the parent is.
        obj.transform.position = cannon.transform.position;
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        ObjectShot objectShot = obj.GetComponent<ObjectShot>();

        if(objectShot == null)
            objectShot = obj.AddComponent<ObjectShot>();

        if(targetTransform != null)
        {
            // The cannon position is converted into the local space of this enemy's parent before
            // it is compared with targetPos.
            var local = transform.parent.InverseTransformPoint(cannon.transform.position);
            Vector2 directionA = (targetPos - local).normalized;
            // Atan2 measures the angle from +x, and subtracting 90 measures it from +y. A target
            // straight up, (0,1), gives 90-90=0, and a target to the right gives -90.
            float rotationA = (Mathf.Atan2(directionA.y, directionA.x) * Mathf.Rad2Deg) -90;
            objectShot.angle = Vector3.forward * rotationA;
        }
        else
        {
            objectShot.transform.rotation = cannon.transform.rotation;
        }

         // 打ち上げて、後で補正
        obj.transform.SetParent(targetTransform != null ? targetTransform.parent : transform.parent, true);
        // Re-parenting with worldPositionStays set to true keeps the world placement but can
        // change the local scale, so the scale is reset afterwards.
        obj.transform.localScale = Vector3.one;

        objectShot.Init(shotData, false, ObjectShot.Parent.Enemy);
    }
    /// <summary>
    /// isEnd is set first so that IEShot stops at its next due shot.
    /// </summary>
    public override void Explosion()
    {
        isEnd = true;

        Vector3 targetPos = GetTargetPlayerPos();
        
        if (dropItem != null && enableItemDrop)
        {
            Vector3 itemDropAxis = ObjectItem.GetDropItemAxis(this);
            Vector3 pos = enemyBody == null ? trans.position : enemyBody.position;
            for (int i = 0; i < dropItem.Length; i++)
            {
                // Each item gets the drop axis turned by a random -30 to 30 through RotateVector,
                // a random value from -2 to 2, and a delay of i*0.05 seconds, so the third item
                // comes at 0.1 s.
                DropItem(this.dropItem[i], RotateVector(itemDropAxis, UnityEngine.Random.Range(-30f, 30f)), pos, UnityEngine.Random.Range(-2f, 2f), i * 0.05f);
            }
        }
        if (explosionEffId < 20)
        {
            explosionEffId = 20;
        }
        // With a positive delay, the dead animation starts now, while Delete at the end waits out
        // that delay.
        if (explosionDereteDelay > 0f)
        {
            isDeadEffect = false;
            DeadEffect();
        }
        // An inactive object returns here, before the effect, the item handling and Delete.
        if (!gameObject.activeSelf)
            return;

        EffectManager.Call(explosionEffId, enemyBody.position, new Vector3(180, 0, 0), Vector3.one, false);

        if (transItemGenerator != null)
        {
			for (int i = 0; i < transItemGenerator.Length; i++)
			{
				if(transItemGenerator[i] != null)
				{
					// Items already attached under each generator are moved onto the PlayField at
					// the body position and given an axis from the item toward targetPos. They are
					// deleted when item drops are disabled.
					ObjectItem[] items = transItemGenerator[i].GetComponentsInChildren<ObjectItem>();
					for (int j = 0; j < items.Length; j++)
					{
						if (items[j] != null)
						{
							items[j].SetDrawTerget(null);
							items[j].transform.SetParent(Rensaren.Singleton<PlayField>.Instance.transform);
							items[j].transform.localEulerAngles = Vector3.zero;
                            items[j].transform.position = enemyBody.position;

							items[j].axis = targetPos - items[j].pos;

							if (!enableItemDrop)
							{
								items[j].Delete();
							}
						}
					}
				}
			}
        }

        if (enableItemDrop)
        {
            ObjectItemDrop itemDrop = GetComponent<ObjectItemDrop>();
            if (itemDrop != null)
            {
                itemDrop.ItemDrop(this);
            }
        }

        // When there is a dead animator, IEDead may also delete the object early with Delete(0)
        // once its animation ends.
        isInvincible = true;
        Delete(explosionDereteDelay);
    }

    protected override void DeadEffect()
    {
        // This also ends IEShot, so no scheduled shot fires during the death sequence.
        StopAllCoroutines();

        isDeadEffect = false;
        Invincible(float.MaxValue, false);
        
        if(moveAnimator != null)
        {
            moveAnimator.speed = 0;
        }
        // Without a dead animator the Delete at the end of Explosion removes the object.
        if(deadAnimator != null)
            StartCoroutine(IEDead());
    }

    /// <summary>
    /// The three end-of-frame waits let the Animator switch to the restarted "dead" state before
    /// normalizedTime is read. A value of 1 or more means one full play has finished.
    /// </summary>
    IEnumerator IEDead()
    {
        deadAnimator.speed = 1;
        deadAnimator.Play("dead",0);
        yield return null;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        while(deadAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            yield return null;
        }
        Delete(0);
    }
    protected override void OnInit()
    {
        base.OnInit();
        enemyBody.localRotation = Quaternion.Euler(defaultBodyRotation);
    }

    /// <summary>
    /// One scheduled shot: a time in seconds after Shot, and an index into cannonList.
    /// </summary>
    class ShotDatas
    {
        public float time;
        public int cannon;
        public ShotDatas(float time,int cannon)
        {
            this.time = time;
            this.cannon = cannon;
        }
    }
}
