/*
 * Runs a boss turret's firing patterns. BossTurret holds a list of Data configurations keyed by
 * id. CallShot copies the turret's muzzles, rotating parts and animation callback into every
 * matching Data, then starts one of four coroutine patterns on the turret itself: a swing sweep, a
 * three-phase look-around, a slow tracking lock, or the default volley loop. Each pattern turns
 * the rotating parts and starts per-volley coroutines that spawn bullets, optionally fanned into
 * symmetric spreads. UpdateTurret aims or resets the rotating parts through the Data picked by
 * defDataID, which CallShot sets and each pattern's end action restores. Settings are
 * per-difficulty arrays indexed by PlayerInfo.difficulty, and an explosion stops the pattern
 * coroutines and blocks new volleys and aiming.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Turret component that owns the shared muzzle and rotator objects, the Data configurations and
/// the explosion flag. CallShot starts every Data coroutine on this component, so StopCoroutine for
/// those coroutines goes through it.
/// </summary>
public class BossTurret : MonoBehaviour
{
    /// <summary>
    /// Copied into each Data by CallShot. When true, spawned bullets copy the muzzle's world
    /// rotation; when false, they get a Z angle measured in bulletArea's local XY plane.
    /// </summary>
    public bool isPlayFieldArea;
    /// <summary>
    /// UpdateTurret compares TurretType with its isTransfomer flag: 1 skips aiming when
    /// isTransfomer is true, 2 skips it when isTransfomer is false, and any other value always
    /// aims. CallShot ignores this field.
    /// </summary>
    [Header("タレットが挙動を行うタイプ")]
    [Tooltip("0:いつでも 1:変形前 2:変形後")]
    public int TurretType;
    /// <summary>
    /// Muzzles that bullets spawn from. CallShot and UpdateTurret copy this array into every
    /// matching Data's bullet field, replacing what the Data held. Index i pairs with
    /// bulletRotate[i].
    /// </summary>
    public GameObject[] bulletShot;
    /// <summary>
    /// Parts that turn to aim or sweep, copied into Data.bulletRotate the same way. The patterns
    /// index this array by muzzle index, so each muzzle that needs a rotator must have one at the
    /// same index.
    /// </summary>
    public GameObject[] bulletRotate;
    /// <summary>
    /// Firing configurations looked up by Data.id. Several entries may share an id, and CallShot
    /// and UpdateTurret then drive all of them together.
    /// </summary>
    public List<Data> data;
    /// <summary>
    /// Id of the Data that UpdateTurret aims with; 0 is read as 1. CallShot sets it to the id being
    /// fired, and each pattern's end action puts back the Inspector value saved in _defDataID.
    /// </summary>
    public int defDataID;
    private int _defDataID;
    /// <summary>
    /// Set only by ExplostionTurretStop and never cleared in this class. Once it is true, CallShot
    /// and UpdateTurret return at once and every volley coroutine ends before it spawns anything.
    /// </summary>
    private bool isExplostion;
    private void Awake()
    {
        // Keeps the Inspector value of defDataID so that end actions can restore it after CallShot
        // overwrites it.
        _defDataID = defDataID;
        isExplostion = false;
    }
    /// <summary>
    /// One firing configuration. Most of its settings are arrays indexed by PlayerInfo.difficulty.
    /// One pattern coroutine per Data is tracked in corutine, and starting a new one stops the
    /// tracked one first.
    /// </summary>
    [Serializable]
    public class Data
    {
        /// <summary>
        /// Overwritten from BossTurret.bulletShot on every CallShot and UpdateTurret, so any value
        /// set in the Inspector is replaced before use.
        /// </summary>
        public GameObject[] bullet;
        public GameObject[] bulletRotate;
        public int id;

        /// <summary>
        /// A property rather than a field, so Unity does not serialize it; its value comes from
        /// BossTurret.CallShot, and ShotObject reads it.
        /// </summary>
        public bool isPlayFieldArea { get; set; }
        /// <summary>
        /// Per difficulty. When true, IEShot spins the calling object by rotate * rotateSpeed
        /// degrees per second during each wait between volleys. The default array has seven
        /// entries.
        /// </summary>
        public bool[] isShotRotate = new bool[7];
        public Vector3 rotate = Vector3.forward;
        public float rotateSpeed = 10;

        /// <summary>
        /// Read by IEShot to aim before each shot and by Update to aim or reset the rotators on
        /// every call.
        /// </summary>
        public bool isLockTarget;
        /// <summary>
        /// Passed to LockTarget as isFixedLock. True snaps the rotation to the aim; false moves it
        /// by a Lerp fraction of Time.deltaTime on each call.
        /// </summary>
        public bool isLockTargetFixed;
        /// <summary>
        /// minLock and maxLock bound the locked axis in degrees, and a negative value counts back
        /// from 360. LockTarget receives minLock first and maxLock second.
        /// </summary>
        public float maxLock = 360;
        /// <summary>
        /// Angle that Update writes on the locked axis when it is called with isMove false.
        /// </summary>
        public float defLock = 0;
        public float minLock = 0;
        /// <summary>
        /// Added to the aimed angle on the locked axis before that angle is checked against the
        /// limits.
        /// </summary>
        public float gapLock = 0;
        /// <summary>
        /// Up vector passed to Quaternion.LookRotation when aiming.
        /// </summary>
        public Vector3 lockRotate = Vector3.up;
        /// <summary>
        /// Picks the axis that rotation steps work on. Most methods take the first nonzero
        /// component in the order x, y, z; IESlowLock turns every axis whose component is nonzero.
        /// </summary>
        public Vector3 lockMove = Vector3.up;
        /// <summary>
        /// With isCircle, IEShot fires a ring from every muzzle on each volley and ignores
        /// isBulletOrder.
        /// </summary>
        public bool isCircle;
        /// <summary>
        /// Per difficulty: degree step between ring directions. A value of 0 ends IEShot's volley
        /// loop without firing.
        /// </summary>
        public float[] circleSpan;
        /// <summary>
        /// Offset in degrees added to every ring direction.
        /// </summary>
        public float circleSpanInjection;
        public bool isBulletOrder;
        /// <summary>
        /// Per difficulty: number of volleys. A value of 0 makes Shot return before starting
        /// anything, and every pattern also checks it before firing.
        /// </summary>
        public int[] shotNum;
        public bool isZeroShot = true;
        /// <summary>
        /// Per difficulty: percentage chance that ShotObject skips a bullet. A null or empty array
        /// never skips.
        /// </summary>
        public float[] probNoShot;

        /// <summary>
        /// Per difficulty: seconds between volleys, or between firing frames in the sweeping
        /// patterns.
        /// </summary>
        public float[] shotSpan;

        /// <summary>
        /// True while the pattern handle is set. Patterns clear it when they end, and StopAll and
        /// the early exits in Shot clear it too.
        /// </summary>
        public bool isPlaying
        {
            get { return corutine != null; }
        }
        /// <summary>
        /// Selects IEShotSwing. It takes precedence over isOverLook and isSlowRotate.
        /// </summary>
        public bool isSwing;
        /// <summary>
        /// Sweep bounds for IEShotSwing in degrees. IEOverLook uses only endRotate, as the size of
        /// its swing.
        /// </summary>
        public float startRotate = 0;
        public float endRotate = 0;
        /// <summary>
        /// Read differently by each pattern. IEShotSwing uses it as sweep speed, so a sweep lasts
        /// about 1/swingTime seconds, and as the degree step per frame of its setup and fixed
        /// turns. IESlowLock uses it as the time limit of its first turn. IEOverLook uses it as the
        /// phase speed.
        /// </summary>
        public float swingTime;
        /// <summary>
        /// In IEShotSwing this sweeps back while firing instead of returning quietly. In IEShot and
        /// IESlowLock it makes each muzzle fire twice, at +ReverseRotate and at -ReverseRotate.
        /// </summary>
        public bool isReverse;
        public float ReverseRotate;
        public bool isSymmetric;
        /// <summary>
        /// In IEShotSwing, moves to the absolute startRotate and endRotate angles in fixed steps
        /// instead of adding Lerp deltas to the current angle.
        /// </summary>
        public bool isSwingEnforce;

        /// <summary>
        /// Per difficulty: seconds waited after each muzzle within a volley. It is the only
        /// per-difficulty array whose length is checked; a short array gives 0.
        /// </summary>
        public float[] injectionTiming;
        /// <summary>
        /// Turning speed in degrees per second for IESlowLock.
        /// </summary>
        public float speed;
        public bool isOverLook;
        public bool isSlowRotate;

        /// <summary>
        /// Handle of the running pattern coroutine, kept so that Shot and StopAll can stop it.
        /// </summary>
        private Coroutine corutine;
        /// <summary>
        /// The MonoBehaviour that started corutine. StopCoroutine has to be called on that same
        /// object, so the handle and its owner are stored together.
        /// </summary>
        private MonoBehaviour callObject;
        /// <summary>
        /// Set by Shot and called by a pattern only when it reaches its normal end; early exits and
        /// StopAll skip it.
        /// </summary>
        private UnityEngine.Events.UnityAction endAction;

        public bool isSyncShotBulliets = true;
        public int[] syncShotBullets;
        public float syncShotBulletRotate;
        /// <summary>
        /// When set, Shot overwrites syncShotBulletRotate with 360 divided by the bullet count
        /// using integer division, so 7 bullets give 51 degrees rather than 51.43.
        /// </summary>
        public bool issyncShotDividedCircle;
        /// <summary>
        /// When set, the patterns yield on each volley coroutine so muzzles fire in turn, and Shot
        /// pauses for bulletshotWaitTime seconds after every bulletshotWaitNum bullets.
        /// </summary>
        public bool isBulletShotWait;
        public int[] bulletshotWaitNum;
        public float[] bulletshotWaitTime;
        /// <summary>
        /// Bullets counted toward the next pause. It carries over between volleys and patterns and
        /// is reset only after a pause.
        /// </summary>
        private int shotCnt;
        /// <summary>
        /// Called once per volley, or once per frame in the sweeping patterns, before any bullets
        /// fire.
        /// </summary>
        public UnityAction actionAnim { get; set; }
        /// <summary>
        /// Starts this Data's pattern on CallObject and replaces any pattern that is still running.
        /// Nothing starts when shotNum for the difficulty is 0 or CallObject is inactive; in the
        /// inactive case a running pattern is left alone.
        /// </summary>
        public void Shot(MonoBehaviour CallObject, Scriptableobject_Shot shotData, int shotID, GameObject bulletShot, GameObject bulletArea, GameObject target, float startWait, UnityEngine.Events.UnityAction _endAction = null)
        {
            if (shotNum[PlayerInfo.difficulty] == 0)
            {
                corutine = null;
                return;
            }
            if (!CallObject.gameObject.activeInHierarchy)
            {
                return;
            }
            // The old pattern is stopped through callObject, the object that started it, before
            // callObject is replaced by the new caller.
            if (corutine != null)
            {
                callObject.StopCoroutine(corutine);
                corutine = null;
            }
            // When a muzzle array is present, the single-muzzle argument is dropped, so every
            // pattern fires from all of bullet.
            if (bullet != null && bullet.Length > 0)
            {
                bulletShot = null;
            }
            corutine = null;
            callObject = CallObject;
            // Patterns are chosen in this priority order: isSwing, then isOverLook, then
            // isSlowRotate, and otherwise IEShot.
            if (isSwing)
            {
                corutine = CallObject.StartCoroutine(IEShotSwing(CallObject, shotData, shotID, bulletShot, bulletArea, target, startWait));
            }
            else if (isOverLook)
            {
                corutine = CallObject.StartCoroutine(IEOverLook(CallObject, shotData, shotID, bulletShot, bulletArea, target, startWait));
            }
            else if (isSlowRotate)
            {
                corutine = CallObject.StartCoroutine(IESlowLock(CallObject, shotData, shotID, bulletShot, bulletArea, target, startWait));
            }

            else
            {
                corutine = CallObject.StartCoroutine(IEShot(CallObject, shotData, shotID, bulletShot, bulletArea, target, startWait));
            }
            // Stored after StartCoroutine returns. Each pattern yields at least once before it
            // reaches endAction, so the new action is in place by the time a pattern reads it.
            endAction = _endAction;
        }
        /// <summary>
        /// Fires one volley from one muzzle at base angle circleSpanNum, in degrees added to the
        /// bullet's Z angle. A volley is either one bullet or a symmetric fan of syncShotBullets
        /// bullets spaced syncShotBulletRotate apart. Patterns either start this coroutine and move
        /// on, or yield on it so that its pauses hold them up.
        /// </summary>
        IEnumerator Shot(Scriptableobject_Shot shotData, int shotID, GameObject bulletShot, GameObject bulletArea, float circleSpanNum)
        {
            // Applies only when the Data is driven by a BossTurret. After an explosion every
            // volley ends here before spawning, including volleys of patterns that were already
            // running.
            if (callObject as BossTurret != null && (callObject as BossTurret).isExplostion)
            {
                yield break;
            }

            // Missing shot data, an out-of-range shotID or a missing prefab ends the volley and
            // clears this Data's pattern handle.
            if (shotData == null || shotData.setData == null || shotData.setData.Length <= shotID || shotData.setData[shotID].commons.prefab == null)
            {
                corutine = null;
                yield break;
            }
            if (shotNum[PlayerInfo.difficulty] == 0)
            {
                corutine = null;
                yield break;
            }

            if (isSyncShotBulliets)
            {
                if (syncShotBullets == null || syncShotBullets.Length == 0)
                {
                    // Seven entries of 1 are written back to the field, so a missing count means
                    // one bullet per volley at every index and the default is not rebuilt on later
                    // volleys.
                    syncShotBullets = new int[7];
                    for (int i = 0; i < syncShotBullets.Length; i++)
                    {
                        syncShotBullets[i] = 1;
                    }
                }
                if (syncShotBullets[PlayerInfo.difficulty] > 1)
                {
                    List<float> circleSpanList = new List<float>();

                    if (issyncShotDividedCircle)
                    {
                        // The field itself is overwritten. Example: 4 bullets give 360 / 4 = 90,
                        // so the fan offsets become +45, -45, +135 and -135.
                        syncShotBulletRotate = (360 / syncShotBullets[PlayerInfo.difficulty]);
                    }

                    // An even count puts no bullet on the centre line. Example: 4 bullets at 20
                    // degrees give offsets +10, -10, +30 and -30.
                    if (syncShotBullets[PlayerInfo.difficulty] % 2 == 0)
                    {
                        int rootcnt = syncShotBullets[PlayerInfo.difficulty] / 2;

                        for (int i = 0; i < rootcnt; i++)
                        {
                            if (i == 0)
                            {
                                circleSpanList.Add(syncShotBulletRotate / 2);
                                circleSpanList.Add(-(syncShotBulletRotate / 2));
                            }
                            else
                            {
                                circleSpanList.Add((syncShotBulletRotate * i) + (syncShotBulletRotate / 2));
                                circleSpanList.Add(-((syncShotBulletRotate * i) + (syncShotBulletRotate / 2)));
                            }
                        }
                    }
                    else
                    {
                        // An odd count starts on the centre line. Example: 5 bullets at 20 degrees
                        // give rootcnt 3 and offsets 0, +20, -20, +40 and -40.
                        int rootcnt = (syncShotBullets[PlayerInfo.difficulty] - 1) / 2;
                        rootcnt++;
                        circleSpanList.Add(0);

                        for (int i = 1; i < rootcnt; i++)
                        {
                            circleSpanList.Add(syncShotBulletRotate * i);
                            circleSpanList.Add(-(syncShotBulletRotate * i));
                        }
                    }

                    // Offsets are added to circleSpanNum, so a fan fired inside a ring is centred
                    // on each ring direction.
                    for (int i = 0; i < circleSpanList.Count; i++)
                    {
                        shotCnt++;
                        ShotObject(shotData, shotID, bulletShot, bulletArea, circleSpanNum + circleSpanList[i]);
                        // shotCnt carries over between volleys. With bulletshotWaitNum 3 and a
                        // 5-bullet fan, the pause comes after the third bullet and the count ends
                        // the volley at 2, so the next volley pauses after its first bullet.
                        if (isBulletShotWait && shotCnt>=bulletshotWaitNum[PlayerInfo.difficulty])
                        {
                            yield return new WaitForSeconds(bulletshotWaitTime[PlayerInfo.difficulty]);
                            shotCnt = 0;
                        }
                    }
                }
                else
                {
                    // A single bullet counts toward the same pause counter as fan bullets.
                    shotCnt++;
                    ShotObject(shotData, shotID, bulletShot, bulletArea, circleSpanNum);
                    if (isBulletShotWait && shotCnt >= bulletshotWaitNum[PlayerInfo.difficulty])
                    {
                        yield return new WaitForSeconds(bulletshotWaitTime[PlayerInfo.difficulty]);
                        shotCnt = 0;
                    }
                }
            }
            else
            {
                shotCnt++;
                ShotObject(shotData, shotID, bulletShot, bulletArea, circleSpanNum);
                if (isBulletShotWait && shotCnt >= bulletshotWaitNum[PlayerInfo.difficulty])
                {
                    yield return new WaitForSeconds(bulletshotWaitTime[PlayerInfo.difficulty]);
                    shotCnt = 0;
                }
            }
        }
        /// <summary>
        /// Spawns one bullet at the muzzle under bulletArea and hands it the settings at shotID,
        /// with circleSpanNum added to its 2D angle. Bullets come from ObjectPoolManager when an
        /// instance exists and are instantiated otherwise. A null result spawns nothing.
        /// </summary>
        void ShotObject(Scriptableobject_Shot shotData, int shotID, GameObject bulletShot, GameObject bulletArea, float circleSpanNum)
        {
            // probNoShot is a percentage per difficulty. A bullet is skipped when the value is at
            // least a random draw from 0 to 100, so 25 skips about a quarter of bullets and 100
            // skips every one.
            if (probNoShot != null && probNoShot.Length > 0 && probNoShot[PlayerInfo.difficulty] > 0 && probNoShot[PlayerInfo.difficulty] >= UnityEngine.Random.Range(0f, 100f))
            {
                return;
            }
            GameObject setShot = null;
            if (ObjectPoolManager.Instance == null)
            {
                setShot = GameObject.Instantiate(shotData.setData[shotID].commons.prefab);
            }
            else
            {
                setShot = ObjectPoolManager.GetObject(shotData.setData[shotID].commons.prefab);
            }
            if (setShot == null)
            {
                return;
            }
            setShot.SetActive(true);
            // Parenting with worldPositionStays false keeps the object's local values. The world
            // position is then set to the muzzle's position.
            setShot.transform.SetParent(bulletArea.transform, false);
            setShot.transform.position = bulletShot.transform.position;

            // A prefab without ObjectShot gets one added, so Init always has a component to work
            // on.
            ObjectShot shot = setShot.GetComponent<ObjectShot>();
            if (shot == null)
            {
                shot = setShot.AddComponent<ObjectShot>();
            }

            // The heading is measured in bulletArea's local XY plane, from the bullet to a point
            // one unit ahead of the muzzle, with Z dropped. Only the muzzle's facing as seen in
            // that plane matters.
            if (!isPlayFieldArea)
            {
                Vector3 targetLocal = setShot.transform.localPosition;
                targetLocal.z = 0;

                Vector3 target = bulletArea.transform.InverseTransformPoint(bulletShot.transform.position + bulletShot.transform.forward);
                target.z = 0;
                target = (target - targetLocal).normalized;
                // Example: a muzzle facing bulletArea's local +Y gives atan2(1, 0) = 90 degrees,
                // and with circleSpanNum 30 the bullet's angle becomes (0, 0, 120).
                float rot = Mathf.Atan2(target.y, target.x) * 180f / Mathf.PI;
                if (rot > 180)
                {
                    rot -= 360;
                }
                if (rot < -180)
                {
                    rot += 360;
                }
                shot.angle = Vector3.forward * (circleSpanNum + rot);
                shot.isGlobal = false;
            }
            else
            {
                // With isPlayFieldArea set, the bullet copies the muzzle's world rotation and
                // circleSpanNum is not applied.
                setShot.transform.rotation = bulletShot.transform.rotation;
            }
            shot.Init(shotData.setData[shotID], false, ObjectShot.Parent.Enemy);
        }

        /// <summary>
        /// Rotates each turret in bulletRotate toward the target at speed*deltaTime degrees per
        /// frame, but for no longer than swingTime seconds. It then fires shotNum volleys. Between
        /// volleys it keeps tracking the target for shotSpan seconds. Each bulletRotate entry must
        /// pair with the muzzle at the same index, because the firing loop indexes bulletRotate by
        /// the muzzle index.
        /// </summary>
        IEnumerator IESlowLock(MonoBehaviour CallObject, Scriptableobject_Shot shotData, int shotID, GameObject bulletShot, GameObject bulletArea, GameObject target, float startWait)
        {
            if (bulletRotate == null)
            {
                corutine = null;
                yield break;
            }

            int shotnum = shotNum[PlayerInfo.difficulty];
            if (shotnum == 0)
            {
                corutine = null;
                yield break;
            }

            // Each rotator's aim pose is found by letting LockTarget move it, reading the
            // resulting local rotation and then putting the old rotation back, so nothing visibly
            // moves yet. With isLockTargetFixed false, the recorded pose is only LockTarget's
            // single Lerp step toward the target.
            Quaternion[] tempQua = new Quaternion[bulletRotate.Length];
            Quaternion[] nextQua = new Quaternion[bulletRotate.Length];
            bool[] isQua = new bool[bulletRotate.Length];
            for (int i = 0; i < bulletRotate.Length; i++)
            {
                tempQua[i] = bulletRotate[i].transform.localRotation;
                LockTarget(bulletRotate[i], target, lockRotate, minLock, maxLock, isLockTargetFixed);
                Quaternion targetQua = bulletRotate[i].transform.localRotation;
                bulletRotate[i].transform.localRotation = tempQua[i];
                nextQua[i] = targetQua;
                isQua[i] = false;
            }
            yield return null;
            float startTime = Time.timeSinceLevelLoad;
            // rate is read once, from the frame after the yield, so the step stays fixed for the
            // whole pattern. For example, speed 90 with a 0.02 s frame gives 1.8 degrees per
            // frame. range lets a step that lands within 2 degrees of the goal snap onto it.
            float rate = speed * Time.deltaTime;
            float range = 2f;
            // The first turn ends after swingTime seconds, or sooner once every rotator has
            // snapped. A rotator that has reached its goal is not touched again.
            while (Mathf.Abs(Time.timeSinceLevelLoad - startTime) < swingTime)
            {
                bool isTurning = false;
                for (int j = 0; j < bulletRotate.Length; j++)
                {
                    if (isQua[j] == false)
                    {
                        isTurning = true;
                        Quaternion quaternion = bulletRotate[j].transform.localRotation;
                        Vector3 angle = quaternion.eulerAngles;
                        bool isXReached = true;
                        bool isYReached = true;
                        bool isZReached = true;
                        if (lockMove.x != 0)
                        {
                            isXReached = NormalizeRange(ref angle.x, nextQua[j].eulerAngles.x, rate, range);
                        }
                        if (lockMove.y != 0)
                        {
                            isYReached = NormalizeRange(ref angle.y, nextQua[j].eulerAngles.y, rate, range);
                        }
                        if (lockMove.z != 0)
                        {
                            isZReached = NormalizeRange(ref angle.z, nextQua[j].eulerAngles.z, rate, range);
                        }
                        // A rotator counts as reached only when every axis it turns has snapped.
                        // Axes left out by lockMove count as reached.
                        isQua[j] = isXReached && isYReached && isZReached;

                        quaternion.eulerAngles = angle;
                        bulletRotate[j].transform.localRotation = quaternion;
                    }
                }
                // If no rotator was still turning, the turn ends before swingTime runs out.
                if (!isTurning)
                {
                    break;
                }
                yield return null;
            }

            if (startWait > 0)
            {
                yield return new WaitForSeconds(startWait);
            }
            float injection = injectionTiming.Length > PlayerInfo.difficulty ? injectionTiming[PlayerInfo.difficulty] : 0;

            // CallShot passes no single muzzle, so every entry of bullet fires, and
            // bulletRotate[j] is read for each of them.
            GameObject[] bulletList = (bulletShot != null) ? new GameObject[] { bulletShot } : bullet;

            do
            {
                if (!CallObject.gameObject.activeInHierarchy)
                {
                    break;
                }
                if (actionAnim != null)
                {
                    actionAnim();
                }
                for (int j = 0; j < bulletList.Length; j++)
                {
                    // The current angle is read first. LockTarget then moves the transform, the
                    // saved angle is stepped toward LockTarget's result by rate, and the saved
                    // angle is written back. This overrides LockTarget's write, so each volley
                    // turns a rotator by at most rate per axis instead of snapping it.
                    Quaternion quaternion = bulletRotate[j].transform.localRotation;
                    Vector3 angle = quaternion.eulerAngles;

                    LockTarget(bulletRotate[j], target, lockRotate, minLock, maxLock, isLockTargetFixed);

                    if (lockMove.x != 0)
                    {
                        NormalizeRange(ref angle.x, bulletRotate[j].transform.localRotation.eulerAngles.x, rate, range);
                    }
                    if (lockMove.y != 0)
                    {
                        NormalizeRange(ref angle.y, bulletRotate[j].transform.localRotation.eulerAngles.y, rate, range);
                    }
                    if (lockMove.z != 0)
                    {
                        NormalizeRange(ref angle.z, bulletRotate[j].transform.localRotation.eulerAngles.z, rate, range);
                    }

                    // The stepped angle is applied only when it differs from the read angle by
                    // more than 0.1 in Euler distance. Otherwise the rotation is written back as
                    // it was read.
                    if (Vector3.Distance(quaternion.eulerAngles, angle) > 0.1f)
                    {
                        quaternion.eulerAngles = angle;
                    }
                    bulletRotate[j].transform.localRotation = quaternion;

                    // With isReverse, each muzzle fires two volleys mirrored at +ReverseRotate and
                    // -ReverseRotate.
                    if (isReverse)
                    {
                        if (isBulletShotWait)
                        {
                            // Yielding on the started coroutine waits until that volley finishes,
                            // including its bulletshotWaitTime pauses, before the mirrored volley
                            // and the next muzzle.
                            yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, ReverseRotate));
                            yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, -ReverseRotate));
                        }
                        else
                        {
                            CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, ReverseRotate));
                            CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, -ReverseRotate));
                        }
                    }
                    else
                    {
                        if (isBulletShotWait)
                        {
                            yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, 0));
                        }
                        else
                        {
                            CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, 0));
                        }
                    }
                    // Waits injectionTiming seconds after each muzzle's shots, staggering the
                    // muzzles within one volley.
                    if (injection > 0)
                    {
                        yield return new WaitForSeconds(injection);
                    }
                }
                yield return null;

                // Between volleys the rotators keep tracking in the same stepped way for shotSpan
                // seconds, one step per frame. The inner do-while runs at least one frame even
                // when shotSpan is 0.
                startTime = Time.time;
                do
                {
                    for (int j = 0; j < bulletRotate.Length; j++)
                    {
                        Quaternion quaternion = bulletRotate[j].transform.localRotation;
                        Vector3 angle = quaternion.eulerAngles;

                        LockTarget(bulletRotate[j], target, lockRotate, minLock, maxLock, isLockTargetFixed);

                        if (lockMove.x != 0)
                        {

                            NormalizeRange(ref angle.x, bulletRotate[j].transform.localRotation.eulerAngles.x, rate, range);
                        }
                        if (lockMove.y != 0)
                        {
                            NormalizeRange(ref angle.y, bulletRotate[j].transform.localRotation.eulerAngles.y, rate, range);
                        }
                        if (lockMove.z != 0)
                        {
                            NormalizeRange(ref angle.z, bulletRotate[j].transform.localRotation.eulerAngles.z, rate, range);
                        }

                        quaternion.eulerAngles = angle;
                        bulletRotate[j].transform.localRotation = quaternion;
                    }
                    yield return null;
                } while (Mathf.Abs(startTime - Time.time) <= shotSpan[PlayerInfo.difficulty]);
                // shotnum was checked to be nonzero, so a positive value gives that many volleys
                // and a negative value gives one. An inactive caller ends the loop early.
                shotnum--;

            } while (shotnum > 0);
            yield return null;
            corutine = null;
            if (endAction != null)
            {
                endAction();
            }
        }

        /// <summary>
        /// Steps angle a toward b by rate degrees on the 0 to 360 scale of Euler angles. The
        /// turning direction depends on which half-circle b lies in relative to a, and the two
        /// crossing cases wrap through 0/360. It snaps a to b and returns true only when the step
        /// reaches or passes b and lands within range. Trace with a=10, b=350, rate=5: 5, then 0
        /// wrapped to 359, then 354, then 349, which is within 2 of 350 and snaps.
        /// </summary>
        bool NormalizeRange(ref float a, float b, float rate, float range)
        {
            bool isKeep = false;
            if (a < 180f)
            {
                if (a > b)
                {
                    a = a - rate;
                    if (a <= b)
                    {
                        if (Mathf.Abs(a - b) < range)
                        {
                            a = b;
                            isKeep = true;
                        }
                    }
                }
                else if (a + 180f > b)
                {
                    // A step can overshoot without snapping. With a=100, b=101, rate=5 the result
                    // is 105 and the call returns false; the next call steps back to 100, within 2
                    // of 101, and snaps.
                    a = a + rate;
                    if (a >= b)
                    {
                        if (Mathf.Abs(a - b) < range)
                        {
                            a = b;
                            isKeep = true;
                        }
                    }
                }
                else
                {
                    a = a - rate;
                    if (a <= b)
                    {
                        if (Mathf.Abs(a - b) < range)
                        {
                            a = b;
                            isKeep = true;
                        }
                    }
                    // Crossing below 0 wraps to 359 rather than adding 360, so a=3 with rate 5
                    // becomes 359, not 358.
                    if (a <= 0)
                    {
                        a = 359f;
                    }
                }

            }
            else if (a < b)
            {
                a = a + rate;
                if (a >= b)
                {
                    if (Mathf.Abs(a - b) < range)
                    {
                        a = b;
                        isKeep = true;
                    }
                }
            }
            else if (a - 180f < b)
            {
                a = a - rate;
                if (a <= b)
                {
                    if (Mathf.Abs(a - b) < range)
                    {
                        a = b;
                        isKeep = true;
                    }
                }
            }
            else
            {
                a = a + rate;
                if (a >= b)
                {
                    if (Mathf.Abs(a - b) < range)
                    {
                        a = b;
                        isKeep = true;
                    }
                }
                // Reaching 360 or more wraps to exactly 0.
                if (a >= 360f)
                {
                    a = 0f;
                }
            }
            return isKeep;
        }

        /// <summary>
        /// Turns the rotators on the first lockMove axis out by endRotate, across to the opposite
        /// side and back to where they began. While doing so, every muzzle with a rotator fires
        /// every shotSpan seconds. Example with start 0, endRotate 30 and swingTime 2: 0 to 30 in
        /// about 0.5 s, 30 to -30 in about 1 s, and -30 to 0 in about 0.5 s. shotNum only decides
        /// whether the pattern runs at all.
        /// </summary>
        IEnumerator IEOverLook(MonoBehaviour CallObject, Scriptableobject_Shot shotData, int shotID, GameObject bulletShot, GameObject bulletArea, GameObject target, float startWait)
        {
            if (startWait > 0)
            {
                yield return new WaitForSeconds(startWait);
            }

            if (bulletRotate == null)
            {
                corutine = null;
                yield break;
            }

            int shotnum = shotNum[PlayerInfo.difficulty];
            if (shotnum == 0)
            {
                corutine = null;
                yield break;
            }

            float rate = endRotate;
            float injection = injectionTiming.Length > PlayerInfo.difficulty ? injectionTiming[PlayerInfo.difficulty] : 0;
            GameObject[] bulletList = (bulletShot != null) ? new GameObject[] { bulletShot } : bullet;

            float delta = 0;
            float waitTime = 0f;
            // Start angles are local Euler angles captured after startWait. Each phase lerps from
            // the previous phase's goal to a goal measured from these start angles.
            Vector3[] startAngles = new Vector3[bulletRotate.Length];
            for (int i = 0; i < startAngles.Length; i++)
            {
                startAngles[i] = bulletRotate[i].transform.localEulerAngles;
            }
            yield return null;
            Vector3[] eulerAngleList = new Vector3[startAngles.Length];
            for (int phase = 0; phase < 3; phase++)
            {
                Vector3[] tempeulerAngleList = new Vector3[bulletRotate.Length];
                for (int i = 0; i < startAngles.Length; i++)
                {
                    // A slot still at Vector3.zero is treated as unset and filled with the start
                    // angles, so phase 0 lerps from the start. A goal that is itself exactly zero
                    // is treated the same way.
                    if (eulerAngleList[i] == Vector3.zero)
                    {
                        eulerAngleList[i] = startAngles[i];
                    }
                    tempeulerAngleList[i] = eulerAngleList[i];
                    eulerAngleList[i] = startAngles[i];
                    switch (phase)
                    {
                        case 0:
                            if (lockMove.x != 0)
                            {
                                eulerAngleList[i].x = eulerAngleList[i].x + rate;
                            }
                            else if (lockMove.y != 0)
                            {
                                eulerAngleList[i].y = eulerAngleList[i].y + rate;
                            }
                            else if (lockMove.z != 0)
                            {
                                eulerAngleList[i].z = eulerAngleList[i].z + rate;
                            }
                            break;
                        case 1:
                            if (lockMove.x != 0)
                            {
                                eulerAngleList[i].x = eulerAngleList[i].x - rate;
                            }
                            else if (lockMove.y != 0)
                            {
                                eulerAngleList[i].y = eulerAngleList[i].y - rate;
                            }
                            else if (lockMove.z != 0)
                            {
                                eulerAngleList[i].z = eulerAngleList[i].z - rate;
                            }
                            break;
                    }
                }
                delta = 0f;
                while (delta < 1)
                {
                    // An inactive caller ends the current phase. Each remaining phase then ends at
                    // the same check, and the end action still runs.
                    if (!CallObject.gameObject.activeInHierarchy)
                    {
                        break;
                    }
                    // Phase 1 covers twice the angle, so it advances at half speed and takes about
                    // 2/swingTime seconds.
                    if (phase == 1)
                    {
                        delta += Mathf.Clamp01(Time.deltaTime * swingTime / 2);
                    }
                    else
                    {
                        delta += Mathf.Clamp01(Time.deltaTime * swingTime);
                    }
                    // waitTime starts at 0, so the first frame fires once Time.time exceeds
                    // shotSpan. After each firing frame, waitTime moves to that frame's time.
                    bool isShot = Mathf.Abs(waitTime - Time.time) >= shotSpan[PlayerInfo.difficulty];
                    if (actionAnim != null)
                    {
                        actionAnim();
                    }
                    // In this pattern only muzzles with a rotator at the same index fire, and only
                    // they trigger the injection wait.
                    for (int j = 0; j < bulletList.Length; j++)
                    {
                        if (bulletRotate != null && bulletRotate.Length > j && bulletRotate[j] != null)
                        {
                            bulletRotate[j].transform.localEulerAngles = Vector3.Lerp(tempeulerAngleList[j], eulerAngleList[j], delta);

                            if (isShot)
                            {
                                if (isBulletShotWait)
                                {
                                    yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, 0));
                                }
                                else
                                {
                                    CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, 0));
                                }
                            }
                            if (injection > 0)
                            {
                                yield return new WaitForSeconds(injection);
                            }
                        }
                    }
                    if (isShot)
                    {
                        waitTime = Time.time;
                    }
                    yield return null;
                }
            }
            corutine = null;
            if (endAction != null)
            {
                endAction();
            }
        }

        /// <summary>
        /// Sweeps from startRotate to endRotate, either by adding per-frame deltas or, with
        /// isSwingEnforce, by stepping straight to endRotate. It fires every shotSpan seconds. It
        /// then either returns to the start angle (when isReverse is false) or sweeps back while
        /// firing (when isReverse is true). Negative startRotate and endRotate are read as 360 plus
        /// the value for the absolute angles of isSwingEnforce.
        /// </summary>
        IEnumerator IEShotSwing(MonoBehaviour CallObject, Scriptableobject_Shot shotData, int shotID, GameObject bulletShot, GameObject bulletArea, GameObject target, float startWait)
        {
            if (bulletRotate == null)
            {
                corutine = null;
                yield break;
            }

            if (shotNum[PlayerInfo.difficulty] == 0)
            {
                corutine = null;
                yield break;
            }
            float injection = injectionTiming.Length > PlayerInfo.difficulty ? injectionTiming[PlayerInfo.difficulty] : 0;
            GameObject[] bulletList = (bulletShot != null) ? new GameObject[] { bulletShot } : bullet;

            float delta = 0;
            float waitTime = 0f;
            // oldRotateValue starts at 0 rather than startRotate, so the first sweep frame's value
            // contains startRotate itself and the values over the forward sweep add up to
            // endRotate. For example, startRotate 30 and endRotate 60 give a first step of a
            // little over 30. After a completed forward sweep, the reverse sweep's values add up
            // to startRotate minus endRotate.
            float oldRotateValue = 0;
            // swingTime is both the sweep speed and the per-frame degree step. The setup and
            // return turns move swingTime * 2 degrees per frame, and the fixed turns move
            // swingTime.
            float rate = swingTime;

            Quaternion[] oldQuaternion = new Quaternion[bulletRotate.Length];
            // Negative angles are shifted into 0 to 360 for the setup offset and the fixed goals.
            // The Lerp sweep uses the raw startRotate and endRotate.
            float startRotatePlus = startRotate >= 0 ? startRotate : startRotate + 360;
            float endRotatePlus = endRotate >= 0 ? endRotate : endRotate + 360;
            for (int i = 0; i < oldQuaternion.Length; i++)
            {
                oldQuaternion[i] = bulletRotate[i].transform.rotation;
                Vector3 angleNumber = oldQuaternion[i].eulerAngles;
                // With isSwingEnforce the start is the absolute startRotatePlus on the lockMove
                // axis. Otherwise it lies startRotatePlus below the rotator's current world angle,
                // so a current angle of 90 with startRotate 30 gives 60.
                if (isSwingEnforce)
                {
                    if (lockMove.x != 0)
                    {
                        angleNumber.x = startRotatePlus;
                    }
                    else if (lockMove.y != 0)
                    {
                        angleNumber.y = startRotatePlus;
                    }
                    else if (lockMove.z != 0)
                    {
                        angleNumber.z = startRotatePlus;
                    }
                }
                else
                {
                    if (lockMove.x != 0)
                    {
                        angleNumber.x = angleNumber.x - startRotatePlus;
                    }
                    else if (lockMove.y != 0)
                    {
                        angleNumber.y = angleNumber.y - startRotatePlus;
                    }
                    else if (lockMove.z != 0)
                    {
                        angleNumber.z = angleNumber.z - startRotatePlus;
                    }
                }
                Vector3 tempAngle = oldQuaternion[i].eulerAngles;

                // Turns one rotator at a time toward its start angle, yielding each frame, and the
                // next rotator starts only when this one is done. Example: 90 toward 60 with
                // swingTime 2 moves 4 degrees per frame through 86, 82 and so on down to 62, where
                // the distance check ends the turn.
                if (angleNumber != tempAngle)
                {//ターゲットへのアングル決定
                    bool isReached = false;
                    while (!isReached)
                    {
                        delta += Mathf.Clamp01(Time.deltaTime);
                        if (lockMove.x != 0)
                        {
                            isReached = NormalizeRange(ref tempAngle.x, angleNumber.x, rate * 2, isSwingEnforce ? startRotatePlus : angleNumber.x - startRotatePlus);
                        }
                        else if (lockMove.y != 0)
                        {
                            isReached = NormalizeRange(ref tempAngle.y, angleNumber.y, rate * 2, isSwingEnforce ? startRotatePlus : angleNumber.y - startRotatePlus);
                        }
                        else if (lockMove.z != 0)
                        {
                            isReached = NormalizeRange(ref tempAngle.z, angleNumber.z, rate * 2, isSwingEnforce ? startRotatePlus : angleNumber.z - startRotatePlus);
                        }
                        // The Euler-vector distance check ends the turn once it is within one step
                        // of the goal, even if NormalizeRange has not snapped.
                        if (Vector3.Distance(tempAngle, angleNumber) <= rate * 2)
                        {
                            isReached = true;
                        }
                        oldQuaternion[i].eulerAngles = tempAngle;
                        bulletRotate[i].transform.rotation = oldQuaternion[i];
                        yield return null;
                    }
                }

                // After the turn, the exact start angle is written.
                oldQuaternion[i].eulerAngles = angleNumber;
                bulletRotate[i].transform.rotation = oldQuaternion[i];
            }

            if (startWait > 0)
            {
                yield return new WaitForSeconds(startWait);
            }
            yield return null;

            // delta grows by swingTime * deltaTime each frame. Each frame's value is added to the
            // rotator's current world angle on the lockMove axis.
            if (!isSwingEnforce)
            {//スイングするタイプ
                delta = 0;
                while (delta < 1)
                {//始めから終わりまでの回転度
                    if (!CallObject.gameObject.activeInHierarchy)
                    {
                        break;
                    }
                    delta += Mathf.Clamp01(Time.deltaTime * swingTime);
                    float rotateValue = Mathf.Lerp(startRotate, endRotate, delta);
                    // value is the change in lerped angle since the last frame, on either side of 0.
                    float value = rotateValue - oldRotateValue;

                    bool isShot = Mathf.Abs(waitTime - Time.time) >= shotSpan[PlayerInfo.difficulty];

                    if (actionAnim != null)
                    {
                        actionAnim();
                    }

                    List<GameObject> tempBulletRotate = new List<GameObject>();
                    for (int j = 0; j < bulletList.Length; j++)
                    {
                        if (bulletRotate != null && bulletRotate.Length > j && bulletRotate[j] != null && !tempBulletRotate.Contains(bulletRotate[j]))
                        {
                            Quaternion quaternion = bulletRotate[j].transform.rotation;

                            Vector3 angleNumber = quaternion.eulerAngles;
                            if (lockMove.x != 0)
                            {
                                angleNumber.x += value;
                            }
                            else if (lockMove.y != 0)
                            {
                                angleNumber.y += value;
                            }
                            else if (lockMove.z != 0)
                            {
                                angleNumber.z += value;
                            }
                            quaternion.eulerAngles = angleNumber;
                            bulletRotate[j].transform.rotation = quaternion;
                        }
                        // Firing sits outside the rotator check, so every muzzle in bulletList
                        // fires, even one without a matching rotator.
                        if (isShot)
                        {
                            if (isBulletShotWait)
                            {
                                yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, 0));
                            }
                            else
                            {
                                CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, 0));
                            }
                        }
                        if (injection > 0)
                        {
                            yield return new WaitForSeconds(injection);
                        }
                    }
                    oldRotateValue = rotateValue;
                    if (isShot)
                    {
                        waitTime = Time.time;
                    }
                    yield return null;
                }
            }
            else
            {//固定回転
                // Steps every rotator toward endRotatePlus by swingTime degrees per frame.
                // isReached holds the result for the last rotator handled in the frame, so the
                // loop ends when that rotator arrives or the caller goes inactive.
                bool isReached = false;
                while (!isReached)
                {//始めから終わりまでの回転度
                    if (!CallObject.gameObject.activeInHierarchy)
                    {
                        break;
                    }
                    bool isShot = Mathf.Abs(waitTime - Time.time) >= shotSpan[PlayerInfo.difficulty];
                    if (actionAnim != null)
                    {
                        actionAnim();
                    }
                    List<GameObject> tempBulletRotate = new List<GameObject>();
                    for (int j = 0; j < bulletList.Length; j++)
                    {
                        if (bulletRotate != null && bulletRotate.Length > j && bulletRotate[j] != null && !tempBulletRotate.Contains(bulletRotate[j]))
                        {
                            Quaternion quaternion = bulletRotate[j].transform.rotation;

                            Vector3 angleNumber = quaternion.eulerAngles;
                            if (lockMove.x != 0)
                            {
                                // The step snaps to the goal once it reaches it, within one step.
                                isReached = NormalizeRange(ref angleNumber.x, endRotatePlus, rate, rate);
                            }
                            else if (lockMove.y != 0)
                            {
                                isReached = NormalizeRange(ref angleNumber.y, endRotatePlus, rate, rate);
                            }
                            else if (lockMove.z != 0)
                            {
                                isReached = NormalizeRange(ref angleNumber.z, endRotatePlus, rate, rate);
                            }
                            quaternion.eulerAngles = angleNumber;
                            bulletRotate[j].transform.rotation = quaternion;
                            // A rotator listed at several indices is turned only once per frame,
                            // while all of its muzzles still fire.
                            tempBulletRotate.Add(bulletRotate[j]);
                        }
                        if (isShot)
                        {
                            if (isBulletShotWait)
                            {
                                yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, 0));
                            }
                            else
                            {
                                CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, 0));
                            }
                        }
                        if (injection > 0)
                        {
                            yield return new WaitForSeconds(injection);
                        }
                    }
                    if (isShot)
                    {
                        waitTime = Time.time;
                    }
                    yield return null;
                }
            }


            // Without isReverse, the rotators turn back one after another without firing, using
            // the same stepping as the setup. In relative mode the goal is startRotatePlus below
            // the angle where the sweep ended.
            if (!isReverse)
            {
                for (int i = 0; i < oldQuaternion.Length; i++)
                {
                    oldQuaternion[i] = bulletRotate[i].transform.rotation;
                    Vector3 tempAngle = oldQuaternion[i].eulerAngles;
                    if (isSwingEnforce)
                    {
                        if (lockMove.x != 0)
                        {
                            tempAngle.x = startRotatePlus;
                        }
                        else if (lockMove.y != 0)
                        {
                            tempAngle.y = startRotatePlus;
                        }
                        else if (lockMove.z != 0)
                        {
                            tempAngle.z = startRotatePlus;
                        }
                    }
                    else
                    {
                        if (lockMove.x != 0)
                        {
                            tempAngle.x = tempAngle.x - startRotatePlus;
                        }
                        else if (lockMove.y != 0)
                        {
                            tempAngle.y = tempAngle.y - startRotatePlus;
                        }
                        else if (lockMove.z != 0)
                        {
                            tempAngle.z = tempAngle.z - startRotatePlus;
                        }
                    }
                    Vector3 angleNumber = oldQuaternion[i].eulerAngles;

                    if (tempAngle != angleNumber)
                    {//ターゲットへのアングル決定
                        bool isReached = false;
                        while (!isReached)
                        {
                            delta += Mathf.Clamp01(Time.deltaTime);
                            if (lockMove.x != 0)
                            {
                                isReached = NormalizeRange(ref angleNumber.x, tempAngle.x, rate * 2, isSwingEnforce ? startRotatePlus : tempAngle.x - startRotatePlus);
                            }
                            else if (lockMove.y != 0)
                            {
                                isReached = NormalizeRange(ref angleNumber.y, tempAngle.y, rate * 2, isSwingEnforce ? startRotatePlus : tempAngle.y - startRotatePlus);
                            }
                            else if (lockMove.z != 0)
                            {
                                isReached = NormalizeRange(ref angleNumber.z, tempAngle.z, rate * 2, isSwingEnforce ? startRotatePlus : tempAngle.z - startRotatePlus);
                            }

                            if (Vector3.Distance(angleNumber, tempAngle) <= rate*2)
                            {
                                isReached = true;
                            }
                            oldQuaternion[i].eulerAngles = angleNumber;
                            bulletRotate[i].transform.rotation = oldQuaternion[i];
                            yield return null;
                        }
                    }

                    oldQuaternion[i].eulerAngles = tempAngle;
                    bulletRotate[i].transform.rotation = oldQuaternion[i];
                }
            }
            else
            {//戻る処理
                // With isReverse, the sweep runs back from endRotate to startRotate and fires on
                // the same shotSpan timer. Its waitTime carries over from the forward sweep.
                if (!isSwingEnforce)
                {//スイングするタイプ
                    delta = 0;
                    while (delta < 1)
                    {//始めから終わりまでの回転度
                        if (!CallObject.gameObject.activeInHierarchy)
                        {
                            break;
                        }

                        delta += Mathf.Clamp01(Time.deltaTime * swingTime);
                        float rotateValue = Mathf.Lerp(endRotate, startRotate, delta);
                        float value = rotateValue - oldRotateValue;

                        bool isShot = Mathf.Abs(waitTime - Time.time) >= shotSpan[PlayerInfo.difficulty];

                        if (actionAnim != null)
                        {
                            actionAnim();
                        }

                        List<GameObject> tempBulletRotate = new List<GameObject>();
                        for (int j = 0; j < bulletList.Length; j++)
                        {
                            if (bulletRotate != null && bulletRotate.Length > j && bulletRotate[j] != null && !tempBulletRotate.Contains(bulletRotate[j]))
                            {
                                Quaternion quaternion = bulletRotate[j].transform.rotation;

                                Vector3 angleNumber = quaternion.eulerAngles;
                                if (lockMove.x != 0)
                                {
                                    angleNumber.x += value;
                                }
                                else if (lockMove.y != 0)
                                {
                                    angleNumber.y += value;
                                }
                                else if (lockMove.z != 0)
                                {
                                    angleNumber.z += value;
                                }
                                quaternion.eulerAngles = angleNumber;
                                bulletRotate[j].transform.rotation = quaternion;
                            }
                            if (isShot)
                            {
                                if (isBulletShotWait)
                                {
                                    yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, 0));
                                }
                                else
                                {
                                    CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, 0));
                                }
                            }
                            if (injection > 0)
                            {
                                yield return new WaitForSeconds(injection);
                            }
                        }
                        oldRotateValue = rotateValue;
                        if (isShot)
                        {
                            waitTime = Time.time;
                        }
                        yield return null;
                    }
                }
                else
                {//固定回転
                    bool isReached = false;
                    while (!isReached)
                    {//始めから終わりまでの回転度
                        if (!CallObject.gameObject.activeInHierarchy)
                        {
                            break;
                        }

                        // This fixed return does not call actionAnim, unlike the other sweep
                        // loops.
                        bool isShot = Mathf.Abs(waitTime - Time.time) >= shotSpan[PlayerInfo.difficulty];

                        List<GameObject> tempBulletRotate = new List<GameObject>();
                        for (int j = 0; j < bulletList.Length; j++)
                        {
                            if (bulletRotate != null && bulletRotate.Length > j && bulletRotate[j] != null && !tempBulletRotate.Contains(bulletRotate[j]))
                            {
                                Quaternion quaternion = bulletRotate[j].transform.rotation;

                                Vector3 angleNumber = quaternion.eulerAngles;
                                if (lockMove.x != 0)
                                {
                                    // Steps toward the absolute start angle by swingTime degrees
                                    // per frame, snapping within one step.
                                    isReached = NormalizeRange(ref angleNumber.x, startRotatePlus, rate, rate);
                                }
                                else if (lockMove.y != 0)
                                {
                                    isReached = NormalizeRange(ref angleNumber.y, startRotatePlus, rate, rate);
                                }
                                else if (lockMove.z != 0)
                                {
                                    isReached = NormalizeRange(ref angleNumber.z, startRotatePlus, rate, rate);
                                }
                                quaternion.eulerAngles = angleNumber;
                                bulletRotate[j].transform.rotation = quaternion;
                                tempBulletRotate.Add(bulletRotate[j]);
                            }
                            if (isShot)
                            {
                                if (isBulletShotWait)
                                {
                                    yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, 0));
                                }
                                else
                                {
                                    CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[j], bulletArea, 0));
                                }
                            }
                            if (injection > 0)
                            {
                                yield return new WaitForSeconds(injection);
                            }
                        }
                        if (isShot)
                        {
                            waitTime = Time.time;
                        }
                        yield return null;
                    }
                }

            }
            corutine = null;
            if (endAction != null)
            {
                endAction();
            }
        }

        /// <summary>
        /// Default pattern. After startWait it fires shotNum volleys, each followed by shotSpan
        /// seconds of waiting, then restores the caller's local rotation and runs the end action. A
        /// volley is a ring per muzzle with isCircle, an aimed shot per muzzle with isLockTarget,
        /// and a plain shot per muzzle otherwise.
        /// </summary>
        IEnumerator IEShot(MonoBehaviour CallObject, Scriptableobject_Shot shotData, int shotID, GameObject bulletShot, GameObject bulletArea, GameObject target, float startWait)
        {
            if (startWait > 0)
            {
                yield return new WaitForSeconds(startWait);
            }
            int shotnum = shotNum[PlayerInfo.difficulty];
            if (shotnum == 0)
            {
                corutine = null;
                yield break;
            }
            float injection = injectionTiming.Length > PlayerInfo.difficulty ? injectionTiming[PlayerInfo.difficulty] : 0;
            GameObject[] bulletList = (bulletShot != null) ? new GameObject[] { bulletShot } : bullet;
            // Captured after startWait. The waits between volleys may spin the caller through
            // isShotRotate, and this value is put back at the end.
            Vector3 oldRotate = CallObject.gameObject.transform.localEulerAngles;
            yield return null;
            bool isBulletOrder = (!isCircle && this.isBulletOrder);
            int id = 0;
            // Runs once, with j == 0, unless volleys are ordered by muzzle. In ordered mode each
            // muzzle gets its own pass, and id fixes which muzzle fires: muzzle 0 fires all of its
            // volleys, then muzzle 1, and so on.
            for (int j = 0; isBulletOrder ? j < bulletList.Length : j == 0; j++)
            {
                if (isBulletOrder)
                {//発射の順番に並べる場合
                    id = j;
                    // Each muzzle's pass starts again from the full volley count.
                    shotnum = shotNum[PlayerInfo.difficulty];
                }

                do
                {
                    // An inactive caller ends the current pass. In ordered mode the next muzzle's
                    // pass then ends at this same check.
                    if (!CallObject.gameObject.activeInHierarchy)
                    {
                        break;
                    }
                    if (actionAnim != null)
                    {
                        actionAnim();
                    }

                    if (isCircle)
                    {//弾ばら撒き
                        // A zero span ends the volley loop without firing. Since isCircle turns
                        // off ordering, the pattern then goes straight to its end.
                        if (circleSpan[PlayerInfo.difficulty] == 0)
                        {
                            break;
                        }

                        // Fires at 0, span, 2 * span and so on while below 360, each shifted by
                        // circleSpanInjection. A span of 45 or of 50 gives 8 directions. Each
                        // direction is fired from every muzzle in turn.
                        for (float circleSpanNum = 0f; circleSpanNum < 360; circleSpanNum += circleSpan[PlayerInfo.difficulty])
                        {
                            for (int i = 0; i < bulletList.Length; i++)
                            {
                                if (isBulletShotWait)
                                {
                                    yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[i], bulletArea, circleSpanNum + circleSpanInjection));
                                }
                                else
                                {
                                    CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[i], bulletArea, circleSpanNum + circleSpanInjection));
                                }
                                if (injection > 0)
                                {
                                    yield return new WaitForSeconds(injection);
                                }
                            }
                        }
                    }
                    else if (isLockTarget)
                    {//狙い撃ち
                        // In ordered mode one iteration fires muzzle id. Otherwise every muzzle
                        // fires, and id follows i.
                        for (int i = 0; isBulletOrder ? (i == 0) : (i < bulletList.Length); i++)
                        {
                            if (!isBulletOrder)
                            {
                                id = i;
                            }
                            // Aims the rotator paired with the muzzle, or the muzzle itself when
                            // no rotator exists at that index, before firing.
                            if (bulletRotate == null || bulletRotate.Length <= id || bulletRotate[id] == null)
                            {
                                LockTarget(bulletList[id], target, lockRotate, minLock, maxLock, isLockTargetFixed);
                            }
                            else
                            {
                                LockTarget(bulletRotate[id], target, lockRotate, minLock, maxLock, isLockTargetFixed);
                            }

                            if (isReverse)
                            {
                                if (isBulletShotWait)
                                {
                                    yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[id], bulletArea, ReverseRotate));
                                    yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[id], bulletArea, -ReverseRotate));
                                }
                                else
                                {
                                    CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[id], bulletArea, ReverseRotate));
                                    CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[id], bulletArea, -ReverseRotate));
                                }
                            }
                            else
                            {
                                if (isBulletShotWait)
                                {
                                    yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[id], bulletArea, 0));
                                }
                                else
                                {
                                    CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[id], bulletArea, 0));
                                }
                            }
                            if (injection > 0)
                            {
                                yield return new WaitForSeconds(injection);
                            }
                        }
                    }
                    else
                    {//通常発射
                        for (int i = 0; isBulletOrder ? (i == 0) : (i < bulletList.Length); i++)
                        {
                            if (!isBulletOrder)
                            {
                                id = i;
                            }
                            if (isReverse)
                            {
                                if (isBulletShotWait)
                                {
                                    yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[id], bulletArea, ReverseRotate));
                                    yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[id], bulletArea, -ReverseRotate));
                                }
                                else
                                {
                                    CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[id], bulletArea, ReverseRotate));
                                    CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[id], bulletArea, -ReverseRotate));
                                }
                            }
                            else
                            {
                                if (isBulletShotWait)
                                {
                                    yield return CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[id], bulletArea, 0));
                                }
                                else
                                {
                                    CallObject.StartCoroutine(Shot(shotData, shotID, bulletList[id], bulletArea, 0));
                                }
                            }
                            if (injection > 0)
                            {
                                yield return new WaitForSeconds(injection);
                            }
                        }
                    }

                    yield return null;

                    // The wait after a volley lasts shotSpan seconds by Time.time and always at
                    // least one frame.
                    float startTime = Time.time;
                    do
                    {
                        if (isShotRotate[PlayerInfo.difficulty])
                        {
                            // Transform.Rotate works in local space by default. For example,
                            // rotate (0, 0, 1) with rotateSpeed 10 turns the caller 10 degrees per
                            // second about its own Z axis.
                            CallObject.gameObject.transform.Rotate(rotate * (rotateSpeed * Time.deltaTime));
                        }
                        yield return null;
                    } while (Mathf.Abs(startTime - Time.time) <= shotSpan[PlayerInfo.difficulty]);
                    shotnum--;

                } while (shotnum > 0);
            }
            CallObject.transform.localEulerAngles = oldRotate;
            corutine = null;
            if (endAction != null)
            {
                endAction();
            }
        }

        /// <summary>
        /// Aiming step called by UpdateTurret. With isLockTarget set, each rotator either tracks
        /// the target through LockTarget when isMove is true, or has the first lockMove axis of its
        /// world rotation set to defLock. Nothing happens when isLockTarget is false or there are
        /// no rotators.
        /// </summary>
        public void Update(GameObject target, bool isMove, GameObject bulletShot = null)
        {
            GameObject[] targetTurret = bulletRotate;

            if (isLockTarget && targetTurret != null)
            {
                for (int i = 0; i < targetTurret.Length; i++)
                {
                    if (isMove)
                    {
                        LockTarget(targetTurret[i], target, lockRotate, minLock, maxLock, isLockTargetFixed);
                    }
                    else
                    {
                        // The reset keeps the other two axes of the world rotation and changes
                        // only the lockMove axis.
                        Quaternion quaternion = targetTurret[i].transform.rotation;

                        Vector3 angleNumber = quaternion.eulerAngles;
                        if (lockMove.x != 0)
                        {
                            angleNumber.x = defLock;
                        }
                        else if (lockMove.y != 0)
                        {
                            angleNumber.y = defLock;
                        }
                        else if (lockMove.z != 0)
                        {
                            angleNumber.z = defLock;
                        }
                        quaternion.eulerAngles = angleNumber;
                        targetTurret[i].transform.rotation = quaternion;
                    }
                }
            }
        }

        /// <summary>
        /// Aims lockTurret at target and adds gapLock on the lockMove axis. It then clamps that
        /// axis to the arc given by the two bounds and applies the result, either snapping with
        /// isFixedLock or moving part of the way by Lerp. A null target leaves the turret
        /// untouched.
        /// </summary>
        public void LockTarget(GameObject lockTurret, GameObject target, Vector3 lookLock, float maxRollMinus, float maxRollPlus, bool isFixedLock)
        {
            if (target == null)
            {
                return;
            }

            Vector3 lockTurretEurable = lockTurret.transform.localEulerAngles;
            Vector3 targetPos = target.transform.position;
            // Giving the target point the turret's own height keeps the look direction horizontal.
            targetPos.y = lockTurret.transform.position.y;

            Quaternion needRotQuaternion = Quaternion.LookRotation(targetPos - lockTurret.transform.position, lookLock);

            Vector3 needAngle = needRotQuaternion.eulerAngles;
            if (lockMove.x != 0)
            {
                needAngle.x = needRotQuaternion.eulerAngles.x + gapLock;
            }
            else if (lockMove.y != 0)
            {
                needAngle.y = needRotQuaternion.eulerAngles.y + gapLock;
            }
            else if (lockMove.z != 0)
            {
                needAngle.z = needRotQuaternion.eulerAngles.z + gapLock;
            }
            needRotQuaternion.eulerAngles = needAngle;
            // With isFixedLock the unclamped aim is written here, and the clamped aim overwrites
            // it below when the angle falls outside the arc.
            if (isFixedLock)
            {
                lockTurret.transform.rotation = needRotQuaternion;
            }
            // The tested angle is the lockMove axis of eulerAngles, which Unity reports in 0 to
            // 360. That is why the tests for negative bounds compare against the angle minus 360.
            float soeruAngle = 0;
            if (lockMove.x != 0)
            {
                soeruAngle = needRotQuaternion.eulerAngles.x;
            }
            else if (lockMove.y != 0)
            {
                soeruAngle = needRotQuaternion.eulerAngles.y;
            }
            else if (lockMove.z != 0)
            {
                soeruAngle = needRotQuaternion.eulerAngles.z;
            }
            bool isKeep = false;

            // The angle is marked for clamping when it lies outside the allowed arc. With both
            // bounds non-negative, the allowed arc is strictly between them, so bounds 0 and 360
            // clamp only an angle of exactly 0.
            if (maxRollMinus >= 0)
            {
                if (maxRollPlus >= 0)
                {
                    if (!(maxRollMinus < soeruAngle && maxRollPlus > soeruAngle))
                    {
                        isKeep = true;
                    }
                }
                else
                {
                    // With min 30 and max -30, angles up to 30 and from 330 upward are allowed. So
                    // 100 is clamped, while 10 and 340 are not.
                    if (maxRollMinus < soeruAngle && maxRollPlus > soeruAngle - 360)
                    {
                        isKeep = true;
                    }
                }
            }
            else
            {
                if (maxRollPlus >= 0)
                {
                    // With min -30 and max 30 the arc is the same: 100 is clamped because 30 < 100
                    // and -30 > -260, while 340 and 10 are not.
                    if (maxRollPlus < soeruAngle && maxRollMinus > soeruAngle - 360)
                    {
                        isKeep = true;
                    }
                }
                else
                {
                    // With both bounds negative, an angle is allowed when the angle minus 360 lies
                    // strictly between them. With min -90 and max -10, 300 (as -60) is allowed and
                    // 10 (as -350) is clamped.
                    if (!(maxRollMinus < soeruAngle - 360 && maxRollPlus > soeruAngle - 360))
                    {
                        isKeep = true;
                    }
                }
            }
            if (isKeep)
            {
                // Negative bounds become 0 to 360 angles, and the nearer bound is chosen by plain
                // numeric difference with no wrap. For min -30 (330), max 30 and angle 100, |330 -
                // 100| = 230 exceeds |30 - 100| = 70, so the axis is set to 30.
                float minAngle = maxRollMinus >= 0 ? maxRollMinus : (360 + maxRollMinus);
                float maxAngle = maxRollPlus >= 0 ? maxRollPlus : (360 + maxRollPlus);
                float minBalance = minAngle;
                float maxBalance = maxAngle;
                float comparisonvalue = soeruAngle;
                if (Mathf.Abs(minBalance - comparisonvalue) > Mathf.Abs(maxBalance - comparisonvalue))
                {
                    Vector3 maxAngles = needRotQuaternion.eulerAngles;
                    if (lockMove.x != 0)
                    {
                        maxAngles.x = maxAngle;
                    }
                    else if (lockMove.y != 0)
                    {
                        maxAngles.y = maxAngle;
                    }
                    else if (lockMove.z != 0)
                    {
                        maxAngles.z = maxAngle;
                    }
                    needRotQuaternion.eulerAngles = maxAngles;
                }
                else
                {
                    Vector3 minAngles = needRotQuaternion.eulerAngles;

                    if (lockMove.x != 0)
                    {
                        minAngles.x = minAngle;
                    }
                    else if (lockMove.y != 0)
                    {
                        minAngles.y = minAngle;
                    }
                    else if (lockMove.z != 0)
                    {
                        minAngles.z = minAngle;
                    }
                    needRotQuaternion.eulerAngles = minAngles;
                }
                if (isFixedLock)
                {
                    lockTurret.transform.rotation = needRotQuaternion;
                }
            }

            // Without isFixedLock, the aim (clamped when it fell outside the arc) is approached by
            // Lerp with t = Time.deltaTime, a fraction that changes with frame rate, on each call.
            if (!isFixedLock)
            {
                lockTurret.transform.rotation = Quaternion.Lerp(lockTurret.transform.rotation, needRotQuaternion, Time.deltaTime);
            }
        }

        /// <summary>
        /// Stops the running coroutine and clears corutine, so isPlaying reports false; the end
        /// action is not called.
        /// </summary>
        public void StopAll()
        {
            if (corutine != null)
            {
                // corutine is assigned only after callObject, so callObject is set whenever there
                // is a handle to stop. Volley coroutines that the pattern already started are
                // separate coroutines and are not stopped here.
                callObject.StopCoroutine(corutine);
                corutine = null;
            }
        }
    }

    /// <summary>
    /// True while at least one Data still holds a pattern handle.
    /// </summary>
    public bool isTurretAction
    {
        get
        {
            bool isPlaying = false;
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].isPlaying)
                {
                    isPlaying = true;
                }
            }

            return isPlaying;
        }
    }

    /// <summary>
    /// Fires pattern id. Every Data with that id receives the turret's muzzles, rotators, animation
    /// callback and isPlayFieldArea, then starts on this component with no single muzzle, so it
    /// fires from the whole bulletShot array. The end action restores defDataID, so the first
    /// matching Data to finish resets it even if others are still running.
    /// </summary>
    public void CallShot(int id, Scriptableobject_Shot shotData, int shotID, GameObject bulletArea, GameObject target, float startWait = 0, UnityAction callAnimation = null)
    {
        if (isExplostion)
        {
            return;
        }
        var list = from p in data
                   where p.id == id
                   select p;

        if (list.Count() <= 0)
        {
            return;
        }

        List<Data> datalist = list.ToList();
        for (int i = 0; i < datalist.Count; i++)
        {
            // Switches UpdateTurret to the Data being fired for as long as the pattern runs.
            defDataID = id;
            datalist[i].bullet = bulletShot;
            datalist[i].bulletRotate = bulletRotate;
            datalist[i].actionAnim = callAnimation;
            datalist[i].isPlayFieldArea = isPlayFieldArea;
            datalist[i].Shot(this, shotData, shotID, null, bulletArea, target, startWait,
                () =>
                {
                    defDataID = _defDataID;
                    return;
                });
        }
    }

    /// <summary>
    /// Aiming entry point. After the explosion and TurretType checks, it refreshes the muzzles and
    /// rotators of every Data with the current id and lets each one aim or reset them.
    /// </summary>
    public void UpdateTurret(GameObject target, bool isMove = false, bool isTransfomer = false)
    {
        if (isExplostion)
        {
            return;
        }

        // Type 2 acts only when isTransfomer is true, type 1 only when it is false, and any other
        // type always acts.
        if (TurretType == 2 && !isTransfomer)
        {
            return;
        }
        if (TurretType == 1 && isTransfomer)
        {
            return;
        }
        // A defDataID of 0 is read as id 1, so a Data with id 0 is never used for aiming here.
        int dataID = this.defDataID == 0 ? 1 : this.defDataID;
        var list = from p in data
                   where p.id == dataID
                   select p;

        if (list.Count() <= 0)
        {
            return;
        }

        List<Data> datalist = list.ToList();
        for (int i = 0; i < datalist.Count; i++)
        {

            datalist[i].bullet = bulletShot;
            datalist[i].bulletRotate = bulletRotate;
            datalist[i].Update(target, isMove);
        }

    }

    /// <summary>
    /// The flag is set before stopping, so volley coroutines that start later see it and spawn
    /// nothing. Nothing in this class clears it.
    /// </summary>
    public void ExplostionTurretStop()
    {
        isExplostion = true;
        TurretStop();
    }

    /// <summary>
    /// Stops each Data's pattern without running its end action, so a defDataID changed by CallShot
    /// stays as it is. Unless the turret has exploded, it can fire again afterwards.
    /// </summary>
    public void TurretStop()
    {
        for (int i = 0; i < data.Count; i++)
        {
            data[i].StopAll();
        }
    }
}
