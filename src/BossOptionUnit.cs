/*
 * Defines an enemy character that is built from four serializable parts. Moving slides the option
 * object from point to point, one leg per Trigger call. Rotate spins the object. Shot fires a
 * collider laser while fading a scrolling-texture material in and out. Shot2 plays a model
 * animation, asks a turret to fire, then rewinds the animation. Awake fills in missing object
 * references with this game object and initialises the parts. Update advances only the Normal-mode
 * parts and the texture scroll, while BossOptionUnitManager drives Trigger, ShotLaser, ShotBullet,
 * Reset, Stop and Explosion from outside.
 */
using UnityEngine;
using System.Collections;
using shooting;

public class BossOptionUnit : ObjectCharacter
{
    public GameObject optionObject;
    /// <summary>
    /// Each Trigger starts a leg from wherever the object is toward pointer[nextTargetID]; when the
    /// leg finishes, the target advances and the object waits for the next Trigger.
    /// </summary>
    [System.Serializable]
    public class Moving
    {
        public GameObject optionObject;
        public UPDATE_MODE mode;
        public WORLD_TYPE type;
        [SerializeField]
        private Vector3[] pointer;
        private int thisTargetID;
        [SerializeField]
        private int nextTargetID;
        /// <summary>
        /// Written directly by BossOptionUnitManager.Play; Reset moves the object back here.
        /// </summary>
        public Vector3 _defPosition;
        public bool isReverse;
        [SerializeField]
        private float direction = 1.0f;

        /// <summary>
        /// Per-frame progress is direction times the frame time, clamped to 0..1. For example,
        /// direction 2 with 0.016 s frames gives 0.032 per frame, so a leg takes about 0.5 s. A
        /// negative direction clamps to 0 and stops progress. The Animate modes pick a clock here
        /// too, but Update never advances those modes.
        /// </summary>
        private float ScaledTime
        {
            get
            {
                float deltaTime = 0.0f;
                switch (mode)
                {
                    case UPDATE_MODE.Normal_TimeScale:
                    case UPDATE_MODE.Animate_TimeScale:
                        deltaTime = Mathf.Clamp01(direction * Time.deltaTime);
                        break;
                    case UPDATE_MODE.Normal_UnscaledTime:
                    case UPDATE_MODE.Animate_UnscaledTime:
                        deltaTime = Mathf.Clamp01(direction * Time.unscaledDeltaTime);
                        break;
                }
                return deltaTime;
            }
        }

        private Transform TargetTrans
        {
            get
            {
                return optionObject.transform;
            }
        }
        /// <summary>
        /// Reads or writes localPosition or world position depending on type; a type outside the
        /// enum reads zero and ignores writes.
        /// </summary>
        private Vector3 pos
        {
            get
            {
                Vector3 pos = Vector3.zero;
                switch (type)
                {
                    case WORLD_TYPE.Local:
                        pos = TargetTrans.localPosition;
                        break;
                    case WORLD_TYPE.Global:
                        pos = TargetTrans.position;
                        break;
                }
                return pos;
            }
            set
            {
                switch (type)
                {
                    case WORLD_TYPE.Local:
                        TargetTrans.localPosition = value;
                        break;
                    case WORLD_TYPE.Global:
                        TargetTrans.position = value;
                        break;
                }
            }
        }

        public Vector3 DefPosition
        {
            set
            {
                _defPosition = value;
            }
            get
            {
                return _defPosition;
            }
        }

        private bool trigger;
        private float delta;
        private Vector3 currentPos;
        private int defTargetID;

        /// <summary>
        /// Records the serialized starting target so Reset can return to it; this must run before
        /// any Reset.
        /// </summary>
        public void Init()
        {
            defTargetID = thisTargetID = nextTargetID;
        }

        /// <summary>
        /// Once delta passes 1, the next frame advances the target and clears trigger, so the
        /// object then stands still until Trigger is called again.
        /// </summary>
        public void UpdateMotion()
        {
            if (pointer.Length == 0) return;
            if (trigger)
            {
                if (delta > 1.0f)
                {
                    //リセット
                    PointerSeek();
                    DefaultSetting();
                }
                else
                {
                    delta += ScaledTime;
                    // delta can overshoot, for example 0.99 + 0.02 = 1.01, but Vector3.Lerp clamps
                    // t, so the object lands exactly on the target point.
                    pos = Vector3.Lerp(currentPos, pointer[nextTargetID], delta);
                }
            }
        }

        /// <summary>
        /// currentPos is zeroed here, but Trigger overwrites it before it is used again.
        /// </summary>
        public void DefaultSetting()
        {
            trigger = false;
            delta = 0;
            currentPos = Vector3.zero;
        }

        /// <summary>
        /// Wraps around the point ring: with 3 points, going forward turns 2 into 0, and going in
        /// reverse turns 0 into 2.
        /// </summary>
        public void PointerSeek()
        {
            if (isReverse)
            {
                nextTargetID--;
                if (nextTargetID < 0)
                {
                    nextTargetID = pointer.Length - 1;
                }
            }
            else
            {
                nextTargetID++;
                if (nextTargetID >= pointer.Length)
                {
                    nextTargetID = 0;
                }
            }
        }

        /// <summary>
        /// If a leg is still active, it is abandoned: the target skips ahead to the following
        /// point, and a new leg starts from the current position.
        /// </summary>
        public void Trigger()
        {
            if(trigger)
            {
                PointerSeek();
                DefaultSetting();
            }
            trigger = true;
            currentPos = pos;
        }

        /// <summary>
        /// Stops any leg first, then puts the object at DefPosition with the starting target
        /// restored.
        /// </summary>
        public void Reset()
        {
            DefaultSetting();
            pos = DefPosition;
            nextTargetID = thisTargetID = defTargetID;
        }
    }


    /// <summary>
    /// While Trigger is set, rotates the object each Normal-mode frame by the rotate Euler angles
    /// times ScaledTime. For example, (0,0,90) at direction 1 with 0.02 s frames turns it 1.8
    /// degrees per frame.
    /// </summary>
    [System.Serializable]
    public class Rotate
    {
        public GameObject optionObject;
        public UPDATE_MODE mode;
        public WORLD_TYPE type;
        [SerializeField]
        private float direction = 1.0f;

        private float ScaledTime
        {
            get
            {
                float deltaTime = 0.0f;
                switch (mode)
                {
                    case UPDATE_MODE.Normal_TimeScale:
                    case UPDATE_MODE.Animate_TimeScale:
                        deltaTime = Mathf.Clamp01(direction * Time.deltaTime);
                        break;
                    case UPDATE_MODE.Normal_UnscaledTime:
                    case UPDATE_MODE.Animate_UnscaledTime:
                        deltaTime = Mathf.Clamp01(direction * Time.unscaledDeltaTime);
                        break;
                }
                return deltaTime;
            }
        }

        private Transform TargetTrans
        {
            get
            {
                return optionObject.transform;
            }
        }

        /// <summary>
        /// When true, Init starts the spin at once; when false, it waits for Play.
        /// </summary>
        public bool isInit = true;

        public Vector3 rotate;
        public bool Trigger;

        public void Init()
        {
            if (isInit)
            {
                Trigger = true;
            }
        }

        public void UpdateMoving()
        {
            if (Trigger)
            {
                optionObject.transform.Rotate(rotate * ScaledTime);
            }
        }

        public void Play()
        {
            Trigger = true;
        }
        public void Stop()
        {
            Trigger = false;
        }

    }

    /// <summary>
    /// Plain serializable class, so its fade coroutine has to be hosted by a MonoBehaviour that
    /// PlayLaser receives.
    /// </summary>
    [System.Serializable]
    public class Shot
    {
        public GameObject mainBossObject;

        public ObjectShot_ColliderLaser laser;

        public Material matScroll;
        public bool isScroll;
        public Texture[] textureList;
        public float change = 1.0f;
        public float viewTime = 1.0f;
        public float speed = 1.0f;

        private float delta;
        private int id;
        private int fadeSeek;

        public void Init()
        {
            laser.target = mainBossObject.transform;
        }

        /// <summary>
        /// Once more than change seconds have passed since the last swap, shows textureList[id] and
        /// advances id with wrap-around. With change 1 and 3 textures, after PlayLaser the textures
        /// 0, 1, 2, 0 appear about 1 s apart.
        /// </summary>
        public void UpdateScroll()
        {
            if (isScroll && matScroll != null && textureList.Length != 0)
            {
                if (Mathf.Abs(delta - Time.time) > change)
                {
                    delta = Time.time;
                    matScroll.mainTexture = textureList[id];
                    id++;
                    if (id >= textureList.Length)
                    {
                        id = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the swap clock and the texture index so each laser's scroll starts from the first
        /// texture.
        /// </summary>
        public void PlayLaser(MonoBehaviour mine)
        {
            laser.ShotLaser();
            isScroll = true;
            delta = Time.time;
            id = 0;
            fadeSeek = 1;
            mine.StartCoroutine(IEFade());
        }

        /// <summary>
        /// Fades the material alpha in at speed per second, holds it at full for viewTime, fades it
        /// out, then calls Stop. With speed 2, each fade takes about 0.5 s, so a viewTime of 1
        /// gives roughly 2 s in all.
        /// </summary>
        IEnumerator IEFade()
        {
            SoundManager.CallSE("BOSS_EXPL");

            float localdelta = 0;
            Color c = matScroll.GetColor("_Color");
            c.a = 0;
            while (localdelta < 1.0f)
            {
                // The per-frame step is clamped to 1, so one very long frame finishes a fade
                // instead of overshooting it.
                localdelta += Mathf.Clamp01(speed * Time.deltaTime);
                c.a = localdelta;
                matScroll.SetColor("_Color", c);
                yield return null;
            }
            c.a = 1;
            matScroll.SetColor("_Color", c);
            yield return null;
            yield return new WaitForSeconds(viewTime);
            localdelta = 0;
            c.a = 1;
            while (localdelta < 1.0f)
            {
                localdelta += Mathf.Clamp01(speed * Time.deltaTime);
                c.a = 1.0f - (localdelta);
                matScroll.SetColor("_Color", c);
                yield return null;
            }
            c.a = 0;
            matScroll.SetColor("_Color", c);
            yield return null;
            Stop();
        }

        /// <summary>
        /// Zeroes the alpha, stops the laser and ends scrolling; matScroll must be assigned, since
        /// it is read without a null check.
        /// </summary>
        public void Stop()
        {
            Color c = matScroll.GetColor("_Color");
            c.a = 0;
            matScroll.SetColor("_Color", c);
            laser.StopLaser();
            isScroll = false;
        }

    }
    [System.Serializable]
    public class Shot2
    {
        [SerializeField]
        BossTurret turret;
        [SerializeField]
        Scriptableobject_Shot shot;
        [SerializeField]
        GameObject bulletArea;
        [SerializeField]
        GameObject target;
        [SerializeField]
        int id;
        [SerializeField]
        int shotid;
        [SerializeField]
        string shotIDs;
        [SerializeField]
        [Header("球を出す挙動時のモデルアニメーション用")]
        Animation ModelAnim;
        bool isAnimation;

      /// <summary>
      /// With a comma list, picks the entry at PlayerInfo.difficulty, or the last entry if
      /// difficulty is past the end. For example, "3,5,7" gives 5 at difficulty 1 and 7 at
      /// difficulty 4. A negative difficulty or an unparsable entry gives 0, an empty string falls
      /// back to shotid, and a single number is parsed as is.
      /// </summary>
      int shot_id
        {
            get
            {
                if (string.IsNullOrEmpty(shotIDs))
                {
                    return shotid;
                }
                else
                {
                    int pId = 0;
                    if (shotIDs.IndexOf(',') >= 0)
                    {
                        string[] idList = shotIDs.Split(',');
                        if (idList.Length > PlayerInfo.difficulty)
                        {
                            pId = PlayerInfo.difficulty;
                        }
                        else
                        {
                            pId = idList.Length - 1;
                        }
                        if (pId < 0) return 0;

                        int parsedId = 0;
                        if (!int.TryParse(idList[pId],out parsedId))
                        {
                            parsedId = 0;
                        }
                        return parsedId;
                    }
                    else
                    {
                        if(!int.TryParse(shotIDs,out pId))
                        {
                            return 0;
                        }
                        return pId;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true once the shot sequence has started, not once a bullet has left. An inactive
        /// host returns false, because Unity cannot start coroutines on inactive objects. If no
        /// target is set, it is taken from the player transform and may stay null.
        /// </summary>
        public bool Shot(MonoBehaviour mono)
        {
            if (!mono.gameObject.activeInHierarchy)
            {
                return false;
            }
            if (target == null)
            {
                if (EnemyParameter.GetTargetPlayerTransform() == null)
                {
                    target = null;
                }
                else
                {
                    target = EnemyParameter.GetTargetPlayerTransform().gameObject;
                }
            }
            mono.StartCoroutine(IEShot());
            return true;
        }

        IEnumerator IEShot()
        {
            isAnimation = true;
            ModelAnim.Play();
            // Waits one frame after Play so isPlaying reflects the started clip before polling it.
            yield return null;
            while (ModelAnim.isPlaying)
            {
                yield return null;
            }
            // Stop clears isAnimation, so each check ends the sequence early and the turret or
            // rewind step is skipped.
            if (!isAnimation) yield break;
            
            turret.CallShot( id, shot, shot_id, bulletArea, target ,0,null);
            yield return null;
            while (turret.isTurretAction)
            {
                yield return null;
            }
            if (!isAnimation) yield break;
            ModelAnim.Rewind();
            yield return null;
            while (ModelAnim.isPlaying)
            {
                yield return null;
            }

            // Cleared only after the rewind wait, so isShot stays true through the whole sequence.
            isAnimation = false;
        }

        /// <summary>
        /// BossOptionUnitManager uses this to leave a unit out of lasers, and out of the isLaser
        /// check, while it is busy firing bullets.
        /// </summary>
        public bool isShot()
        {
            return turret.isTurretAction || isAnimation;
        }

        /// <summary>
        /// Only lowers the flag; the coroutine notices it at its next check, and the turret itself
        /// is not stopped here.
        /// </summary>
        public void Stop()
        {
            isAnimation = false;
        }
    }

    public Moving moving = new Moving();
    public Rotate rotate = new Rotate();
    public Shot shot = new Shot();
    public Shot2 shot2 = new Shot2();

    /// <summary>
    /// Starts as Enemy, which earns no score, and is changed by HitShot to whichever side last hit
    /// this unit.
    /// </summary>
    private ObjectShot.Parent shotType = ObjectShot.Parent.Enemy;

    public enum UPDATE_MODE
    {
        Normal_TimeScale,
        Normal_UnscaledTime,
        Animate_TimeScale,
        Animate_UnscaledTime
    }
    public enum WORLD_TYPE
    {
        Local,
        Global
    }

    [SerializeField]
    [Header("ドロップアイテム設定")]
    private ItemType[] dropItems;
    [SerializeField]
    [Header("アイテムドロップの親(未設定ならこのオブジェクト)")]
    private Transform transItemDropParent;

    /// <summary>
    /// Each part's object defaults to optionObject, which in turn defaults to this game object;
    /// moving.Init has to run here so Reset has a start target to restore.
    /// </summary>
    protected override void Awake()
    {
        if (optionObject == null) optionObject = gameObject;
        if (moving == null) moving = new Moving();
        if (moving.optionObject == null) moving.optionObject = optionObject;
        moving.Init();
        if (rotate == null) rotate = new Rotate();
        if (rotate.optionObject == null) rotate.optionObject = optionObject;
        rotate.Init();
        if (shot == null) shot = new Shot();
        if (shot.mainBossObject == null) shot.mainBossObject = optionObject;
        shot.Init();
        base.Awake();
    }

    /// <summary>
    /// Animate_* modes are skipped here, so Moving and Rotate set to those modes do not advance in
    /// this Update.
    /// </summary>
    void Update()
    {
        if (moving.mode == UPDATE_MODE.Normal_TimeScale || moving.mode == UPDATE_MODE.Normal_UnscaledTime)
        {
            moving.UpdateMotion();
        }
        if (rotate.mode == UPDATE_MODE.Normal_TimeScale || rotate.mode == UPDATE_MODE.Normal_UnscaledTime)
        {
            rotate.UpdateMoving();
        }
        shot.UpdateScroll();
    }

    public void Trigger()
    {
        moving.Trigger();
    }

    public void ShotLaser()
    {
        shot.PlayLaser(this);
    }

    public bool ShotBullet()
    {
        return    shot2.Shot(this);
    }


    /// <summary>
    /// Stops the shots and coroutines first, then returns the unit to its start with life refilled
    /// to lifeMax.
    /// </summary>
    public void Reset()
    {
        Stop();
        moving.Reset();
        life = lifeMax;
        PlayMeshEffectDefault();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// The explosion ends by deactivating this object, so with the default optionObject a second
    /// call returns early. This is why ExplosionAll from BossOptionUnitManager.Stop gives no repeat
    /// effect, score or drops for units that were already destroyed.
    /// </summary>
    public override void Explosion()
    {
        if (!optionObject.activeInHierarchy)
        {
          return;
        }
        EffectManager.Call(explosionEffId, this.gameObject.transform, false, ObjectShot.Parent.Enemy);
        if (explosionAddScore > 0)
        {
            // Score goes to player 1 or player 2 according to the last hit; the initial Enemy
            // value adds nothing.
            if (shotType == ObjectShot.Parent.Player1)
            {
                PlayerInfo.p1_score += explosionAddScore;
            }
            if (shotType == ObjectShot.Parent.Player2)
            {
                PlayerInfo.p2_score += explosionAddScore;
            }
        }

        if (enableItemDrop)
        {
            if (dropItems != null && dropItems.Length > 0)
            {
                Vector3 drop = ObjectItem.GetDropItemAxis(this);
                // Items drop at transItemDropParent if it is set, otherwise at this unit's
                // position.
                ObjectItem.CreateItemObject(dropItems, transItemDropParent == null ? trans.position : transItemDropParent.position, drop);
            }
        }

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Remembers which side hit last so Explosion can credit the score.
    /// </summary>
    public override void HitShot(float power, ObjectShot.Parent _shotType)
    {
        shotType = _shotType;
        base.HitShot(power, shotType);
    }

    /// <summary>
    /// StopAllCoroutines ends the fade and shot coroutines this unit hosts. Delayed IELaser
    /// coroutines run on the manager, so this does not cancel them.
    /// </summary>
    public void Stop()
    {
        shot.Stop();
        shot2.Stop();
        StopAllCoroutines();
    }
}
