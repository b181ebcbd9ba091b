/*
 * Drives the player ship. Each frame it reads input, moves and turns the ship, corrects the
 * position against walls and the screen edge, records a trail for child options, fires option
 * attacks, fires manual shots and auto-fire bursts, drives the laser, and ticks option cooldown
 * and energy recharge, in that order. Score, energy, lives and shot level live in PlayerInfo
 * static fields that the virtual properties read and write. Setup must run first, because Update
 * does nothing until isInit is set and the lists are created in SetupInit. A hit leads to
 * Explosion, which ends play; Comeback or OnContinue revive the ship, and OnStageClear moves it to
 * the screen centre.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region 弾情報構造体
/// <summary>
/// T is the concrete player type kept in the static instance. The score, energy and lives
/// properties are virtual, and this base class maps them to the p1 fields of PlayerInfo.
/// </summary>
public class ObjectPlayer<T> : ObjectCharacter where T : ObjectCharacter, IObjectPlayer
{
    /// <summary>
    /// Tap window in seconds, used for both the shot key and the turn-marker key. A press that
    /// starts less than this long after the last release counts as a repeated tap. Holding or
    /// idling this long resets the tap state.
    /// </summary>
    [SerializeField] float barrageTime = 0.25f;
    [SerializeField] float sameTime = 0.15f;
    /// <summary>
    /// Knockback moves the ship by up to knockbackSpeed per frame, fading to zero as knockbackTimer
    /// runs down from knockbackTime.
    /// </summary>
    [SerializeField] float knockbackSpeed = 100;
    [SerializeField] float knockbackTime = 0.5f;
    /// <summary>
    /// Fire state for one shot stream (main, sub or option), always passed by ref so updates
    /// persist. shotTime is the time of the last manual volley or burst start. shotTimeAuto is the
    /// time of the last burst bullet. shotCount is the number of bullets fired in the current
    /// burst. isReverse is the alternating swing side.
    /// </summary>
    public struct ShotInfo
    {
        public float shotTime;
        public float shotTimeAuto;
        public int shotCount;
        public bool isReverse;

        /// <summary>
        /// shotCount starts at int.MaxValue so AutoShotEx, which needs shotCount &lt; bultCount,
        /// fires nothing until CheckInputShot starts a burst by setting the count to 0.
        /// </summary>
        public static ShotInfo initalize
        {
            get
            {
                return new ShotInfo()
                {
                    shotTime = 0,
                    shotTimeAuto = 0,
                    shotCount = int.MaxValue,
                    isReverse = false
                };
            }
        }
    }
    /// <summary>
    /// One sample of the ship's path. Child options are placed at fixed distances back along these
    /// samples.
    /// </summary>
    public struct PointCash
    {
        public Vector3 pos;
        public float time;
    }
    // 状態
    ShotInfo shotInfoMain = ShotInfo.initalize;
    ShotInfo shotInfoSub = ShotInfo.initalize;
    ShotInfo shotInfoOption = ShotInfo.initalize;

    /// <summary>
    /// Movement input for this frame; zeroed by UpdateAxis while not playing or during knockback.
    /// </summary>
    Vector3 onAxis = Vector3.zero;
    /// <summary>
    /// Position at the end of the last BorderCheck. It is the start of the wall raycast, so the ray
    /// covers exactly this frame's movement.
    /// </summary>
    Vector3 prePos = Vector3.zero;
    /// <summary>
    /// Unit direction in PlayField local space, pointing from the collision contact to the ship,
    /// with z flattened.
    /// </summary>
    Vector3 knockbackAxis = Vector3.zero;
    float minAxis = 0.15f;
    #endregion

    #region フィールド

    #region プレイヤー情報
    [SerializeField] Transform parentModel;
    /// <summary>
    /// Returns a constant; in the code shown it only scales the turning rate in OnUpdateMove.
    /// </summary>
    [SerializeField] float speed
    {
        get
        {
            return Common.PLAYER_SPEED;
        }
    }
    public virtual int score
    {
        get
        {
            return PlayerInfo.p1_score;
        }
        protected set
        {
            PlayerInfo.p1_score = value;
        }
    }
    public virtual int score_notShotDown
    {
        get
        {
            return PlayerInfo.p1_score_notShotdown;
        }
        protected set
        {
            PlayerInfo.p1_score_notShotdown = value;
        }
    }
    /// <summary>
    /// The setter clamps to the range 0 to bomb_max(false). For example, with a maximum of 500,
    /// assigning 520 stores 500 and assigning -10 stores 0, so `optionEnergy -= bomb_cost` can
    /// never go negative.
    /// </summary>
    public virtual int optionEnergy
    {
        get
        {
            return PlayerInfo.p1_bomb;
        }
        protected set
        {
            PlayerInfo.p1_bomb = value;
            if (PlayerInfo.p1_bomb > PlayerInfo.bomb_max(false))
            {
                PlayerInfo.p1_bomb = PlayerInfo.bomb_max(false);
            }
            if (PlayerInfo.p1_bomb < 0)
            {
                PlayerInfo.p1_bomb = 0;
            }
        }
    }
    /// <summary>
    /// Not clamped. Comeback treats a negative value as game over, so 0 still allows one more
    /// comeback.
    /// </summary>
    public virtual int rest
    {
        get
        {
            return PlayerInfo.p1_stamina;
        }
        set
        {
            PlayerInfo.p1_stamina = value;
        }
    }
    /// <summary>
    /// Owner tag handed to every shot spawned by InstanceShot and to the explosion effect.
    /// </summary>
    public virtual ObjectShot.Parent shotParent
    {
        get;
        set;
    }
    /// <summary>
    /// Energy spent per option attack; also used in the 6x-cost achievement check.
    /// </summary>
    protected virtual int bomb_cost
    {
        get
        {
            return PlayerInfo.bomb_cost(false);
        }
    }
    #endregion

    // コンポーネント
    [SerializeField] GameObject comebackOutline;
    /// <summary>
    /// setData is indexed by level: the main stream uses shotLevel and the sub stream uses
    /// shotLevel + 2. Callers skip any index past the end of the array.
    /// </summary>
    [SerializeField] Scriptableobject_Shot shotData;
    [SerializeField] protected Scriptableobject_OptionAttack optionData;
    [SerializeField] protected Scriptableobject_PlayerAnim animData;
    [SerializeField] protected Animator animator;
    // エフェクト
    [SerializeField] ParticleSystem effectShot;
    [SerializeField] ParticleSystem effectOptionEnter;
    [SerializeField] ParticleSystem effectKnockback;

    // 関連オブジェクト
    List<ObjectOption> listOption;
    List<PointCash> pointCash;
    protected Transform parentShot;

    /// <summary>
    /// Assigned in Setup. SetEnable is called on it every frame, so Setup must run before Update
    /// does anything.
    /// </summary>
    PlayerTurnMarker turnMarker;
    /// <summary>
    /// Both are looked up among children, including inactive ones, and may be null. Without a laser
    /// the laser update is skipped; without a roter every collision with a non-invincible target
    /// knocks back.
    /// </summary>
    Comanche_Laser laser;
    ObjectShot_Roter roter;

    // 計算用オブジェクト
    float knockbackTimer = 0;
    /// <summary>
    /// Seconds the shot key has been held continuously; 0 while released.
    /// </summary>
    float inShotTime = 0;           // ボタン入力時間
    float inTurnTime = 0;
    /// <summary>
    /// Seconds since the shot key was released; 0 while held.
    /// </summary>
    float notShotTime = 0;          // ボタン未入力時間
    float notTurnTime = 0;
    /// <summary>
    /// Turn-marker length step. -1 after a long hold or any movement, 0 after idling, and stepped
    /// up by quick re-presses up to turnMarker.lengthCount - 1.
    /// </summary>
    int turnLengthId = 0;
    protected int shotLevel = 0;  // ショットレベル   
    /// <summary>
    /// Counts quick re-presses of the shot key. Set to 0 after a hold or an idle of barrageTime or
    /// longer, and to -1 on releasing a hold that long.
    /// </summary>
    int barrageCountShot = 0;
    /// <summary>
    /// Set after a death while lives remain, or by Comeback. Makes OptionAtkCoolTime refill energy
    /// to bomb_start.
    /// </summary>
    protected bool isAutoChargeOption = false;
    /// <summary>
    /// True only on the frame a shot press begins.
    /// </summary>
    bool isInputDownShot = false;
    /// <summary>
    /// True while child-type options exist; enables trail recording in OnUpdatePointCash.
    /// </summary>
    bool isPointCash = false;
    bool _isPlay = false;

    /// <summary>
    /// Tracks whether the open sound has played, so the open and close sounds each fire once per
    /// press and release.
    /// </summary>
    bool isTurnMarkerSound = false;
    #endregion

    #region プロパティ
    public static T instance { get; set; }
    public bool isInit { get; private set; } = false;
    /// <summary>
    /// Clearing the flag resets both shot streams. Setting shotCount to bultCount ends any burst in
    /// progress, because AutoShotEx needs shotCount &lt; bultCount. All options are also told to
    /// stop shooting. The setter reads shotData and listOption, so it must not run before
    /// SetupInit.
    /// </summary>
    public bool isPlay
    {
        get
        {
            return _isPlay;
        }
        set
        {
            _isPlay = value;

            // ショットの連射状態を初期化
            if (!_isPlay)
            {
                shotInfoMain.shotTime = Time.time;
                shotInfoMain.shotTimeAuto = Time.time;
                shotInfoMain.shotCount = shotData.setData[shotLevel].rapid.bultCount;
                shotInfoMain.isReverse = false;

                // The sub stream exists only when setData has an entry at shotLevel + 2.
                if (shotLevel + 2 < shotData.setData.Length)
                {
                    shotInfoSub.shotTime = Time.time;
                    shotInfoSub.shotTimeAuto = Time.time;
                    shotInfoSub.shotCount = shotData.setData[shotLevel + 2].rapid.bultCount;
                    shotInfoSub.isReverse = false;
                }
                if (listOption.Count != 0)
                {
                    for (int i = 0; i < listOption.Count; i++)
                    {
                        listOption[i].EnforceStopShot();
                    }
                }
            }
        }
    }
    public bool isItemGet { get; set; }
    public bool isCreditShot { get; private set; } = false;
    public bool isKnockback
    {
        get
        {
            return knockbackTimer > 0;
        }
    }
    /// <summary>
    /// True blocks option attacks: when not playing, during cooldown, when a single-type option is
    /// already registered in listOption, or while the PlayField reports isShotSeared.
    /// </summary>
    public bool isCoolTimeOption
    {
        get
        {
            return !isPlay || optionCoolTime > 0
                || ((optionData.setData.isSingle && listOption.Count > 0) || (Rensaren.Singleton<PlayField>.Instance.isShotSeared));
        }
    }
    /// <summary>
    /// Decreased every frame by OnUpdateOptionEnergy without a floor; it goes negative after
    /// expiring, and only values above 0 count as cooling.
    /// </summary>
    public float optionCoolTime { get; set; } = 0;
    public bool enableOutline
    {
        get { return comebackOutline == null ? false : comebackOutline.activeSelf; }
        set { if (comebackOutline != null) comebackOutline.SetActive(value); }
    }
    /// <summary>
    /// True only when neither the shot key nor the turn key was held during the last input update.
    /// </summary>
    public bool isItemDraw { get { return inShotTime <= float.Epsilon && inTurnTime <= float.Epsilon; } }
    /// <summary>
    /// Always false while the PlayField reports isShotSeared, which also suppresses manual shots
    /// and laser input.
    /// </summary>
    public bool isInputShotKey
    {
        get
        {
            if (Rensaren.Singleton<PlayField>.Instance && Rensaren.Singleton<PlayField>.Instance.isShotSeared)
            {
                return false;
            }

            return inShotTime > 0;
        }
    }
    #endregion

    #region プレイヤー生成
    /// <summary>
    /// Order matters. SetupInit creates the lists that the final `isPlay = false` reads, and isInit
    /// is set only after turnMarker is assigned. Until then Update returns at once.
    /// </summary>
    public void Setup(Transform parentShot, PlayerTurnMarker turnMarker)
    {
        this.parentShot = parentShot;

        SetupInit();

        // With a custom simulation space, knockback particles move with the play field rather than
        // with the ship.
        var effMainKnockback = effectKnockback.main;
        effMainKnockback.customSimulationSpace = Rensaren.Singleton<PlayField>.Instance.transform;

        // ターンマーカー生成
        this.turnMarker = turnMarker;
        turnMarker.SetTarget(this);
        turnMarker.SetEnable(false);
        laser = GetComponentInChildren<Comanche_Laser>(true);
        roter = GetComponentInChildren<ObjectShot_Roter>(true);
        // Seeds prePos so the first BorderCheck raycasts only from the ship's current position.
        prePos = trans.position;
        isInit = true;

        isPlay = false;
    }
    public void ClearPointCache()
    {
        pointCash.Clear();
    }
    #endregion

    #region プレイヤー処理

    #region 初期化
    /// <summary>
    /// Virtual. Restores the shot level that BackupShotLevel saved at the last stage clear, and
    /// clears the credit-shot flag.
    /// </summary>
    protected virtual void SetupInit()
    {

        pointCash = new List<PointCash>();
        listOption = new List<ObjectOption>();
        shotLevel = PlayerInfo.p1_shot_level;
        isCreditShot = false;
    }
    #endregion

    #region 更新
    /// <summary>
    /// Input is read before movement, and BorderCheck runs after movement so walls and screen
    /// limits correct this frame's move. The trail is recorded from the corrected position, and
    /// shots are spawned last from the final position.
    /// </summary>
    private void Update()
    {
        if (!isInit)
        {
            return;
        }

        OnUpdateInput();
        OnUpdateMove();
        BorderCheck(CameraRect.ScaleBorder.Player);
        OnUpdatePointCash();
        OnUpdateOptionAttack();
        OnUpdateShot();
        OnUpdateAutoShot();
        OnUpdateLaser();
        OnUpdateOptionEnergy();
    }

    /// <summary>
    /// Shot input counts only while playing and not knocked back.
    /// </summary>
    private bool isShot()
    {
        if (isPlay)
        {
            if (!isKnockback)
            {
                if (isShotKey())
                {
                    return true;
                }
            }
        }
        return false;
    }

    protected virtual bool isShotKey()
    {
        if (OptionMenu.Instance.gameObject.activeSelf) return false;
        return InputApp.isShot();
    }
    #endregion

    #region 補正
    /// <summary>
    /// Casts a ray along this frame's movement, from prePos to the current position. On hitting a
    /// collider whose tag contains "Wall", the ship is pulled back 0.5 units before the hit point.
    /// When the movement is within 67.5 degrees of the wall surface, it also slides along the wall
    /// by (90 - angle) / 90 units; for example, 30 degrees gives 0.67 units. The check then repeats
    /// from the same prePos until no wall is hit. Finally the position is clamped to the screen and
    /// stored as the next prePos.
    /// </summary>
    protected override void BorderCheck(float scaleBorder = 1)
    {
        Vector3 targetAxis = (trans.position - prePos).normalized;
        float dist = Vector3.Distance(prePos, trans.position);
        if (dist > 0)
        {
            var hits = Physics.RaycastAll(prePos, targetAxis, dist);
            if (hits != null)
            {
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].collider.tag.Contains("Wall"))
                    {
                        // Removes the normal component of the movement direction, leaving its
                        // projection on the wall plane. The angle between the two is near 90
                        // degrees for a head-on hit and near 0 for grazing movement.
                        var projV = targetAxis - Vector3.Dot(targetAxis, hits[i].normal.normalized) * hits[i].normal.normalized;
                        projV = projV.normalized;

                        float angle = Vector3.Angle(targetAxis, projV);
                        if (angle >= 67.5f)
                        {
                            trans.position = hits[i].point - targetAxis * 0.5f;
                        }
                        else
                        {
                            trans.position = hits[i].point - targetAxis * 0.5f + projV * ((90f - angle) / 90f);
                        }
                        // もう一度やり直し
                        BorderCheck(scaleBorder);
                        return;
                    }

                }
            }
        }


        // 画面外補正
        Vector2 newPos;
        // JudgeInScreen returns false when pos is outside the scaled border and outputs the
        // clamped position in newPos.
        if (!Rensaren.Singleton<CameraRect>.Instance.JudgeInScreen(pos, out newPos, scaleBorder))
        {
            pos = newPos;
        }
        prePos = trans.position;
    }
    #endregion

    #region ショット
    /// <summary>
    /// Keeps hold and release timers for the shot and turn keys, and turns quick re-presses into
    /// tap counts. Example for the turn key with lengthCount 3, starting after a long idle: the
    /// first press leaves turnLengthId at 0, a quick release and re-press within barrageTime makes
    /// it 1, and a third quick press makes it 2, where it stays.
    /// </summary>
    private void OnUpdateInput()
    {
        if (isShot())
        {
            if (inShotTime < float.Epsilon)
            {
                if (notShotTime < barrageTime)
                {
                    barrageCountShot++;
                }
            }
            // inShotTime is still zero only on the first held frame, which marks the press edge.
            isInputDownShot = (inShotTime < float.Epsilon) && (notShotTime > -float.Epsilon);
            inShotTime += Time.deltaTime;
            notShotTime = 0.0f;
            if (inShotTime >= barrageTime)
            {
                barrageCountShot = 0;
            }
        }
        else
        {
            // Releasing after a hold of barrageTime or longer marks the tap sequence as broken
            // with -1 instead of counting.
            if (inShotTime >= barrageTime)
            {
                barrageCountShot = -1;
            }
            inShotTime = 0.0f;
            notShotTime += Time.deltaTime;
            if (notShotTime >= barrageTime)
            {
                barrageCountShot = 0;
            }
        }

        // ターンマーカー
        if (isPlay && isTurnMarker())
        {
            if (inTurnTime < float.Epsilon)
            {
                if (notTurnTime < barrageTime)
                {
                    // 最大まで
                    if (turnLengthId < turnMarker.lengthCount - 1)
                    {
                        turnLengthId++;
                    }
                }
            }
            inTurnTime += Time.deltaTime;
            notTurnTime = 0.0f;
        }
        else
        {
            if (inTurnTime >= barrageTime)
            {
                turnLengthId = -1;
            }
            inTurnTime = 0.0f;
            notTurnTime += Time.deltaTime;
            if (notTurnTime >= barrageTime)
            {
                turnLengthId = 0;
            }
            // Any movement input while the turn key is released cancels the tap sequence.
            if(GetPCMoveH() != 0 || GetPCMoveV() != 0)
            {
                turnLengthId = -1;
            }
        }

        // The marker is visible only while the turn key is held, at the current length step.
        turnMarker.SetEnable(inTurnTime > 0, turnLengthId);

        if (isPlay)
        {
            if (inTurnTime > 0 && !isTurnMarkerSound)
            {
                SoundManager.CallSE("TURN_MAKER_VIEW");
                isTurnMarkerSound = true;
            }
            else if (isTurnMarkerSound && !(inTurnTime > 0))
            {
                SoundManager.CallSE("TURN_MAKER_CLOSE");
                isTurnMarkerSound = false;
            }
        }
    }

    protected virtual bool isTurnMarker()
    {
        if (OptionMenu.Instance.gameObject.activeSelf) return false;
        return InputApp.isTurnMarker();
    }

    /// <summary>
    /// The sub stream fires only from shot level 1 upward.
    /// </summary>
    private void OnUpdateShot()
    {
        if (isInputShotKey)
        {
            CheckInputShot(ref shotInfoMain, false);
            if (shotLevel >= 1)
            {
                CheckInputShot(ref shotInfoSub, true);
            }
        }
    }

    /// <summary>
    /// For auto-fire levels, holding the key only starts a burst, at most once per reloadTime, by
    /// zeroing shotCount; AutoShotEx then emits the bullets. For other levels, one volley is fired
    /// every intervalTime while the key is held. Only the main stream plays the muzzle effect.
    /// </summary>
    private void CheckInputShot(ref ShotInfo info, bool isSub)
    {
        int level = isSub ? shotLevel + 2 : shotLevel;

        if (level >= shotData.setData.Length)
        {
            return;
        }

        if (shotData.setData[level].rapid.isAuto)
        {
            if (Mathf.Abs(info.shotTime - Time.time) > shotData.setData[level].rapid.reloadTime)
            {
                info.shotTime = Time.time;
                // Zeroing shotTimeAuto lets the first burst bullet fire in the same Update,
                // because OnUpdateAutoShot runs after OnUpdateShot, once Time.time exceeds
                // intervalTime.
                info.shotTimeAuto = 0;
                info.shotCount = 0;
                info.isReverse = false;

            }
        }
        else
        {
            if (Mathf.Abs(info.shotTime - Time.time) > shotData.setData[level].rapid.intervalTime)
            {
                info.shotTime = Time.time;
                CreateShot(ref info, shotData.setData[level], !isSub);
            }
        }
    }

    private void OnUpdateAutoShot()
    {
        AutoShotEx(ref shotInfoMain, false);
        if (shotLevel >= 1)
        {
            AutoShotEx(ref shotInfoSub, true);
        }
    }

    /// <summary>
    /// Runs every frame whether or not the key is held, so a started burst finishes after release.
    /// Example: with bultCount 3 and intervalTime 0.05, a burst fires at the start frame and then
    /// about every 0.05 s until three bullets are out.
    /// </summary>
    private void AutoShotEx(ref ShotInfo info, bool isSub)
    {
        int level = isSub ? shotLevel + 2 : shotLevel;

        if (level >= shotData.setData.Length)
        {
            return;
        }
        if (!shotData.setData[level].rapid.isAuto)
        {
            return;
        }

        if (info.shotCount < shotData.setData[level].rapid.bultCount && Mathf.Abs(info.shotTimeAuto - Time.time) > shotData.setData[level].rapid.intervalTime)
        {
            info.shotTimeAuto = Time.time;
            CreateShot(ref info, shotData.setData[level], !isSub);

            info.shotCount++;
        }
    }

    /// <summary>
    /// Spawns oneShotCount bullets, at least 1. For diffusion, each bullet gets a spread scale that
    /// grows in pairs. Five bullets get 0, 1, 1, 2, 2; four get 0.5, 0.5, 1.5, 1.5; one or two get
    /// 1. Without diffusion every scale is 1. When swing.isReverse is set, the side flag flips
    /// after each bullet and carries over to the next volley through info.
    /// </summary>
    private void CreateShot(ref ShotInfo info, shooting.SHOT setData, bool isPlayEffect)
    {
        tmpInt = setData.rapid.oneShotCount;

        // ラピッド計算
        if (tmpInt <= 0) tmpInt = 1;
        // バルジ計算
        if (setData.swing.isDiffusion)
        {
            tmpFloat = (tmpInt % 2 == 0) ? 0.5f : 0f;
            if (tmpInt < 3) tmpFloat = 1f;
        }
        else
        {
            tmpFloat = 1;
        }


        for (loop = 0; loop < tmpInt; loop++)
        {
            InstanceShot(setData, info.isReverse, tmpFloat);

            if (setData.swing.isReverse)
            {
                info.isReverse = !info.isReverse;
            }
            if (setData.swing.isDiffusion)
            {
                if (tmpInt % 2 == 0)
                {
                    if (loop % 2 == 1)
                    {
                        tmpFloat++;
                    }
                }
                else
                {
                    if (loop % 2 == 0)
                    {
                        tmpFloat++;
                    }
                }
            }
        }


        if (isPlayEffect && effectShot != null)
        {
            effectShot.transform.localScale = setData.commons.effShotScale;
            effectShot.Emit(1);
        }
    }

    /// <summary>
    /// Pooled object. It is parented first without keeping its world position, then placed at the
    /// model's world position with the ship's rotation. ObjectShot is added if the prefab lacks it.
    /// Any spawn marks isCreditShot.
    /// </summary>
    private void InstanceShot(shooting.SHOT setData, bool isReverse, float swingScale)
    {
        GameObject obj = ObjectPoolManager.GetObject(setData.commons.prefab);
        obj.SetActive(true);
        obj.transform.SetParent(parentShot, false);
        obj.transform.position = parentModel.transform.position;
        obj.transform.rotation = trans.rotation;

        var shot = obj.GetComponent<ObjectShot>();
        if (shot == null)
        {
            shot = obj.AddComponent<ObjectShot>();
        }

        shot.Init(setData, isReverse, shotParent, swingScale);
        isCreditShot = true;
    }
    #endregion

    #region オプション
    /// <summary>
    /// Child-type options spawn childOnly.objectCount objects (at least 1); other types spawn one.
    /// Objects are parented next to the ship, not under it. Child options are registered and turn
    /// on trail recording. Other types are registered only when isSingle, which keeps
    /// isCoolTimeOption true while they exist.
    /// </summary>
    private void CreateOptionObject()
    {
        tmpInt = (optionData.setData.type == shooting.OPTION_OBJECT.Child) ? optionData.setData.childOnly.objectCount : 1;
        if (tmpInt <= 0) tmpInt = 1;

        for (loop = 0; loop < tmpInt; loop++)
        {
            GameObject obj = ObjectPoolManager.GetObject(optionData.setData.prefab);
            obj.SetActive(true);
            obj.transform.SetParent(trans.parent, false);
            obj.transform.position = trans.position;
            obj.transform.rotation = trans.rotation;

            var option = obj.GetComponent<ObjectOption>();
            if (option == null)
            {
                option = obj.AddComponent<ObjectOption>();
            }

            CreateOptionObject(option);

            #region 子機別の処理
            if (optionData.setData.type == shooting.OPTION_OBJECT.Child)
            {
                // 子機
                listOption.Add(option);
                isPointCash = true;
            }
            else if (optionData.setData.isSingle)
            {
                // 子機以外だった場合でも単体攻撃可能リストに登録する
                listOption.Add(option);
            }
            #endregion
        }
    }
    /// <summary>
    /// Hook for subclasses to configure each new option before it is registered.
    /// </summary>
    protected virtual void CreateOptionObject(ObjectOption option)
    {
    }
    /// <summary>
    /// Also purges null entries. When the last child-type option is gone, the trail is cleared and
    /// recording stops.
    /// </summary>
    public void OnDeleteOption(ObjectOption option)
    {
        listOption.RemoveAll(a => a == option || a == null);
        if (optionData.setData.type == shooting.OPTION_OBJECT.Child)
        {
            // 子機
            if (listOption.Count <= 0)
            {
                pointCash.Clear();
                isPointCash = false;
            }
        }
    }
    /// <summary>
    /// Fires when the option key is pressed outside cooldown with at least bomb_cost energy.
    /// Example: with a cost of 100 and 650 energy, the 6x achievement is reported first and the
    /// energy then drops to 550. The cooldown is then armed and, depending on the type, a shot
    /// volley or option objects are spawned.
    /// </summary>
    private void OnUpdateOptionAttack()
    {
        if (isCoolTimeOption || optionData == null) return;
        if (!isOption()) return;

        if (optionEnergy >= bomb_cost)
        {
            if (optionEnergy >= (bomb_cost * 6))
            {
                Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_OptionMax);
            }
            SoundManager.CallSE("OPTION_ATK");
            optionEnergy -= bomb_cost;

            optionCoolTime = optionData.setData.coolTime;

            switch (optionData.setData.type)
            {
                case shooting.OPTION_OBJECT.Shot:
                    CreateShot(ref shotInfoOption, optionData.setData.shot, false);
                    break;
                case shooting.OPTION_OBJECT.Child:
                case shooting.OPTION_OBJECT.Stand:
                    CreateOptionObject();
                    break;
            }

            if (effectOptionEnter != null)
            {
                effectOptionEnter.Emit(1);
            }

            AddOptionCnt();
        }
    }
    /// <summary>
    /// Virtual. Reads the stage statistics, increments the option count and writes them back
    /// through the property.
    /// </summary>
    protected virtual void AddOptionCnt()
    {
        var score = PlayerInfo.p1_stage_score;
        score.optionCount++;
        PlayerInfo.p1_stage_score = score;
    }

    protected virtual bool isOption()
    {
        if (OptionMenu.Instance.gameObject.activeSelf) return false;
        return InputApp.isOption();
    }

    private void OnUpdateOptionEnergy()
    {
        OptionAtkCoolTime();
        optionCoolTime -= Time.deltaTime;
    }

    /// <summary>
    /// After a death, energy refills by ceil(bomb_start * deltaTime) per frame until it reaches
    /// bomb_start, then stops. Example: bomb_start 300 at 60 fps adds 5 per frame and takes about
    /// one second. The cooldown state is also pushed to the UI every frame.
    /// </summary>
    protected virtual void OptionAtkCoolTime()
    {
        if (isAutoChargeOption)
        {
            if (optionEnergy < PlayerInfo.bomb_start(false))
            {
                optionEnergy += Mathf.CeilToInt(PlayerInfo.bomb_start(false) * Time.deltaTime);
                if (optionEnergy >= PlayerInfo.bomb_start(false))
                {
                    optionEnergy = PlayerInfo.bomb_start(false);
                    isAutoChargeOption = false;
                }
            }
            else
            {
                isAutoChargeOption = false;
            }
        }
        if (Rensaren.Singleton<PlayerUI>.Instance)
        {
            Rensaren.Singleton<PlayerUI>.Instance.P1_Bomb_Cool = isCoolTimeOption;
        }
    }
    #endregion

    #region シュータースロットRX用
    private void OnUpdateLaser()
    {
        if (laser == null)
        {
            return;
        }
        // Laser power tiers follow shot level: the first at level 1 or above, the second at level
        // 2 or above.
        laser.SetLaser(shotLevel >= 1, shotLevel >= 2);
        laser.SetInput(isInputShotKey);
    }
    #endregion

    #region 移動
    /// <summary>
    /// Returns false and zeroes the axes while not playing or during knockback, so no input
    /// movement happens then.
    /// </summary>
    private bool UpdateAxis()
    {
        if (!isPlay || isKnockback)
        {
            onAxis.x = 0;
            onAxis.y = 0;
            return false;
        }

        onAxis.x = GetPCMoveH();
        onAxis.y = GetPCMoveV();

        return true;
    }

    protected virtual float GetPCMoveH()
    {
        if (OptionMenu.Instance.gameObject.activeSelf) return 0f;
        return InputApp.GetPCMoveH();
    }

    protected virtual float GetPCMoveV()
    {
        if (OptionMenu.Instance.gameObject.activeSelf) return 0f;
        return InputApp.GetPCMoveV();
    }

    /// <summary>
    /// Does nothing while time is paused. The move step uses the x component of GetDrawRange for
    /// both axes, so horizontal and vertical speeds match, and both are scaled by speedFactor.
    /// While the turn key is held, the ship turns toward the marker by at most speed * deltaTime *
    /// 15 degrees. Knockback displacement is applied last.
    /// </summary>
    private void OnUpdateMove()
    {
        if (Mathf.Approximately(Time.timeScale, 0f))
        {
            return;
        }

        if (UpdateAxis())
        {
            Vector3 vec = Rensaren.Singleton<CameraRect>.Instance.GetDrawRange(pos);
            vec.y = vec.x * onAxis.y;
            vec.x = vec.x * onAxis.x;

            vec.x *= PlayerInfo.speedFactor;
            vec.y *= PlayerInfo.speedFactor;

            pos = pos + vec;
        }

        if (inTurnTime > float.Epsilon)
        {
            float tAngle = GetTargetAngle(pos, turnMarker.rotPos);
            turnMarker.angle = Vector3.forward * tAngle;

            // A heading of exactly 360 is treated as 0 so the difference check is not thrown off.
            float now = angle.z;
            if (now >= 360)
            {
                now = 0;
            }
            // Differences within 0.1 degrees of 0 or 360 count as aligned, so no turn is made.
            float def = Mathf.Abs(now - tAngle);
            if (def < 0.1f || def > 359.9f)
            {
                def = 0f;
            }

            float power = Mathf.Clamp(speed * Time.deltaTime * 15f, 0f, def);
            // DeltaAngle gives the shortest signed direction, so the turn wraps through 0 and 360
            // when that is shorter.
            if (Mathf.DeltaAngle(angle.z, tAngle) < 0)
            {
                power = -power;
            }
            // Drops a step that would cross the target angle, so the heading never overshoots.
            if (power > 0 && angle.z < tAngle && angle.z + power > tAngle
                || power < 0 && angle.z > tAngle && angle.z + power < tAngle
                )
            {
                power = 0;
            }
            if (Mathf.Abs(power) <= 0.25f) power = 0;

            angle += Vector3.forward * power;

        }
        if (isKnockback)
        {
            // Displacement per frame, not scaled by deltaTime. It is knockbackSpeed at the start
            // and fades linearly; halfway through knockbackTime it is half of knockbackSpeed.
            pos = pos + knockbackAxis * Mathf.Lerp(0f, knockbackSpeed, knockbackTimer / knockbackTime);
            knockbackTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Copies the ship's angle to every option. A new trail sample is added only when the ship has
    /// moved at least 0.1 from the last one. Option k is placed at distance length * (k + 1) back
    /// along the trail. Example: with length 0.7 and segments of 0.4 then 0.6 going back from the
    /// newest sample, option 0 lands halfway along the second segment, since (0.7 - 0.4) / 0.6 =
    /// 0.5.
    /// </summary>
    private void OnUpdatePointCash()
    {
        if (!isPointCash)
        {
            pointCash.Clear();
            return;
        }

        // 座標を記録
        int count = 0;
        for (; count < listOption.Count; count++)
        {
            listOption[count].angle = angle;
        }

        if (pointCash.Count > 0)
        {
            if (Vector3.Distance(pos, pointCash[pointCash.Count - 1].pos) < 0.1f)
            {
                return;
            }
        }

        PointCash point = new PointCash();
        point.pos = pos;
        pointCash.Add(point);
        // At least two samples are needed to form a segment.
        if (pointCash.Count > 1)
        {
            if (listOption != null && listOption.Count > 0)
            {
                float def = 0f;
                float length = 0;
                float distanceMostFar = 0f;
                for (count = 0; count < listOption.Count; count++)
                {
                    distanceMostFar = optionData.setData.childOnly.length * (count + 1);
                    def = 0f;
                    int i;
                    for (i = pointCash.Count - 2; i >= 0; i--)
                    {
                        length = def;
                        def += Vector3.Distance(pointCash[i].pos, pointCash[i + 1].pos);
                        if (def >= distanceMostFar)
                        {
                            break;
                        }
                    }
                    // When the trail is shorter than the target distance, i ends at -1 and the
                    // option keeps its position this frame.
                    if (i != -1)
                    {
                        distanceMostFar -= length;
                        distanceMostFar /= def - length;
                        listOption[count].SetPos(Vector3.Lerp(pointCash[i + 1].pos, pointCash[i].pos, distanceMostFar));

                        // Once the last option is placed, samples older than its segment are
                        // discarded, so the trail stays only as long as needed.
                        if (count == listOption.Count - 1 && i > 0)
                        {
                            pointCash.RemoveRange(0, i);
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region アイテム
    /// <summary>
    /// Records the pickup first. A power-up below the level cap only raises the level and returns,
    /// with no score or energy. At the cap it reports the achievement and falls through to the
    /// energy and score rewards. The pickup sound is chosen by item type.
    /// </summary>
    public void GetItem(shooting.ITEM_PARAM item)
    {
        // 獲得アイテムの加算
        ItemGet(item);

        // 赤アイテム（硬貨からの取得時強化時も赤が落ちる）
        if (item.type == shooting.ItemType.PowerUp && shotLevel < Common.DAT_PLAYER_POWLEVEL_MAX)
        {

            shotLevel++;
            Rensaren.Singleton<PlayerUI>.Instance.scorePopup.CallObject(ScorePopupManager.SpriteType.PowerUp, Rensaren.Singleton<CameraRect>.Instance.cam.WorldToScreenPoint(trans.position));
            SoundManager.CallSE("ITEM_P_GET");
            // コントローラを離している場合は連射情報をリセットする
            if (!isInputShotKey)
            {
                shotInfoMain.shotTime = Time.time;
                shotInfoMain.shotTimeAuto = Time.time;
                shotInfoMain.shotCount = shotData.setData[shotLevel].rapid.bultCount;
                shotInfoMain.isReverse = false;

                if (shotLevel + 2 < shotData.setData.Length)
                {
                    shotInfoSub.shotTime = Time.time;
                    shotInfoSub.shotTimeAuto = Time.time;
                    shotInfoSub.shotCount = shotData.setData[shotLevel + 2].rapid.bultCount;
                    shotInfoSub.isReverse = false;
                }
            }
            return;
        }
        if (item.type == shooting.ItemType.PowerUp)
        {
            Achievement.Instance.ReportAchievement(Achievement.Instance.eAchievement_ShotMax);
        }

        // （主に黄・白）
        if (item.optionEnergy > 0)
        {
            optionEnergy += item.optionEnergy;
        }

        // （主に青）
        if (item.score > 0)
        {
            score_notShotDown += item.score;
            if (item.type == shooting.ItemType.PowerUp)
            {
                Rensaren.Singleton<PlayerUI>.Instance.scorePopup.CallObject(ScorePopupManager.SpriteType.Score1000, Rensaren.Singleton<CameraRect>.Instance.cam.WorldToScreenPoint(trans.position));
            }
        }
        switch (item.type)
        {
            case shooting.ItemType.PowerUp:
                SoundManager.CallSE("ITEM_P_MAX_GET");
                break;
            case shooting.ItemType.OptionEnergyL:
                SoundManager.CallSE("ITEM_E_B_GET");
                break;
            case shooting.ItemType.OptionEnergyS:
                SoundManager.CallSE("ITEM_E_GET");
                break;
        }
    }
    /// <summary>
    /// Virtual. Counts pickups by type in the stage statistics.
    /// </summary>
    protected virtual void ItemGet(shooting.ITEM_PARAM item)
    {
        Debug.Log("virtual ItemGet");
        var score = PlayerInfo.p1_stage_score;
        switch (item.type)
        {
            case shooting.ItemType.PowerUp:
                score.getPowerCount++;
                break;
            case shooting.ItemType.OptionEnergyS:
                score.getEnergyCountS++;
                break;
            case shooting.ItemType.OptionEnergyL:
                score.getEnergyCountL++;
                break;
        }
        PlayerInfo.p1_stage_score = score;
    }
    #endregion

    #region ダメージ
    /// <summary>
    /// Damage power is ignored, so any hit while not invincible destroys the ship.
    /// </summary>
    public override void HitShot(shooting.SHOT shot, ObjectShot.Parent shotType)
    {
        HitShot(shot.commons.power, shotType);
    }
    public override void HitShot(float power, ObjectShot.Parent shotType)
    {
        if (isInvincible)
        {
            return;
        }

        Explosion();
    }
    #endregion

    #region 爆発
    /// <summary>
    /// Removes child options, plays the explosion and makes the ship invincible without limit until
    /// Comeback sets a finite time. Play stops while shotLevel still holds the old level, which the
    /// isPlay setter reads. A power-up item is dropped toward the camera centre. Level and energy
    /// are then reset, the death is counted, and energy auto-recharge is queued if lives remain.
    /// </summary>
    public override void Explosion()
    {
        // 子機あったら全消し
        if (optionData.setData.type == shooting.OPTION_OBJECT.Child && listOption.Count > 0)
        {
            for (int i = listOption.Count - 1; i >= 0; i--)
            {
                listOption[i].Delete();
            }
        }

        SoundManager.CallSE("JIKI_EXPL");
        EffectManager.Call(
            explosionEffId,
            trans,
            false,
            shotParent);
        Invincible(float.MaxValue, false);

        isPlay = false;

        isItemGet = false;

        // 被弾時に持っているアイテムを全てドロップさせる
        DropItem(
            shooting.ItemType.PowerUp,
            (Vector3)Rensaren.Singleton<CameraRect>.Instance.posC - pos,
            0,
            0
            );

        shotLevel = 0;
        optionEnergy = 0;
        AddBreakDown();
        if (rest > 0)
        {
            isAutoChargeOption = true;
        }

        animator.Play(animData.animatorName.explosion, 0, 0);
        Rensaren.Singleton<CameraRect>.Instance.PlayShake(2.0f, 0.75f, 0.01f);
    }

    protected virtual void AddBreakDown()
    {
        var score = PlayerInfo.p1_stage_score;
        score.breakDown++;
        PlayerInfo.p1_stage_score = score;
    }
    #endregion

    #region リスタート
    /// <summary>
    /// A negative rest opens the game-over UI instead of reviving. Otherwise the ship gets comeback
    /// invincibility and the outline, and item pickup is allowed again.
    /// </summary>
    public virtual void Comeback(bool isAutoCharge = true)
    {
        if (rest < 0)
        {
            GameOverPlayer();
            return;
        }
        isAutoChargeOption = isAutoCharge;

        Invincible(animData.invincibleTime.comeback, true);
        enableOutline = true;
        animator.Play(animData.animatorName.comeback, 0, 0);

        isItemGet = true;

        EnemyParameter.OnEndContinue();
    }
    protected virtual void GameOverPlayer()
    {
        // x分以内にコンティニューしないと...を表示
        Rensaren.Singleton<PlayerUI>.Instance.OpenGameOverUI(false);
    }
    /// <summary>
    /// Keeps only the last digit of the unshot-down score plus one, capped at 9. For example, 12345
    /// becomes 6 and 129 becomes 9. A credit is spent only while credits are below 100. Lives are
    /// reset from the settings (2 in score attack) and the ship is revived with energy auto-charge.
    /// </summary>
    public void OnContinue()
    {
        AddContinueCnt();

        var scorenum = score_notShotDown % 10;
        scorenum++;
        if (scorenum > 9)
        {
            scorenum = 9;
        }
        // クレジットの扱い
        if (PlayerInfo.credit < 100)
        {
            PlayerInfo.credit--;
        }
        score_notShotDown = scorenum;

        rest = OptionSetting.Instance.ownMachine - 1;

        if (PlayerInfo.scoreAttack)
        {
            rest = 2;
        }

        isCreditShot = false;

        Comeback(true);
    }
    protected virtual void AddContinueCnt()
    {
        var score = PlayerInfo.p1_stage_score;
        score.continueCount++;
        PlayerInfo.p1_stage_score = score;
    }
    #endregion

    #region 終了

    public void OnStageClear()
    {
        StartCoroutine(IEClearMove());
    }
    /// <summary>
    /// Waits until the ship is in play, for example after a pending comeback. It then saves the
    /// shot level, locks out damage and control, and eases the ship from its position to the camera
    /// centre along clearMoveCurve over clearMoveTime. At the end it snaps exactly to the centre.
    /// </summary>
    IEnumerator IEClearMove()
    {

        while (!isPlay)
        {
            yield return null;
        }
        BackupShotLevel();

        Invincible(float.MaxValue, false);
        isPlay = false;

        isItemGet = false;

        animator.Play(animData.animatorName.clear, 0, 0);
        Vector2 vFrom = pos;
        Vector2 vTo = Rensaren.Singleton<CameraRect>.Instance.posC;
        for (float timer = 0; timer < animData.clearMoveTime; timer += Time.deltaTime)
        {
            pos = Vector2.Lerp(vFrom, vTo, animData.clearMoveCurve.Evaluate(Mathf.Clamp(timer / animData.clearMoveTime, 0, 1)));
            yield return null;
        }
        pos = vTo;
    }

    protected virtual void BackupShotLevel()
    {
        PlayerInfo.p1_shot_level = shotLevel;
    }
    #endregion

    #region 衝突判定
    /// <summary>
    /// Contact with a non-invincible character starts knockback away from the first contact point.
    /// A roter that has at least the target's life prevents the knockback; for example, with roter
    /// power 80, a target with 50 life does not push the ship.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (isInvincible)
        {
            return;
        }

        var target = collision.gameObject.GetComponentInParent<ObjectBase>() as ObjectCharacter;
        if (target != null)
        {
            if (roter == null || target.GetLife() > roter.power)
            {
                // ボスの場合は衝突しない
                if (!target.isInvincible)
                {
                    knockbackAxis = Rensaren.Singleton<PlayField>.Instance.transform.InverseTransformPoint(trans.position)  - Rensaren.Singleton<PlayField>.Instance.transform.InverseTransformPoint(collision.contacts[0].point);
                    knockbackAxis.z = 0;
                    knockbackAxis = knockbackAxis.normalized;
                    knockbackTimer = knockbackTime;
                    if (effectKnockback != null)
                    {
                        effectKnockback.Play();
                    }
                }
            }
        }
    }
    #endregion
    #endregion
}
