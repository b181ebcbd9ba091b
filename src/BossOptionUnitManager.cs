/*
 * Groups BossOptionUnits under start points and runs them as one attack. Play places and activates
 * every unit, after which Update fires bullets every SpanShot seconds and triggers a movement leg
 * on all units every SpanMove seconds until no unit is active. ShotLaser staggers lasers across
 * the ready units, and ShotBullet holds off while any laser is scrolling. Stop halts every unit
 * and explodes those still active.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;

public class BossOptionUnitManager : MonoBehaviour {
    [SerializeField]
    Unit[] units;
    [System.Serializable]
    public class Unit
    {
        public GameObject startObj;
        public BossOptionUnit[] unitList;
    }
    [NonSerialized]
    public bool isPlay;
    public float SpanShot = 1.0f;
    public float SpanMove =1.0f;

    private float oldShot;
    private float oldMove;

    /// <summary>
    /// _LaserWait_S is the delay until the last staggered laser starts, and _LaserWait_T is the
    /// time ShotLaser ran; LaserWait combines them.
    /// </summary>
    private float _LaserWait_S;
    private float _LaserWait_T;

    /// <summary>
    /// Each unit's start position is found by parenting a temporary object to this manager without
    /// keeping its world position, moving it to startObj's world position and reading back its
    /// localPosition. That gives startObj's position in the manager's local space.
    /// </summary>
    public void Play()
    {
        if (units == null || units.Length == 0) return;
        GameObject _temp = new GameObject("_temp");
        for (int i = 0; i < units.Length; i++)
        {
            if (units[i] != null && units[i].unitList != null && units[i].unitList.Length != 0)
            {
                _temp.transform.SetParent(transform, false);
                _temp.transform.position = units[i].startObj.transform.position;
                for (int j = 0; j < units[i].unitList.Length; j++)
                {
                    units[i].unitList[j].gameObject.SetActive( true);
                    units[i].unitList[j].moving._defPosition = _temp.transform.localPosition;
                    units[i].unitList[j].Reset();
                    // Reset runs first so the first leg begins from the start position toward the
                    // starting target.
                    units[i].unitList[j].Trigger();
                }
            }
        }

        // Unity's Destroy takes effect at the end of the frame; the temporary object has served
        // its purpose by this point.
        Destroy(_temp);

        isPlay = true;
        // Restarting both timers means the first shot and the first extra leg come a full span
        // after Play.
        oldShot = Time.time;
        oldMove = Time.time;
    }

    public void Stop()
    {
        isPlay = false;
        for (int i = 0; i < units.Length; i++)
        {
            if (units[i] != null && units[i].unitList != null && units[i].unitList.Length != 0)
            {
                for (int j = 0; j < units[i].unitList.Length; j++)
                {
                    units[i].unitList[j].Stop();
                }
            }
        }
        ExplosionAll();
    }

    void Update()
    {
        if (isPlay)
        {
            bool isAlife = false;
            for (int i = 0; i < units.Length; i++)
            {
                if (units[i] != null && units[i].unitList != null && units[i].unitList.Length != 0)
                {
                    for (int j = 0; j < units[i].unitList.Length; j++)
                    {
                        if (units[i].unitList[j].gameObject.activeSelf)
                        {
                            isAlife = true;
                        }
                    }
                }
            }
            // Playing ends once every unit is inactive, but the shot and move checks below still
            // run for this frame.
            if (!isAlife) isPlay = false;
            // Fires once more than SpanShot seconds have passed, for example about once a second
            // with SpanShot 1.
            if (Mathf.Abs(oldShot - Time.time) > SpanShot)
            {
                ShotBullet();
                oldShot = Time.time;//再計測
            }

            if (Mathf.Abs(oldMove - Time.time) > SpanMove)
            {
                // Inactive units are triggered as well; only their Moving state changes.
                for (int i = 0; i < units.Length; i++)
                {
                    if (units[i] != null && units[i].unitList != null && units[i].unitList.Length != 0)
                    {
                        for (int j = 0; j < units[i].unitList.Length; j++)
                        {
                            units[i].unitList[j].Trigger();
                        }
                    }
                }
                oldMove = Time.time;//再計測
            }
        }
    }

    /// <summary>
    /// For example, with 4 lasers _LaserWait_S is 0.3, so 0.1 s after ShotLaser this returns 0.2;
    /// it goes negative once every laser has started.
    /// </summary>
    public float LaserWait
    {
        get
        {
            return _LaserWait_S - Mathf.Abs(Time.time - _LaserWait_T);
        }
    }

    /// <summary>
    /// True while any active unit that is not firing bullets has its laser scroll running; the
    /// outer break ends the search as soon as one is found.
    /// </summary>
    public bool isLaser
    {
        get
        {
            bool isShot = false;
            for (int i = 0; i < units.Length; i++)
            {
                if (isShot) break;
                if (units[i] != null && units[i].unitList != null && units[i].unitList.Length != 0)
                {
                    for (int j = 0; j < units[i].unitList.Length; j++)
                    {
                        if (units[i].unitList[j].gameObject.activeSelf && !units[i].unitList[j].shot2.isShot() && units[i].unitList[j].shot.isScroll)
                        {
                            isShot = true;
                            break;
                        }
                    }
                }
            }
            return isShot;
        }
    }

    /// <summary>
    /// Every active unit that is not mid-bullet fires, each 0.1 s after the previous one. For
    /// example, 4 such units start at 0, 0.1, 0.2 and 0.3 s. With none eligible, seek stays 0 and
    /// the Max keeps the wait at 0.
    /// </summary>
    public void ShotLaser()
    {
        float span = 0.1f;
        float seek = 0;
        int cnt = 0;
        for (int i = 0; i < units.Length; i++)
        {
            if (units[i] != null && units[i].unitList != null && units[i].unitList.Length != 0)
            {
                for(int j = 0;j < units[i].unitList.Length;j++)
                {
                    if (units[i].unitList[j].gameObject.activeSelf && !units[i].unitList[j].shot2.isShot())
                    {
                        StartCoroutine(IELaser(units[i].unitList[j], seek));
                        seek += span;
                        cnt++;
                    }
                }
            }        
        }
        // The last of cnt units starts one span before seek.
        _LaserWait_S = Mathf.Max(0f, seek - span);
        _LaserWait_T = Time.time;
    }


    /// <summary>
    /// Runs on the manager, so the delay is not cancelled when the unit stops its own coroutines.
    /// </summary>
    IEnumerator IELaser(BossOptionUnit unit ,float wait)
    {
        yield return new WaitForSeconds(wait);
        unit.ShotLaser();
    }
    public void ShotBullet()
    {
        // No bullets are fired while a laser is scrolling.
        if (isLaser) return;
        int cnt = 0;

        int min = 1; int max = 2;
        // The integer Random.Range excludes its maximum, so with 1 and 2 this is always 1.
        int shotmax = UnityEngine.Random.Range(min, max);
        System.Collections.Generic.List<BossOptionUnit> lst = new System.Collections.Generic.List<BossOptionUnit>();
        for (int i = 0; i < units.Length; i++)
        {
            lst.AddRange(units[i].unitList);
        }
        // Ordering by fresh GUIDs shuffles the units, so a different unit tends to fire each time.
        BossOptionUnit[] shuffledUnits = lst.OrderBy(i => Guid.NewGuid()).ToArray();
        for (int j = 0; j < shuffledUnits.Length; j++)
        {
            // This stops once cnt reaches shotmax, so up to shotmax units fire.
            if (shotmax <= cnt)
            {
                break;
            }
            // A unit that is inactive returns false and is not counted, so the next unit in the
            // shuffle is tried.
            if(shuffledUnits[j].ShotBullet())
            {
                cnt++;
            }
        }


    }


    /// <summary>
    /// Units that are already inactive are skipped by their own Explosion check.
    /// </summary>
    public void ExplosionAll()
    {
        for (int i = 0; i < units.Length; i++)
        {
            if (units[i] != null && units[i].unitList != null && units[i].unitList.Length != 0)
            {
                for (int j = 0; j < units[i].unitList.Length; j++)
                {
                    units[i].unitList[j].Explosion();
                }
            }
        }
    }
}
