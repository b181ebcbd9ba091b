/*
 * Runs one shooting stage as a chain of StageSeek states: parts A, B and an optional C, two boss
 * entry effects each followed by its boss fight, and then Clear. Animation callbacks and SeekStage
 * ask for a state, and IEUpdateStageSeek applies that part's entries from the fixed-index speed,
 * light, fog and BGM arrays, starts or stops the nested EnemyInformation timeline, and drives
 * bosses, cursor and bullets. Each frame, Update turns the main Animator's progress into an
 * accumulated seek time (animationSeek), and EnemyInformation uses that time to spawn enemies and
 * fire scheduled shots from loaded stage data. Load prepares players, stage objects and the enemy
 * parent. Init then starts the animator and the first BGM. Clear records the score, reports
 * achievements and moves on to the next stage screen or to the ending.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using shooting;
using Stage;

public class StageManager : ScreenBase
{
    /// <summary>
    /// Read by ReportStageAchievement to pick the defeat achievement, and written into both
    /// players' stage scores on Clear.
    /// </summary>
    [SerializeField] string _stageIdentifier = "SubmergenceCity";
    public string stageIdentifier => _stageIdentifier;

    #region メイン挙動

    [SerializeField][Header("メイン挙動")] Animator mainAnimator;

    [SerializeField] CameraRect cameraRect;

    /// <summary>
    /// Normalized time (0 to 1) at which the current animator state restarts when StageC begins;
    /// for example 0.5 jumps to the halfway point. The default -1 fails the "&gt; -1" test and
    /// leaves the animator where it is.
    /// </summary>
    [SerializeField] float stageC_Seek = -1f;

    /// <summary>
    /// Index 0 is played by Init; indices 1 to 4 are played on entering StageB, StageC,
    /// Boss_effectA and Boss_effectB. When isBGMAnimatorCall is true the transition skips its
    /// CallBGM.
    /// </summary>
    [SerializeField] StageBGMInfo[] bgmInfo =
    {
        new StageBGMInfo{inKey = "A part",bgmID = 0,isBGMAnimatorCall = false},
        new StageBGMInfo{inKey = "B part",bgmID = 0,isBGMAnimatorCall = false},
        new StageBGMInfo{inKey = "C part",bgmID = 0,isBGMAnimatorCall = false},
        new StageBGMInfo{inKey = "BOSS 1st",bgmID = 0,isBGMAnimatorCall = false},
        new StageBGMInfo{inKey = "BOSS 2nd",bgmID = 0,isBGMAnimatorCall = false}
    };

    /// <summary>
    /// Indices 0 to 4 are applied on entering StageA, StageB, StageC, Boss_effectA and
    /// Boss_effectB. Each use checks the array length first, so a shorter array simply skips fog
    /// for the later parts.
    /// </summary>
    [SerializeField][Tooltip("Sizeは絶対に変更しないでください")] StageFogInfo[] fogInfo =
    {
        new StageFogInfo{inKey = "STAGEA",isEnableFog = false,fogColor = Color.gray,fogRangeStart = 500,fogRangeEnd = 1000,skybox = null,isFade = false},
        new StageFogInfo{inKey = "STAGEB",isEnableFog = false,fogColor = Color.gray,fogRangeStart = 500,fogRangeEnd = 1000,skybox = null,isFade = false},
        new StageFogInfo{inKey = "STAGEC",isEnableFog = false,fogColor = Color.gray,fogRangeStart = 500,fogRangeEnd = 1000,skybox = null,isFade = false},
        new StageFogInfo{inKey = "BOSS 1st",isEnableFog = false,fogColor = Color.gray,fogRangeStart = 500,fogRangeEnd = 1000,skybox = null,isFade = false},
        new StageFogInfo{inKey = "BOSS 2nd",isEnableFog = false,fogColor = Color.gray,fogRangeStart = 500,fogRangeEnd = 1000,skybox = null,isFade = false}
    };

    /// <summary>
    /// Indices 0 to 2 belong to parts A to C, and 3 and 4 to the two boss fight animations. Each
    /// transition sets mainAnimator.speed to stageSpeed and _direction to stageSpeed / baseSpeed;
    /// for example 1.5 / 1 gives a seek scale of 1.5.
    /// </summary>
    [SerializeField][Tooltip("Sizeは絶対に変更しないでください")] StageSpeedInfo[] speedInfo =
    {
        new StageSpeedInfo{inKey = "A part",stageSpeed = 1,baseSpeed = 1},
        new StageSpeedInfo{inKey = "B part",stageSpeed = 1,baseSpeed = 1},
        new StageSpeedInfo{inKey = "C part",stageSpeed = 1,baseSpeed = 1},
        new StageSpeedInfo{inKey = "BOSS 1st",stageSpeed = 1,baseSpeed = 1},
        new StageSpeedInfo{inKey = "BOSS 2nd",stageSpeed = 1,baseSpeed = 1}
    };

    /// <summary>
    /// Indices 0 to 4 follow the same part order as speedInfo, and index 5 is used on Clear; the
    /// transitions index this array without length checks, so all six entries must exist.
    /// </summary>
    [SerializeField] StageLightInfo[] stageLightInfo =
    {
         new StageLightInfo{inKey = "A part",color = Color.gray,intensity = 1,bounceIntensity = 1,isFade = false,Speed = 1},
         new StageLightInfo{inKey = "B part",color = Color.gray,intensity = 1,bounceIntensity = 1,isFade = false,Speed = 1},
         new StageLightInfo{inKey = "C part",color = Color.gray,intensity = 1,bounceIntensity = 1,isFade = false,Speed = 1},
         new StageLightInfo{inKey = "BOSS 1st",color = Color.gray,intensity = 1,bounceIntensity = 1,isFade = false,Speed = 1},
         new StageLightInfo{inKey = "BOSS 2nd",color = Color.gray,intensity = 1,bounceIntensity = 1,isFade = false,Speed = 1},
         new StageLightInfo{inKey = "Clear",color = Color.gray,intensity = 1,bounceIntensity = 1,isFade = false,Speed = 1}
    };

    [Serializable]
    public class StageBGMInfo
    {
        public string inKey;        //I/O用キー
        public int bgmID;           //使用するBGMのID
        public bool isBGMAnimatorCall;    //Animation側でSoundManager.CallBGMを呼び出すか
    }

    [Serializable]
    public class StageFogInfo
    {
        [HideInInspector] public string inKey;        //I/O用キー
        public bool isEnableFog;    //フォグの有無
        public Color fogColor;      //フォグの色
        public float fogRangeStart;   //範囲開始距離
        public float fogRangeEnd;     //範囲終了距離
        [Tooltip("Noneの場合は最後に使用された物(STAGEの場合はデフォルト設定)を流用します")]
        public Material skybox;     //フォグ切り替え時の背景
        public bool isFade;         //フェードさせるかどうか

        /// <summary>
        /// Turns fog on or off first. Colour and distances change only when fog is enabled, either
        /// at once or through the Fade coroutine, which is hosted on the given MonoBehaviour. A
        /// null skybox leaves the current RenderSettings.skybox in place.
        /// </summary>
        public void Execution(MonoBehaviour mine)
        {
            RenderSettings.fog = isEnableFog;
            if (isEnableFog)
            {
                if(isFade)
                    mine.StartCoroutine(Fade());
                else
                {
                    RenderSettings.fogColor = fogColor;
                    RenderSettings.fogStartDistance = fogRangeStart;
                    RenderSettings.fogEndDistance = fogRangeEnd;
                }
            }

            if(skybox != null)
                RenderSettings.skybox = skybox;
        }

        /// <summary>
        /// Blends from the fog values current when the coroutine starts toward this entry's
        /// targets.
        /// </summary>
        IEnumerator Fade()
        {
            var delta = 0f;
            var c = RenderSettings.fogColor;
            var startDistance = RenderSettings.fogStartDistance;
            var endDistance = RenderSettings.fogEndDistance;

            // Waits one frame after capturing the start values, so blending begins on the frame
            // after Execution.
            yield return null;
            while (delta < 1)
            {
                // Advances by about one unit per second; at 60 fps each step is about 0.0167, so
                // the blend takes roughly one second.
                delta += Mathf.Clamp01(1 * Time.deltaTime);
                RenderSettings.fogColor = Color.Lerp(c,fogColor,delta);
                RenderSettings.fogStartDistance = Mathf.Lerp(startDistance,fogRangeStart,delta);
                RenderSettings.fogEndDistance = Mathf.Lerp(endDistance,fogRangeEnd,delta);
                yield return null;
            }

            // Writes the exact targets once the loop ends, whatever the last step's overshoot was.
            RenderSettings.fogColor = fogColor;
            RenderSettings.fogStartDistance = fogRangeStart;
            RenderSettings.fogEndDistance = fogRangeEnd;
        }
    }

    [Serializable]
    public class StageSpeedInfo
    {
        [HideInInspector] public string inKey;        //I/O用キー
        public float stageSpeed;    //アニメーション速度
        public float baseSpeed;    //アニメーション基準速度
    }

    [Serializable]
    public class StageLightInfo
    {
        public string inKey;        //I/O用キー
        public Color color;         //ステージパーツ毎のライト色
        public float intensity;     //ステージパーツ毎のライト強さ
        public float bounceIntensity;     //ステージパーツ毎のライト鏡面反射の強さ
        public bool isFade;         //フェードさせるかどうか
        public float Speed;         //変化させる速度

        /// <summary>
        /// A null light makes this a no-op. A fade needs a non-null MonoBehaviour to host the
        /// coroutine; without one the values are applied at once.
        /// </summary>
        public void Execution(Light light,MonoBehaviour mine)
        {
            if(light == null)
                return;

            if(isFade && mine != null)
            {
                mine.StartCoroutine(IEExecution(light));
            }
            else
            {
                light.color = color;
                light.intensity = intensity;
                light.bounceIntensity = bounceIntensity;
            }
        }

        /// <summary>
        /// Snapshots the light's current values and interpolates toward this entry's targets, one
        /// step per frame.
        /// </summary>
        IEnumerator IEExecution(Light light)
        {
            var delta = 0f;
            var old_color = light.color;
            var old_intensity = light.intensity;
            var old_bounce = light.bounceIntensity;

            while(delta < 1)
            {
                // Speed sets the rate per second; with Speed 0.5 at 60 fps each step adds about
                // 0.0083, so the fade lasts about two seconds.
                delta += Mathf.Clamp01(Speed * Time.deltaTime);

                // Properties that already equal their target are left alone during the blend, but
                // the final assignments below still set all three.
                if(old_color != color)
                    light.color = Color.Lerp(old_color,color,delta);
                if(old_intensity != intensity)
                    light.intensity = Mathf.Lerp(old_intensity,intensity,delta);
                if(old_bounce != bounceIntensity)
                    light.bounceIntensity = Mathf.Lerp(old_bounce,bounceIntensity,delta);
                    
                yield return null;
            }

            light.color = color;
            light.intensity = intensity;
            light.bounceIntensity = bounceIntensity;
        }
    }

    /// <summary>
    /// Holds one stage phase's enemy timeline. StageStart loads the phase data, and then each frame
    /// Update spawns the enemies and fires the shots whose times have passed. StageStop ends the
    /// phase and destroys the spawned enemies.
    /// </summary>
    [Serializable]
    public class EnemyInformation
    {
        /// <summary>
        /// Still iterated in StageStart (filtered by PlayPhase) and in StageStop, next to
        /// stageEnemyList.
        /// </summary>
        [SerializeField] [Obsolete("stageEnemyListを使用してください")] List<EnemyParameterMap> mapEnemyList;                       //敵の召喚情報
        /// <summary>
        /// Addressed by enemyID - 1, so an ID of 1 maps to element 0.
        /// </summary>
        [SerializeField] List<StageEnemyParameter> stageEnemyList;    //敵の召喚情報

        Transform enemyParent;

        ScriptableObject_StageEX stageData;
        ScriptableObject_StageEnemy stageEnemy;
        ScriptableObject_StageEnemyShot stageEnemyShot;
        Scriptableobject_Shot enemyShotData;

        public bool isStageStart;
        /// <summary>
        /// Index of the next entry in stageData.stageEnemyData still to spawn; it only moves
        /// forward until the next StageStart.
        /// </summary>
        int stageProgress;                  //ステージ進捗率

        /// <summary>
        /// Index of the next entry in stageEnemyShot.shotData still to process.
        /// </summary>
        int stageEnemyShotProgress;

        /// <summary>
        /// Selects the 2P data folders in StageStart.
        /// </summary>
        bool is2P;
        public void SetEnemyParent(Transform parent) { enemyParent = parent; }
        /// <summary>
        /// Loads three assets for this stage name, phase and difficulty, then prepares enemies and
        /// resets both progress indices. The previous stageData is unloaded first so phases do not
        /// pile up in memory.
        /// </summary>
        public void StageStart(string stageName,int phase)
        {
            if(stageData != null)
                Resources.UnloadAsset(stageData);

            if(is2P)
            {
                // Paths carry the phase and difficulty + 1 as two-digit numbers; for example stage
                // "X", phase 2 and difficulty 0 give "Data/Stage2P/STAGE_X_02_01".
                stageData = (ScriptableObject_StageEX)Common.Load(string.Format("Data/Stage2P/STAGE_{0}_{1:D2}_{2:D2}",stageName,phase,PlayerInfo.difficulty + 1));
                stageEnemy = (ScriptableObject_StageEnemy)Common.Load(string.Format("Data/StageEnemy2P/STAGE_ENEMY_{0}_{1:D2}_{2:D2}",stageName,phase,PlayerInfo.difficulty + 1));
                stageEnemyShot = (ScriptableObject_StageEnemyShot)Common.Load(string.Format("Data/StageEnemyShot2P/STAGE_ENEMY_SHOT_{0}_{1:D2}_{2:D2}",stageName,phase,PlayerInfo.difficulty + 1));
            }
            else
            {
                stageData = (ScriptableObject_StageEX)Common.Load(string.Format("Data/Stage/STAGE_{0}_{1:D2}_{2:D2}",stageName,phase,PlayerInfo.difficulty + 1));
                stageEnemy = (ScriptableObject_StageEnemy)Common.Load(string.Format("Data/StageEnemy/STAGE_ENEMY_{0}_{1:D2}_{2:D2}",stageName,phase,PlayerInfo.difficulty + 1));
                stageEnemyShot = (ScriptableObject_StageEnemyShot)Common.Load(string.Format("Data/StageEnemyShot/STAGE_ENEMY_SHOT_{0}_{1:D2}_{2:D2}",stageName,phase,PlayerInfo.difficulty + 1));
            }

            // Sorting by spawnTime lets Update stop at the first entry that is still in the
            // future.
            stageData.stageEnemyData = 
                stageData.stageEnemyData.OrderBy(data => data.spawnTime).ToList();
            
            // The enemy shot table is loaded once and then reused for every later phase.
            if(enemyShotData == null)
                enemyShotData = (Scriptableobject_Shot)Common.Load("Data/SHOT_DATA_ENEMY");

            //敵データの初期化
            foreach (var e in mapEnemyList.Where(e => e.PlayPhase == phase))
            {
                // Only legacy entries for this phase are set up, each with the shot settings at
                // its ShotID, and started at once.
                e.Init(enemyShotData.setData[e.ShotID]);

                e.Play();
            }

            if(stageEnemy != null)
            {
                foreach(Stage.StageEnemy stage in stageEnemy.stageEnemyData)
                {
                    // Each loaded entry initialises the stageEnemyList slot at enemyID - 1.
                    stageEnemyList[stage.enemyID - 1].Init(stage);
                }
            }

            // Progress resets so the new phase's timeline is read from its start.
            isStageStart = true;
            stageProgress = 0;
            stageEnemyShotProgress = 0;
        }

        /// <summary>
        /// Clears isStageStart first, so Update does nothing from here until the next StageStart.
        /// </summary>
        public void StageStop()
        {
            isStageStart = false;

            if(enemyParent != null)
            {
                // Destroys every child of the enemy parent, which includes pooled enemies and the
                // curves cloned in EnemySpawn.
                foreach(Transform tf in enemyParent)
                    GameObject.Destroy(tf.gameObject);
            }

            foreach(var e in mapEnemyList.Where(e => e.IsPlay))
                e.Stop();
        }
        
        /// <summary>
        /// ElapsedTime is the stage's accumulated seek time. Each call handles every spawn and shot
        /// entry whose time is strictly below it, resuming from the stored progress indices.
        /// </summary>
        public void Update(float ElapsedTime)
        {
            if(! isStageStart)  return;

            for(int i = stageProgress;i < stageData.stageEnemyData.Count;i++)
            {
                // An entry at exactly ElapsedTime waits for a later frame. With spawn times 1, 2
                // and 5 at time 3, entries 0 and 1 spawn and stageProgress becomes 2.
                if(stageData.stageEnemyData[i].spawnTime >= ElapsedTime)
                    break;

                EnemySpawn(stageData.stageEnemyData[i]);
                
                stageProgress++;
            }

            if (stageEnemyShot != null)
            {
                // Shot entries are read in stored order with an early break, so they must be
                // ordered by seekTime.
                for (int i = stageEnemyShotProgress; i < stageEnemyShot.shotData.Count; i++)
                {
                    if (stageEnemyShot.shotData[i].seekTime >= ElapsedTime)
                        break;
                    
                    // Returns early from nothing: if there is no target player, the entry is still
                    // consumed below.
                    Transform player = EnemyParameter.GetTargetPlayerTransform();
                    if (stageEnemyList[stageEnemyShot.shotData[i].enemyID - 1] != null && player != null)
                    {
                        var trans = stageEnemyList[stageEnemyShot.shotData[i].enemyID - 1].transform;
                        var distance = Vector3.Distance(player.position, trans.position);
                        // A shot fires only when the enemy is more than 25 units from the player.
                        // Closer entries are consumed without firing and are not retried.
                        if (distance > 25)
                        {
                            stageEnemyList[stageEnemyShot.shotData[i].enemyID - 1].Shot(
                                    stageEnemyShot.shotData[i].shotNum,
                                    stageEnemyShot.shotData[i].duration,
                                    enemyShotData.setData[stageEnemyShot.shotData[i].shotID]);
                        }
                    }

                    stageEnemyShotProgress++;
                }
            }
        }



        //敵をスポーンさせる関数
        public void EnemySpawn(Stage.StageEnemyDataEX enemyData)
        {
            // Takes an instance of the named prefab from the object pool and configures it while
            // it is inactive. It is reactivated only after Init, and then played.
            GameObject clone = ObjectPoolManager.GetObject((GameObject)Common.Load("Prefab/Enemy/" + enemyData.objectPrefab));
            clone.transform.SetParent(enemyParent);
            
            EnemyParameter enemy = clone.GetComponent<EnemyParameter>();
            if(enemy == null)
                enemy = clone.AddComponent<EnemyParameter>();

            clone.transform.localPosition = Vector3.zero;
            clone.transform.localRotation = Quaternion.identity;
            // The clone stays inactive while its scale, position and Init are applied, and is
            // shown by SetActive(true) below.
            clone.SetActive(false);
            // Uses the component's own Scale value as a uniform scale.
            clone.transform.localScale = new Vector3(enemy.Scale, enemy.Scale, enemy.Scale);
            
            Stage.EnemyAnimationPattern pat = GetEnemyAnimationPattern(enemyData.animationPattern);
            // Patterns with a move curve get their own pooled copy of that curve, so each enemy
            // follows its own path.
            if (pat.moveCurve != null)
            {
                BezierCurve cloneCurve =  ObjectPoolManager.GetObject(pat.moveCurve.gameObject).GetComponent<BezierCurve>();
                // Passing false keeps the curve's local offsets under the enemy parent.
                // enemyData.offset then shifts the whole path, and the distance cache is rebuilt
                // for the moved points.
                cloneCurve.transform.SetParent(enemyParent, false);
                cloneCurve.transform.localPosition += enemyData.offset;                
                cloneCurve.UpdateDistanceCache();

                enemy.Init(enemyData, pat,enemyShotData.setData[enemyData.shotID],cloneCurve);
            }
            else
            {
                // Without a curve, the offset places the enemy directly.
                enemy.transform.localPosition = enemyData.offset;
                enemy.Init(enemyData, pat,enemyShotData.setData[enemyData.shotID]);
            }

            clone.SetActive(true);

            enemy.Play();
        }


        /// <summary>
        /// Looks first for a pattern whose move curve has the given name, then for one whose
        /// animation does. LINQ First throws if neither matches, so every animationPattern in the
        /// data must name an existing curve or animation.
        /// </summary>
        Stage.EnemyAnimationPattern GetEnemyAnimationPattern(string name) {
            if (stageData.pattern.list.Any(a => a.moveCurve == null ? false: a.moveCurve.name == name))
            {
                return stageData.pattern.list
                    .First(a => a.moveCurve == null ? false: a.moveCurve.name == name);
            }
            return stageData.pattern.list
                .First(a => a.animation == null ? false: a.animation.name == name);
        }
    }

    /// <summary>
    /// Parent of the spawned enemies; handed to e_info in Load.
    /// </summary>
    [SerializeField][Header("敵情報関連")] Transform EnemyParent;

    /// <summary>
    /// MBoss takes part in StageB, Boss1st in the first boss phase and Boss2st in the second; each
    /// of them gets the target player as lookObj every frame.
    /// </summary>
    [SerializeField][Header("ボス関連")] BossParameterBase MBoss;
    [SerializeField] BossParameterBase Boss1st;
    [SerializeField] BossParameterBase Boss2st;

    [SerializeField] UnityEngine.GameObject bulletArea;
    [SerializeField] Light lightTarget;
    /// <summary>
    /// When true, entering the matching boss effect does not stop the boss SE.
    /// </summary>
    [SerializeField] bool isBossSENotStopPlaying1;                  //ボス1ステージのSE
    [SerializeField] bool isBossSENotStopPlaying2;                  //ボス2ステージのSE
    [SerializeField] EnemyInformation e_info;
    #endregion

    /// <summary>
    /// _seek is the accumulated stage time that feeds EnemyInformation; _oldSeek is the animator
    /// position read last frame, used to take the difference.
    /// </summary>
    float _seek;
    float _oldSeek;
    /// <summary>
    /// Static, so every StageManager shares it. It scales the animator state length into seek
    /// seconds and is set on each part change from speedInfo.
    /// </summary>
    public static float _direction = 1;

    /// <summary>
    /// While playing, its timer replaces the animator-derived seek time.
    /// </summary>
    public TimeSeek timeSeek_C;

    /// <summary>
    /// Set by SetShot(false). It blocks enemy updates and keeps the boss fight transitions from
    /// clearing isEffect.
    /// </summary>
    bool isShotOutside { get; set; }

    /// <summary>
    /// Only the boss for the current state counts: MBoss in StageB, Boss1st and Boss2st in their
    /// fight states; in any other state this is false.
    /// </summary>
    bool isExplosion
    {
        get
        {
            if(stageSeek == StageSeek.StageB)
                return MBoss.get_isExplosion && !MBoss.NoneStopExplosion;
            if(stageSeek == StageSeek.Boss_effect_Animation_A)
                return Boss1st.get_isExplosion && !MBoss.NoneStopExplosion;
            return stageSeek == StageSeek.Boss_effect_Animation_B && Boss2st.get_isExplosion && !MBoss.NoneStopExplosion;
        }
    }

    public StageSeek GetSeek => stageSeek;

    /// <summary>
    /// Gives the stage time used for enemy timing. It stays frozen during effects or before Load
    /// finishes, and otherwise grows only by forward movement of the animator's current state.
    /// </summary>
    float animationSeek
    {
        get
        {
            //演出起動
            if(isEffect)    return _seek;

            if(!isInit) return _seek;

            if(timeSeek_C.isPlay)   return timeSeek_C.timer;

            // Reads only layer 0.
            var state = mainAnimator.GetCurrentAnimatorStateInfo(0);
            if(maxAnimStateLengrh != state.length)
            {
                // Stores the state length scaled by _direction; for a 10 s state at _direction 2
                // the position runs from 0 to 20.
                maxAnimStateLengrh = state.length * _direction;
            }

            //今の現在時刻
            var normalizeSeek = Mathf.Lerp(0, maxAnimStateLengrh, state.normalizedTime);
            // Mathf.Lerp clamps normalizedTime to 0 to 1, so once a state passes its end the
            // position stays at the full length and _seek stops growing.
            if(_oldSeek != normalizeSeek)
            {
                var delta = normalizeSeek - _oldSeek;
                // A backward jump (a new state or a restart) adds nothing; it only rebases
                // _oldSeek. For example, going from 3.5 to 0.2 keeps _seek, and the next frame at
                // 0.7 adds 0.5.
                if(delta <= 0.0f)
                {
                    _oldSeek = normalizeSeek;
                    return _seek;
                }
                _seek += delta;
                _oldSeek = normalizeSeek;
            }

            return _seek;
        }
    }

    /// <summary>
    /// isInit stays false until Load ends, so animationSeek returns the stored _seek until then.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        isInit = false;
        isShotOutside = false;

        timeSeek_C = new TimeSeek();
    }

    void Start()
    {

    }


    float maxAnimStateLengrh;
    /// <summary>
    /// Prepares a stage before Init. It hides the bosses, resets seek state and flags, starts
    /// player creation, shows the first stage object and hands the enemy parent to e_info.
    /// </summary>
    public override void Load()
    {
        if(Boss1st != null)
            Boss1st.gameObject.SetActive(false);
        
        if(Boss2st != null)
            Boss2st.gameObject.SetActive(false);
        
        if(MBoss != null)
            MBoss.gameObject.SetActive(false);

        _seek = 0;
        _oldSeek = 0;

        isEffect = false;
        isSkipEffect = false;
        isCallChangeStage = false;

        // Player creation runs as a coroutine because existing players are destroyed and a frame
        // is waited before new ones are made.
        StartCoroutine(IEInitPlayer());
        stageSeek = StageSeek.None;

        EffectManager.SetViewParent(parentPlayerShot.gameObject);

        stageID = 0;

        // Shows StageList[0] and moves stageID to 1.
        SeekStageObject();

        e_info.SetEnemyParent(EnemyParent);

        // Set last, so animationSeek starts reading the animator only after everything above is in
        // place.
        isInit = true;

        // Bumps the stage number shown in the UI on every stage except the first (stageUnderWay
        // 0).
        if(PlayerInfo.stageUnderWay != 0)
            PlayerUI.stageRNumber ++;
    }

    float stageTimer;
    /// <summary>
    /// Starts play: bosses take their isInitEnable state, the stage timer resets, and the main
    /// animation and the first part's BGM start.
    /// </summary>
    public override void Init()
    {
        if(Boss1st != null)
            Boss1st.gameObject.SetActive(Boss1st.isInitEnable);
        
        if(Boss2st != null)
            Boss2st.gameObject.SetActive(Boss2st.isInitEnable);
        
        if(MBoss != null)
            MBoss.gameObject.SetActive(MBoss.isInitEnable);

        stageTimer = 0;

        if(!mainAnimator.enabled)   mainAnimator.enabled = true;
        
        //stageStageの再生
        mainAnimator.Play("stageAnimation");

        SoundManager.CallBGM(bgmInfo[0].bgmID, false);
    }

    /// <summary>
    /// Removes both players and hides the stage objects, skipping null entries.
    /// </summary>
    public override void Close()
    {
        DeletePlayer();

        for (int i=0;i<StageList.Length;i++) {
            if (StageList[i]==null)
                continue;
            if (StageList[i].activeSelf)
                StageList[i].SetActive(false);
        }

		// GetComponentsInChildren returns only active transforms by default, including this
		// object's own, so this deactivates the whole active hierarchy, the manager included.
		Transform[] children = gameObject.transform.GetComponentsInChildren<Transform>();
		for (int i=0;i<children.Length;i++) {
			if (children[i].gameObject.activeSelf)
				children[i].gameObject.SetActive(false);
		}
    }

    /// <summary>
    /// Each frame: aims the bosses at the target player, advances the TimeSeek, feeds the enemy
    /// timeline and counts stage time.
    /// </summary>
    void Update()
    {
        if(MBoss != null && EnemyParameter.GetTargetPlayerTransform() != null)
            MBoss.lookObj = EnemyParameter.GetTargetPlayerTransform().gameObject;

        if(Boss1st != null && EnemyParameter.GetTargetPlayerTransform() != null)
            Boss1st.lookObj = EnemyParameter.GetTargetPlayerTransform().gameObject;

        if(Boss2st != null && EnemyParameter.GetTargetPlayerTransform() != null)
            Boss2st.lookObj = EnemyParameter.GetTargetPlayerTransform().gameObject;

        timeSeek_C.Update();
        // The enemy timeline pauses during effects, while shooting is disabled from outside, and
        // while the current boss is exploding.
        if (!isEffect && e_info != null && !isShotOutside && !isExplosion)
        {
            e_info.Update(animationSeek);
        }

        // Counts real time from Init, effects included; it is written into the scores on Clear.
        stageTimer += Time.deltaTime;

        // During boss entry effects, any shoulder or trigger input from any player runs time at
        // triple speed.
        if(stageSeek == StageSeek.Boss_effectA || stageSeek == StageSeek.Boss_effectB)
        {
            // Skipped when timeScale is about zero, so a paused game is not unpaused.
            if(! Mathf.Approximately(Time.timeScale,0))
                Time.timeScale = InputApp.isEnterWithAll(InputEx.Btn.LB) 
                                || InputApp.isEnterWithAll(InputEx.Btn.RB) 
                                || InputApp.isEnterWithAll(InputEx.Btn.LT) 
                                || InputApp.isEnterWithAll(InputEx.Btn.RT) ? 3 : 1;
        }
    }

    [SerializeField][Header("プレイヤー関連")] Transform parentPlayer;
    [SerializeField] Transform parentPlayerShot;
    [SerializeField] PlayerTurnMarker turnMarker;
    [SerializeField] PlayerTurnMarker turnMarker2;
    /// <summary>
    /// Prefab paths indexed by character: player 1 uses indices from 0, player 2 from 3.
    /// </summary>
    [SerializeField] string[] playerPath;
    [SerializeField] GameObject _initPlayer;
    [SerializeField] GameObject _initPlayer2;
    public GameObject initPlayer { get { return _initPlayer; } }
    public GameObject initPlayer2 { get { return _initPlayer2; } }

    /// <summary>
    /// Destroys both stored player objects and any live Player1/Player2 singleton instances. Unity
    /// destroys them at the end of the frame, which is why IEInitPlayer waits a frame afterwards.
    /// </summary>
    void DeletePlayer()
    {
        if (_initPlayer != null)
        {
            GameObject.Destroy(_initPlayer);
            _initPlayer = null;
        }
        if (_initPlayer2 != null)
        {
            GameObject.Destroy(_initPlayer2);
            _initPlayer2 = null;
        }


        if (ObjectPlayer<Player1>.instance != null)
        {
            GameObject.Destroy(ObjectPlayer<Player1>.instance.gameObject);
        }
        if (ObjectPlayer<Player2>.instance != null)
        {
            GameObject.Destroy(ObjectPlayer<Player2>.instance.gameObject);
        }
    }

    /// <summary>
    /// Started when StageA begins. It waits until IEInitPlayer has created each expected player,
    /// then hides them for 1.2 seconds and brings them back through Comeback.
    /// </summary>
    IEnumerator IEComebackPlayer()
    {
        if(PlayerInfo.playChara_p1 != PlayerInfo.selectIDs.NONE && Rensaren.Singleton<PlayerUI>.Instance.isCreatePlayer(false) == true)
        {
            while (_initPlayer == null)
            {
                yield return 0;
            }
        }

        if(PlayerInfo.playChara_p2 != PlayerInfo.selectIDs.NONE && Rensaren.Singleton<PlayerUI>.Instance.isCreatePlayer(true) == true)
        {
            while (_initPlayer2 == null)
            {
                yield return 0;
            }
        }

        Player1 player = null;
        if (_initPlayer != null)
            player = _initPlayer.GetComponent<Player1>();
        if (player != null)
            player.gameObject.SetActive(false);

        Player2 player2 = null;
        if (_initPlayer2 != null)
            player2 = _initPlayer2.GetComponent<Player2>();
        if (player2 != null)
            player2.gameObject.SetActive(false);

        // Scaled time, so a timeScale change also changes this delay.
        yield return new WaitForSeconds(1.2f);

        if (player != null)
        {
            player.gameObject.SetActive(true);
            // Passes true only on the first stage (stageUnderWay 0).
            player.Comeback(PlayerInfo.stageUnderWay == 0);
        }
        if (player2 != null)
        {
            player2.gameObject.SetActive(true);
            player2.Comeback(PlayerInfo.stageUnderWay == 0);
        }
    }

    /// <summary>
    /// Clears old players, waiting one frame for Destroy to take effect, then creates the players
    /// that have a character and that PlayerUI allows to be created.
    /// </summary>
    IEnumerator IEInitPlayer()
    {
        if (_initPlayer != null)
        {
            DeletePlayer();
            yield return 0;
        }
        // DeletePlayer also nulls _initPlayer2, so this branch runs only when player 2 was the
        // only one left.
        if (_initPlayer2 != null)
        {
            DeletePlayer();
            yield return 0;
        }

        if(PlayerInfo.playChara_p1 != PlayerInfo.selectIDs.NONE && Rensaren.Singleton<PlayerUI>.Instance.isCreatePlayer(false) == true)
        {
            PlayerCreate(false);
        }
        
        if(PlayerInfo.playChara_p2 != PlayerInfo.selectIDs.NONE && Rensaren.Singleton<PlayerUI>.Instance.isCreatePlayer(true) == true)
        {
            PlayerCreate(true);
        }
        
        PlayerInfo.p1_shot_level = 0;
        PlayerInfo.p2_shot_level = 0;

        EnemyParameter.OnEndContinue();
    }

    /// <summary>
    /// Instantiates the chosen character's prefab under parentPlayer, wires its shot parent and
    /// turn marker, and stores it. isInit also calls OnContinue.
    /// </summary>
    public void PlayerCreate(bool isPlayer2, bool isInit = false)
    {
        int playerPathID = 0;
        Vector3 initPos;
        if (isPlayer2)
        {
            // Character values start at 1; value 2 maps to index 1 for player 1 and to 4 for
            // player 2.
            playerPathID = (int)PlayerInfo.playChara_p2 - 1 + 3;
            initPos =  new Vector3(25, -20, 0);
        }
        else
        {
            playerPathID = (int)PlayerInfo.playChara_p1 - 1;
            initPos = new Vector3(-25, -20, 0);
        }

        GameObject player = 
            GameObject.Instantiate((GameObject)Common.Load(playerPath[playerPathID]));
        Transform tr = player.transform;
        // Setting parent keeps the world pose, so the local position, rotation and scale are reset
        // right after.
        tr.parent = parentPlayer;
        tr.localPosition = initPos;
        tr.localEulerAngles = Vector3.zero;
        tr.localScale = Vector3.one;

        if (isPlayer2)
        {
            Player2 p2 = player.GetComponent<Player2>();
            p2.Setup(parentPlayerShot, turnMarker2);
            _initPlayer2 = player;
            if(isInit)
                p2.OnContinue();
        }
        else
        {
            Player1 p1 = player.GetComponent<Player1>();
            p1.Setup(parentPlayerShot, turnMarker);
            _initPlayer = player;
            if(isInit)
                p1.OnContinue();
        }
    }



    public void OnCallStageA()
    {
        UpdateStageSeek(StageSeek.StageA);
    }

    public void OnCallStageB()
    {
        UpdateStageSeek(StageSeek.StageB);
    }

    public void OnCallStageC()
    {
        UpdateStageSeek(StageSeek.StageC);
    }

    public void OnCallBossEffect1()
    {
        UpdateStageSeek(StageSeek.Boss_effectA);
    }

    public void OnCallBossEffect2()
    {
        UpdateStageSeek(StageSeek.Boss_effectB);
    }

    /// <summary>
    /// From Boss_effectA it moves to the first boss fight; from any other state it moves to the
    /// second.
    /// </summary>
    public void OnCallEndBossEffect()
    {
        if(stageSeek == StageSeek.Boss_effectA)
            UpdateStageSeek(StageSeek.Boss_effect_Animation_A);
        else
            UpdateStageSeek(StageSeek.Boss_effect_Animation_B);
    }

    public void OnCallClear()
    {
        UpdateStageSeek(StageSeek.Clear);
    }

    /// <summary>
    /// Reports the defeat achievement for this stage's identifier; unknown identifiers report none.
    /// </summary>
    void ReportStageAchievement()
    {
        switch (stageIdentifier)
        {
            case "SubmergenceCity":
                Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Defeat_01);
                break;
            case "MarineBase":
                Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Defeat_02);
                break;
            case "SeaOfCloud":
                Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Defeat_03);
                break;
            case "AlpineArmoredTrain":
                Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Defeat_04);
                break;
            case "AsianSlum":
                Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Defeat_05);
                break;
            case "OrbitalElevator":
                Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Defeat_06);
                break;
            case "AerialCapital":
                Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Defeat_07);
                break;
        }
        

        // Also reports a separate achievement when player 1 shot down nothing on this stage.
        if (PlayerInfo.p1_stage_score.shotDown == 0)
        {
            Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_NoEnemy);
        }
    }

    /// <summary>
    /// Reports the ending achievement for player 1's character; characters outside the three cases
    /// report none.
    /// </summary>
    void ReportEndingAchievement()
    {
        switch(PlayerInfo.playChara_p1)
        {
            case PlayerInfo.selectIDs.apache:
                Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Ending_02);
                break;
            case PlayerInfo.selectIDs.comanche:
                Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Ending_01);
                break;
            case PlayerInfo.selectIDs.hokum:
                Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Ending_03);
                break;
        }

        // Only when p1_score is a multiple of 10 is a difficulty-based achievement reported, for
        // difficulties 0 to 6.
        if(PlayerInfo.p1_score % 10 == 0)
        {
            switch(PlayerInfo.difficulty)
            {
                case 0:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_NoContinue_01);
                    break;
                case 1:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_NoContinue_02);
                    break;
                case 2:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_NoContinue_03);
                    break;
                case 3:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_NoContinue_04);
                    break;
                case 4:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_NoContinue_05);
                    break;
                case 5:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_NoContinue_06);
                    break;
                case 6:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_NoContinue_07);
                    break;
            }
        }
    }

    /// <summary>
    /// Score tiers are strict and cumulative: above 1,000,000 reports all three, 900,000 reports
    /// the 800k and 600k ones, and exactly 600,000 reports none.
    /// </summary>
    void UpdateScore()
    {
        if(PlayerUI.P1_Score > 1000000)
        {
            switch(PlayerInfo.playChara_p1)
            {
                case PlayerInfo.selectIDs.apache:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_1000k_02);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_800k_02);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_02);
                    break;
                case PlayerInfo.selectIDs.comanche:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_1000k_01);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_800k_01);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_01);
                    break;
                case PlayerInfo.selectIDs.hokum:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_1000k_03);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_800k_03);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_03);
                    break;
            }
        }
        else if(PlayerUI.P1_Score > 800000)
        {
            switch(PlayerInfo.playChara_p1)
            {
                case PlayerInfo.selectIDs.apache:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_800k_02);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_02);
                    break;
                case PlayerInfo.selectIDs.comanche:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_800k_01);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_01);
                    break;
                case PlayerInfo.selectIDs.hokum:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_800k_03);
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_03);
                    break;
            }
        }
        else if(PlayerUI.P1_Score > 600000)
        {
            switch(PlayerInfo.playChara_p1)
            {
                case PlayerInfo.selectIDs.apache:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_02);
                    break;
                case PlayerInfo.selectIDs.comanche:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_01);
                    break;
                case PlayerInfo.selectIDs.hokum:
                    Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_Score_600k_03);
                    break;
            }
        }

        // Posts to the leaderboard keyed by character and stage index, in score attack mode only.
        if(PlayerInfo.scoreAttack == true)
        {
            Achievement.Instance.ReportLeaderboard((int)PlayerInfo.playChara_p1,
                                                    PlayerInfo.stageUnderWay,
                                                    PlayerUI.P1_Score);
        }
    }

    /// <summary>
    /// Transitions run as coroutines so that they can wait for a running skip effect.
    /// </summary>
    void UpdateStageSeek(StageSeek seek)
    {
        StartCoroutine(IEUpdateStageSeek(seek));
    }

    /// <summary>
    /// Applies the setup for the requested state, then records it. stageSeek changes only at the
    /// end, so code in the switch and callers during a wait still see the old state.
    /// </summary>
    IEnumerator IEUpdateStageSeek(StageSeek seek)
    {
        // Waits out IESkipEffect; the time scale then goes back to 1, which undoes the triple
        // speed set in Update.
        while(isSkipEffect)
        {
            yield return null;
        }

        //時間軸を戻す
        Time.timeScale = 1;

        switch(seek)
        {
            case StageSeek.StageA:
                mainAnimator.speed = speedInfo[0].stageSpeed;
                // Part A takes no BGM call here because Init has already started bgmInfo[0].
                _direction = speedInfo[0].stageSpeed / speedInfo[0].baseSpeed;
                
                stageLightInfo[0].Execution(lightTarget,this);

                if(fogInfo != null && fogInfo.Length > 0)
                    fogInfo[0].Execution(this);

                // Phase 1 of the enemy data for the selected stage.
                e_info.StageStart(PlayerInfo.SelectStageName(),1);

                StartCoroutine(IEComebackPlayer());
                break;
            case StageSeek.StageB:
                mainAnimator.speed = speedInfo[1].stageSpeed;
                _direction = speedInfo[1].stageSpeed / speedInfo[1].baseSpeed;

                if(fogInfo != null && fogInfo.Length > 1)
                    fogInfo[1].Execution(this);

                stageLightInfo[1].Execution(lightTarget,this);

                if(! bgmInfo[1].isBGMAnimatorCall)
                {
                    SoundManager.CallBGM(bgmInfo[1].bgmID,true);
                }

                // The mid boss takes part in part B.
                MBoss.CallEntry();
                break;
            case StageSeek.StageC:
                mainAnimator.speed = speedInfo[2].stageSpeed;
                _direction = speedInfo[2].stageSpeed / speedInfo[2].baseSpeed;

                if(fogInfo != null && fogInfo.Length > 2)
                    fogInfo[2].Execution(this);

                stageLightInfo[2].Execution(lightTarget,this);

                if(! bgmInfo[2].isBGMAnimatorCall)
                {
                    SoundManager.CallBGM(bgmInfo[2].bgmID,true);
                }

                if(! mainAnimator.enabled)  mainAnimator.enabled = true;

                // Only a stageC_Seek above -1 restarts the current state at that normalized time.
                if(stageC_Seek > -1)
                {
                    var state = mainAnimator.GetCurrentAnimatorStateInfo(0);
                    mainAnimator.Play(state.fullPathHash, 0, stageC_Seek);
                }

                isShotSeared = false;
                break;
            case StageSeek.Boss_effectA:
                if(!isBossSENotStopPlaying1)    SoundManager.StopBossSE("ALL DELETE SE");

                if(fogInfo != null && fogInfo.Length > 3)
                    fogInfo[3].Execution(this);

                isCallChangeStage = false;
                isSkipEffect = false;
                // isEffect freezes animationSeek and stops enemy updates for the whole entry
                // effect.
                isEffect = true;

                // Ends the current phase and destroys its enemies before the boss appears.
                e_info.StageStop();

                if(! bgmInfo[3].isBGMAnimatorCall)
                {
                    SoundManager.CallBGM(bgmInfo[3].bgmID, true);
                }

                Boss1st.CallEntry();

                mainAnimator.Play("BossEntry1", 0);
                cameraRect.enabled = false;
                ChangeTouchCursor(false);
                // A full clear; isShotSeared is then set true, matching the effect's no-shooting
                // period.
                ClearBullet(true);
                isShotSeared = true;
                break;
            case StageSeek.Boss_effectB:
                if(!isBossSENotStopPlaying2)    SoundManager.StopBossSE("ALL DELETE SE");

                if(fogInfo != null && fogInfo.Length > 4)
                    fogInfo[4].Execution(this);

                isCallChangeStage = false;
                isSkipEffect = false;
                isEffect = true;

                e_info.StageStop();

                if(! bgmInfo[4].isBGMAnimatorCall)
                {
                    SoundManager.CallBGM(bgmInfo[4].bgmID, true);
                }

                // The first boss is ended as the second one enters.
                Boss1st.CallEnd();
                Boss2st.CallEntry();

                mainAnimator.Play("BossEntry2", 0);
                cameraRect.enabled = false;
                ChangeTouchCursor(false);
                ClearBullet(true);
                isShotSeared = true;
                break;
            case StageSeek.Boss_effect_Animation_A:
                MBoss.gameObject.SetActive(false);
                stageLightInfo[3].Execution(lightTarget,this);
                mainAnimator.speed = speedInfo[3].stageSpeed;
                _direction = speedInfo[3].stageSpeed / speedInfo[3].baseSpeed;
                // _seek restarts at 0 so the boss phase's enemy spawn times count from the start
                // of the fight.
                _seek = 0;

                e_info.StageStart(PlayerInfo.SelectStageName(),2);

                isCallChangeStage = false;
                isSkipEffect = false;
                // isEffect stays true if SetShot(false) has disabled shooting from outside.
                if(! isShotOutside)
                    isEffect = false;

                mainAnimator.Play("BossAnimation1", 0);
                Boss1st.CallStart();
                cameraRect.enabled = true;
                ChangeTouchCursor(true);
                isShotSeared = false;
                break;
            case StageSeek.Boss_effect_Animation_B:
                Boss1st.gameObject.SetActive(false);
                stageLightInfo[4].Execution(lightTarget,this);
                mainAnimator.speed = speedInfo[4].stageSpeed;
                _direction = speedInfo[4].stageSpeed / speedInfo[4].baseSpeed;
                _seek = 0;

                e_info.StageStart(PlayerInfo.SelectStageName(),3);

                isCallChangeStage = false;
                isSkipEffect = false;
                if(! isShotOutside)
                    isEffect = false;

                mainAnimator.Play("BossAnimation2", 0);
                Boss2st.CallStart();
                cameraRect.enabled = true;
                ChangeTouchCursor(true);
                isShotSeared = false;
                break;
            case StageSeek.Clear:
                stageLightInfo[5].Execution(lightTarget,this);

                // Each player's stage score gets the stage identifier and the elapsed stageTimer.
                SCORE tmpS1 = PlayerInfo.p1_stage_score;
                tmpS1.stage = stageIdentifier;
                tmpS1.time = stageTimer;
                PlayerInfo.p1_stage_score = tmpS1;

                SCORE tmpS2 = PlayerInfo.p2_stage_score;
                tmpS2.stage = stageIdentifier;
                tmpS2.time = stageTimer;
                PlayerInfo.p2_stage_score = tmpS2;

                // Players that PlayerUI would still create get OnStageClear; any others are
                // destroyed.
                if(ObjectPlayer<Player1>.instance != null)
                {
                    if(Rensaren.Singleton<PlayerUI>.Instance.isCreatePlayer(false) == true)
                    {
                        ObjectPlayer<Player1>.instance.OnStageClear();
                    }
                    else
                    {
                        GameObject.Destroy(ObjectPlayer<Player1>.instance.gameObject);
                    }
                }
                if(ObjectPlayer<Player2>.instance != null)
                {
                    if(Rensaren.Singleton<PlayerUI>.Instance.isCreatePlayer(true) == true)
                    {
                        ObjectPlayer<Player2>.instance.OnStageClear();
                    }
                    else
                    {
                        GameObject.Destroy(ObjectPlayer<Player2>.instance.gameObject);
                    }
                }

                ReportStageAchievement();
                PlayerInfo.AddStageScore();

                // Screen change runs last, after the scores have been stored.
                StartCoroutine(ChangeScreen());
                break;
        }

        stageSeek = seek;
    }

    /// <summary>
    /// Plays BGM 23, waits two seconds and advances the stage index. If ChangeScreen to Stage
    /// returns false, it reports ending achievements and score, fades through white and opens the
    /// Ending screen.
    /// </summary>
    IEnumerator ChangeScreen()
    {
        SoundManager.CallBGM(23,false);

        yield return new WaitForSeconds(2);

        PlayerInfo.stageUnderWay ++;

        if(! ScreenManager.ChangeScreen(ScreenData.Screen.Stage))
        {
            ReportEndingAchievement();
            UpdateScore();

            ScreenManager.CallFadeIn(2f,true,Color.white);

            yield return new WaitForSeconds(1);

            ScreenManager.CallFadeOut(2f,true,Color.white);

            ScreenManager.ChangeScreen(ScreenData.Screen.Ending);
        }
    }

    /// <summary>
    /// Black fade-in, blocked during skip effects and while the current boss is exploding.
    /// </summary>
    public void FadeIn(float spped)
    {
        if(isSkipEffect)    return;
        if(isExplosion)     return;

        ScreenManager.CallFadeIn(spped, true, Color.black);
    }

    /// <summary>
    /// Like FadeIn but also runs during a boss explosion; EnforceSeekStage uses it.
    /// </summary>
    public void FadeInEnforce(float spped)
    {
        if(isSkipEffect)    return;
        ScreenManager.CallFadeIn(spped, true, Color.black);
    }

    /// <summary>
    /// Black fade-out with the same two blocks as FadeIn.
    /// </summary>
    public void FadeOut(float spped)
    {
        if(isSkipEffect)    return;
        if(isExplosion)     return;
        ScreenManager.CallFadeOut(spped, true, Color.black);
    }

    /// <summary>
    /// Unlike FadeOut this also runs during a boss explosion.
    /// </summary>
    public void FadeOutEnforce(float spped)
    {
        if(isSkipEffect)    return;
        ScreenManager.CallFadeOut(spped, true, Color.black);
    }

    /// <summary>
    /// Blocked only during skip effects.
    /// </summary>
    public void FadeInOut(float spped)
    {
        if(isSkipEffect)    return;
        ScreenManager.Fade(spped, true);
    }

    public void FadeInWhite(float spped)
    {
        if(isSkipEffect)    return;
        ScreenManager.CallFadeIn(spped, true, Color.white);
    }

    public void FadeOutWhite(float spped)
    {
        if(isSkipEffect)    return;
        ScreenManager.CallFadeOut(spped, true, Color.white);
    }

    /// <summary>
    /// Stage scenery objects; SeekStageObject shows one at a time.
    /// </summary>
    [SerializeField][Header("ステージ情報")] GameObject[] StageList;
    [SerializeField] bool isStageC;
    /// <summary>
    /// Index of the StageList entry SeekStageObject shows next.
    /// </summary>
    public int stageID;
    bool isEffect;
    StageSeek stageSeek;
    public enum StageSeek
    {
        None,
        StageA,        //ステージA
        StageB,         //ステージB
        StageC,         //ステージC
        Boss_effectA,       //ボス登場演出
        Boss_effect_Animation_A,
        BossA,
        Boss_effectB,       //ボス登場演出
        Boss_effect_Animation_B,        //ボス登場演出
        BossB,          //第二ボス
        Clear           //ゲームクリア
    }
    /// <summary>
    /// Hides every stage object, shows the one at stageID, then advances stageID but clamps it at
    /// the last index. With three entries, calls show 0, 1, 2, 2 and so on.
    /// </summary>
    public void SeekStageObject()
    {
        for (var i = 0; i < StageList.Length; i++)
        {
            StageList[i].SetActive(false);
        }

        StageList[stageID].SetActive(true);

        stageID++;

        if (stageID >= StageList.Length)
            stageID = StageList.Length - 1;
        
        isCallChangeStage = true;
    }

    /// <summary>
    /// While true, stage transitions wait and the fade methods do nothing.
    /// </summary>
    [SerializeField] bool isSkipEffect;
    bool isCallChangeStage;

    /// <summary>
    /// Fades in, skips the boss animations, jumps the animator to 95% of its current state, waits
    /// for both bosses to finish animating, advances the stage object and fades out.
    /// </summary>
    IEnumerator IESkipEffect()
    {
        isSkipEffect = true;

        ScreenManager.CallFadeIn(1);
        yield return null;
        // Waits one frame and 0.1 s so that the fade has started before polling
        // ScreenManager.isFade.
        yield return new WaitForSeconds(0.1f);
        while (ScreenManager.isFade)
        {
            yield return null;
        }
        Boss1st.Skipframe();
        Boss2st.Skipframe();

        var state = mainAnimator.GetCurrentAnimatorStateInfo(0);
        // Restarts the current state near its end, at 95% of its normalized time.
        mainAnimator.Play(state.fullPathHash, 0, 0.95f);

        // Debug.Log writes both bosses' animation flags every frame until both are done.
        while (Boss1st.isAnimation() || Boss2st.isAnimation())
        {
            Debug.Log("Boss1st "+Boss1st.isAnimation());
            Debug.Log("Boss2st "+Boss2st.isAnimation());
            yield return null;
        }

        SeekStageObject();

        ScreenManager.CallFadeOut(1);
        yield return null;
        yield return new WaitForSeconds(0.1f);
        while (ScreenManager.isFade)
        {
            yield return null;
        }

        yield return null;
        // Cleared one frame after the fade-out ends, which then lets any queued transition go
        // ahead.
        isSkipEffect = false;
    }

    /// <summary>
    /// The virtual pad object from ScreenManager, or null when there is no ScreenManager instance.
    /// </summary>
    GameObject touchCursor => ( Rensaren.Singleton<ScreenManager>.Instance != null ? Rensaren.Singleton<ScreenManager>.Instance.virtualPadObj : null );
    /// <summary>
    /// Does nothing without a PlayField. A full clear calls RefreshFull(false) and leaves
    /// isShotSeared as it is. A normal clear refreshes, then sets PlayField's flag from the
    /// isShotSeared parameter, which hides the property of the same name here.
    /// </summary>
    public void ClearBullet(bool isFull = false,bool isShotSeared = true)
    {
        //Nearest弾が設置されていない場合にエラーが発生した為追加
        if(Rensaren.Singleton<PlayField>.Instance == null)   return;

        if(isFull)
            Rensaren.Singleton<PlayField>.Instance.RefreshFull(false);
        else
        {
            Rensaren.Singleton<PlayField>.Instance.Refresh();
            Rensaren.Singleton<PlayField>.Instance.isShotSeared = isShotSeared;
        }
    }
    
    /// <summary>
    /// Proxies PlayField.isShotSeared: it reads false and ignores writes when there is no
    /// PlayField.
    /// </summary>
    bool isShotSeared
    {
        get
        {
            return Rensaren.Singleton<PlayField>.Instance != null ? Rensaren.Singleton<PlayField>.Instance.isShotSeared : false;
        }
        set
        {
            if(Rensaren.Singleton<PlayField>.Instance != null)
                Rensaren.Singleton<PlayField>.Instance.isShotSeared = value;
        }
    }


    //エフェクトを終了させる（切り替え後発動専用)
    public void SeekStage()
    {
        // StageB leads to StageC when isStageC is set and to the first boss effect otherwise.
        // StageC leads to the first boss effect, the first boss fight to the second boss effect,
        // and the second boss fight to Clear. Other states do nothing.
        if(stageSeek == StageSeek.StageB)
        {
            if(isStageC)
                StartCoroutine(EnforceSeekStage(StageSeek.StageC));
            else
                StartCoroutine(EnforceSeekStage(StageSeek.Boss_effectA));
        }
        else if(stageSeek == StageSeek.StageC)
        {
            StartCoroutine(EnforceSeekStage(StageSeek.Boss_effectA));
        }
        else if(stageSeek == StageSeek.Boss_effect_Animation_A)
            StartCoroutine(EnforceSeekStage(StageSeek.Boss_effectB));
        else if(stageSeek == StageSeek.Boss_effect_Animation_B)
            StartCoroutine(EnforceSeekStage(StageSeek.Clear));
    }
    
    /// <summary>
    /// Without a part C, a forced black fade-in over 2 seconds comes first, with the switch after
    /// it. With isStageC set, the switch happens at once.
    /// </summary>
    IEnumerator EnforceSeekStage(StageSeek _nextSeek)
    {
        if(! isStageC)
        {
            FadeInEnforce(2);
           yield return new WaitForSeconds(2);
        }

        UpdateStageSeek(_nextSeek);
    }

    /// <summary>
    /// A negative speed, including the default -1, means 1. The speed goes to the animator and to
    /// the move speed of whichever boss the current state uses.
    /// </summary>
    public void SetSpeed(float speed = -1)
    {
        if(speed < 0)   speed = 1;

        mainAnimator.speed = speed;

        if(stageSeek == StageSeek.StageB)
        {
            MBoss.SetAnimationMoveSpeed(speed);
        }
        else if(stageSeek == StageSeek.Boss_effect_Animation_A)
        {
            Boss1st.SetAnimationMoveSpeed(speed);
            
        }
        else if(stageSeek == StageSeek.Boss_effect_Animation_B)
        {
            Boss2st.SetAnimationMoveSpeed(speed);
        }
    }

    /// <summary>
    /// SetShot(false) pauses the enemy timeline and marks shooting off. SetShot(true) resumes it,
    /// even after a boss effect has set isEffect.
    /// </summary>
    public void SetShot(bool isShot)
    {
        if(! isShot && !isEffect)
            isEffect = true;
        
        // On resuming, both seek values go to 0, so the next read adds the animator's whole
        // current position. For example, a position of 12 restarts _seek at 12.
        if(isShot && isEffect)
        {
            isEffect = false;
            _seek = 0;
            _oldSeek = 0;
        }

        // Both flags are the inverse of isShot; isShotSeared goes to PlayField.
        isShotOutside = ! isShot;
        isShotSeared = ! isShot;
    }

    public void ChangeTouchCursor(bool isActive)
    {
        if(touchCursor != null)
            touchCursor.SetActive(isActive);
    }

    /// <summary>
    /// Stopwatch on Time.time, an alternative seek source for animationSeek. Start resets and runs
    /// it, Update accumulates the elapsed time, and Stop freezes it without resetting.
    /// </summary>
    public class TimeSeek
    {
        private float oldTime;

        public float timer { get; private set; }
        public bool isPlay { get; private set; }

        public TimeSeek()
        {
            oldTime = 0;
            timer = 0;
            isPlay = false;
        }

        public void Start()
        {
            oldTime = Time.time;
            timer = 0;
            isPlay = true;
        }

        public void Update()
        {
            if(! isPlay)    return;

            // Time.time is scaled time, so the timer follows timeScale; Abs keeps each step
            // non-negative.
            timer += Mathf.Abs(oldTime - Time.time);
            
            oldTime = Time.time;
        }

        /// <summary>
        /// Leaves timer at its last value; only Start resets it.
        /// </summary>
        public void Stop()
        {
            isPlay = false;
        }
    }
}
