/*
 * Acts as a destructible boss part that owns a set of turrets and drives them every frame once
 * isEndEntry is true and it is alive and not exploding. CallShot runs a scripted turret action
 * list from turretAction, and CallAttackLock can block it. Explosion runs the full death sequence:
 * score, effect, invincibility, item drop, the "dead" animation, a delay, notice to the parent
 * boss, deactivation and the explosionCall event. ExplosionOnly plays only the effect,
 * invincibility, animation and deactivation. isExplosion guards both sequences and stops turret
 * updates and new shots, and Resurrection clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using shooting;
using UnityEngine.Events;

public class BossSubWeapon : ObjectCharacter
{
    #region 変数宣言

    [Tooltip("メイン側の体力と合計するか")]
    public bool isMixLife = true;

    /// <summary>
    /// 爆発済みなら true
    /// </summary>
    public bool isExplosion;

    /// <summary>
    /// 各砲台
    /// </summary>
    [SerializeField] BossTurret[] turretList;
    /// <summary>
    /// Stored by CallShot and read by the running IECallBullet, so a later CallShot replaces them
    /// for a sequence still in progress.
    /// </summary>
    private Scriptableobject_Shot shotData;
    private GameObject bulletArea;
    /// <summary>
    /// Passed to every turret's UpdateTurret each frame and replaced by each accepted CallShot.
    /// </summary>
    public GameObject lookObj;

    /// <summary>
    /// 爆破後 GameObjectのactiveを切るまでのディレイ
    /// </summary>
    [Header("爆破後 GameObjectのactiveを切るまでのディレイ")]
    public float disableDelay = 0.9f;

    /// <summary>
    /// 発生する位置のずらし幅
    /// </summary>
    [Header("爆発エフェクトの発生位置のずらし幅")]
    public GameObject shiftWidth;

    /// <summary>
    /// 位置のずれ幅
    /// </summary>
    [Header("爆発エフェクトの発生位置のずれ幅（オブジェクトから見た上方向のみ）")]
    public float upHeight = 30.0f;

    /// <summary>
    /// エフェクトの回転設定を親準拠にするかどうか
    /// </summary>
    [SerializeField]
    [Header("爆発エフェクトの回転設定を親と同じにするか")]
    private bool withEffExplosionRotation = true;

    /// <summary>
    /// ドロップアイテム設定
    /// </summary>
    [SerializeField, Header("ドロップアイテム設定")] ItemType[] dropItems;

    /// <summary>
    /// itemドロップさせる親
    /// </summary>
    [SerializeField, Header("アイテムドロップの親(未設定ならこのオブジェクト)")] Transform transItemDropParent;

    [SerializeField]
    [Header("BossSubWeapon の設定")]
    BossAnimator turretAnimator;

    [SerializeField]
    BossAnimator modelAnimator;

    /// <summary>
    /// 砲台単体攻撃の設定
    /// </summary>
    [SerializeField]
    ScriptableObject_BossTurretAction turretAction;

    /// <summary>
    /// 爆発エフェクトだけの親
    /// </summary>
    private Transform transEffExplosionParent;

    /// <summary>
    /// 親のボス設定
    /// </summary>
    private BossParameterBase parentBoss;
    /// <summary>
    /// 親のボス設定の配列番号
    /// </summary>
    private int parentBossArrayId;

    /// <summary>
    /// 体力
    /// </summary>
    public float thisLIfe
    {
        get
        {
            // Negative life reads as zero, e.g. life of -5 returns 0.
            if (life <= 0)
                return 0;

            return life;
        }
    }

    /// <summary>
    /// 登場まで true にする(これが false だと攻撃無し)
    /// </summary>
    public bool isEndEntry { get; set; }

    /// <summary>
    /// サブウェポンの取り扱いの指定。true でサブ武器の登場時攻撃を防ぐ。false で防がない。
    /// </summary>
    public bool isLockAttack { get; protected set; }

    /// <summary>
    /// Invoked at the very end of IEExplosion, after the object is already inactive; ExplosionOnly
    /// never calls it.
    /// </summary>
    [SerializeField]
    UnityEvent explosionCall;

    #endregion

    /// <summary>
    /// Effect played by ExplosionOnly instead of explosionEffId.
    /// </summary>
    public int explosionOnlyEffectID;

    #region 基本処理

    protected override void Awake()
    {
        base.Awake();

        isEndEntry = false; // この変数は明示的に true に切り替えてもらう。そうでない限り予期せぬ砲台攻撃を防ぐ。

        isExplosion = false;

        // The effect parent is a sibling under this object's parent, not a child, so effects keep
        // playing after this object is deactivated; OnDestroy removes it.
        transEffExplosionParent = new GameObject(this.name + "_ExplosionParent").transform;
        this.transEffExplosionParent.SetParent(this.trans.parent);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (transEffExplosionParent != null)
            Destroy(transEffExplosionParent.gameObject);
    }

    /// <summary>
    /// 復活処理
    /// </summary>
    public override void Resurrection()
    {
        base.Resurrection();

        isExplosion = false;
    }

    /// <summary>
    /// 破壊時の処理。
    /// </summary>
    public override void Explosion()
    {
        // IEExplosion sets isExplosion before its first yield, and StartCoroutine runs up to that
        // point at once, so a second call in the same frame already returns here.
        if (isExplosion) {
            return;
        }

        StartCoroutine(IEExplosion());
    }

    IEnumerator IEExplosion()
    {
        isExplosion = true;

        // スコア 加算がonならスコア加算
        if (this.explosionAddScore > 0)
        {
            // Each player present gets the full explosionAddScore, so with two players the bonus
            // is added twice.
            if (ObjectPlayer<Player1>.instance != null)
                PlayerInfo.p1_score += explosionAddScore;

            if (ObjectPlayer<Player2>.instance != null)
                PlayerInfo.p2_score += explosionAddScore;
        }

        //EXPLOSION1 を破壊した瞬間に起爆・着弾時のエフェクト
        CallEffect(this.explosionEffId);

        // A float.MaxValue duration keeps the part from taking hits for the rest of the death
        // sequence.
        Invincible(float.MaxValue, false);

        // アイテムドロップ
        if (enableItemDrop && dropItems != null && dropItems.Length > 0)
        {
            // データ配列
            UnityEngine.Vector3 dropAxis = ObjectItem.GetDropItemAxis(this);

            // アイテム化して落とす
            ObjectItem.CreateItemObject(dropItems, transItemDropParent == null ? this.trans.position : this.transItemDropParent.position, dropAxis);
        }
        
        // 1フレームだけ処理止める。
        yield return null;

        // パーツの爆発アニメーション
        if (modelAnimator != null)
        {
            // The current state is captured first so the loop below can wait until the animator
            // has left it and is playing "dead". The next loop then waits for that clip to finish.
            AnimatorStateInfo modelinfo = modelAnimator.getAnimatorStateInfo;
            modelAnimator.AnimatorAnim(0, "dead", true, false);
            while (modelinfo.fullPathHash == modelAnimator.getAnimatorStateInfo.fullPathHash || !modelAnimator.isPlay) {
                yield return null;
            }

            // アニメーション 再生中か？
            while (modelAnimator.isAnimation)
                yield return null;
        }

        // 発動してから SetActive(false) されるまでにディレイ
        yield return new WaitForSeconds(this.disableDelay);

        // 登録しているボスに撃破通知
        if (this.parentBoss != null)
            this.parentBoss.OnExplotionSubWeapon(this.parentBossArrayId);

        // Deactivation stops this coroutine only at its next yield, so the event below still fires
        // in this step.
        this.gameObject.SetActive(false);

        if (explosionCall != null) {
            explosionCall.Invoke();
        }
    }

    public void ExplosionOnly() {
        if (isExplosion) {
            return;
        }
        // Shares the isExplosion guard with Explosion, so only one of the two sequences can ever
        // run until Resurrection.
        StartCoroutine(IEExplosionOnly());
    }

    IEnumerator IEExplosionOnly() {
        isExplosion = true;

        CallEffect(explosionOnlyEffectID);

        Invincible(float.MaxValue, false);

        // 1フレームだけ処理止める。
        yield return null;

        // 爆発アニメーション
        if (modelAnimator != null) {
            AnimatorStateInfo modelinfo = modelAnimator.getAnimatorStateInfo;
            modelAnimator.AnimatorAnim(0, "dead", true, false);
            while (modelinfo.fullPathHash == modelAnimator.getAnimatorStateInfo.fullPathHash || !modelAnimator.isPlay) {
                yield return null;
            }

            // アニメーション 再生中か？
            while (modelAnimator.isAnimation)
                yield return null;
        }

        // 発動してから SetActive(false) されるまでにディレイ
        yield return new WaitForSeconds(this.disableDelay);

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 親ボス側の設定
    /// </summary>
    /// <param name="boss"></param>
    /// <param name="id"></param>
    public void SetParentBoss(BossParameterBase boss, int id)
    {
        this.parentBoss = boss;
        this.parentBossArrayId = id;
    }

    public void CallAnimator(string animName)
    {
        // Requests on an inactive part are ignored; turretAnimator must be assigned while
        // modelAnimator is optional.
        if (!this.gameObject.activeSelf)
            return;

        this.turretAnimator.AnimatorAnim(0, animName, true);
        if (modelAnimator != null)
            this.modelAnimator.AnimatorAnim(0, animName, true);
    }

    public void CallAnimatorReverse(string animName)
    {
        if (!this.gameObject.activeSelf)
            return;

        this.turretAnimator.ReversePlay(0, animName, true);

        if (modelAnimator != null)
            this.modelAnimator.ReversePlay(0, animName, true);
    }

    public void CallShot(int _id, Scriptableobject_Shot _shotData, GameObject _bulletArea, GameObject _lookObj)
    {
        // Requests are dropped while inactive, exploding or locked; none of the passed values are
        // stored in that case.
        if (!this.gameObject.activeSelf || isExplosion || isLockAttack)
            return;

        this.shotData = _shotData;
        this.bulletArea = _bulletArea;
        this.lookObj = _lookObj;

        // 砲台単体攻撃
        StartCoroutine(IECallBullet(_id));
    }

    public void CallEffect(int _explosionEffId)
    {
        // The effect parent is not a child, so its position, rotation and scale are copied from
        // this object before every effect.
        transEffExplosionParent.position = this.trans.position;
        transEffExplosionParent.rotation = this.trans.rotation;
        transEffExplosionParent.localScale = this.trans.localScale;

        // With shiftWidth set, the effect is offset by the vector from this object to shiftWidth;
        // otherwise it is raised by upHeight along the object's up axis.
        if (shiftWidth != null)
            EffectManager.CallWithBoss(_explosionEffId, transEffExplosionParent, shiftWidth.transform.position - transEffExplosionParent.transform.position, withEffExplosionRotation); // 発生位置から ずらした位置で 表示
        else
            EffectManager.CallWithBoss(_explosionEffId, transEffExplosionParent, this.upHeight, withEffExplosionRotation); // オブジェクトから upHeight 分だけずらした位置で 表示
    }

    public void CallAttackLock() {
        isLockAttack = true;
    }

    public void CallAttackUnLock() {
        isLockAttack = false;
    }

    /// <summary>
    /// Runs a three-phase loop per action. It picks the first unplayed action whose Time has been
    /// reached, fires all of its turret actions once, and waits until none of those turrets reports
    /// isTurretAction. It then waits a frame plus waitTime and counts the action done. The loop
    /// ends when every action in the list has finished. For example, with actions at Time 0 and 2,
    /// the first starts right away, and the second starts once 2 seconds have passed and the first
    /// is done.
    /// </summary>
    IEnumerator IECallBullet(int id)
    {
        // An id outside turretAction.actionList ends the sequence silently.
        if (id < 0 || id >= turretAction.actionList.Count)
            yield break;

        ActionList actionList = turretAction.actionList[id];
        Action? actionData = null;
        float delta = 0;
        int Cnt = 0, maxCnt = actionList.actions.Count;

        bool isPlay = false;
        bool isShot = false;

        List<int> endCallActions = new List<int>();

        float oldTime = Time.time;

        // アクション
        yield return null;

        while (Cnt < maxCnt)
        {
            if (!isPlay)
            {
                // 呼び出してないものから開始
                for (int i = 0; i < actionList.actions.Count; i++)
                {
                    // endCallActions keeps an action from being picked twice, and list order
                    // breaks ties between actions that are due at once.
                    if (!endCallActions.Contains(i) && actionList.actions[i].Time <= delta)
                    {
                        actionData = actionList.actions[i];
                        isPlay = true;
                        endCallActions.Add(i);
                        break;
                    }
                }
            }
            else if (!isShot)
            {
                for (int j = 0; j < actionData.Value.turretActions.Count; j++)
                {
                    // turretID indexes turretList directly, and each turret receives its own
                    // action id, bullet id and startWait.
                    turretList[actionData.Value.turretActions[j].turretID].CallShot(actionData.Value.turretActions[j].turretActionID,
                        shotData,
                        actionData.Value.turretActions[j].B_ID(),
                        bulletArea,
                        lookObj,
                        actionData.Value.turretActions[j].startWait);
                }

                isShot = true;
            }
            else
            {
                bool isWaiting = false;
                for (int i = 0; i < actionData.Value.turretActions.Count; i++)
                {
                    if (this.turretList[actionData.Value.turretActions[i].turretID].isTurretAction)
                    {
                        isWaiting = true;
                        break;
                    }
                }

                if (!isWaiting)
                {
                    float waittime = actionData.Value.waitTime;
                    isPlay = false;
                    isShot = false;
                    Cnt++;

                    actionData = null;

                    // アクション
                    yield return null;

                    yield return new WaitForSeconds(waittime);

                }
            }

            // delta grows by real elapsed time each pass, including the waitTime above, so waits
            // count toward later actions' start Time.
            delta += Mathf.Abs(oldTime - Time.time);
            oldTime = Time.time;

            yield return null;
        }

    }
    #endregion

    protected virtual void Update()
    {
        if (isExplosion)
            return;

        if (!isEndEntry)
            return;

        if (life <= 0)
            return;

        // The earlier returns mean the second argument is always true when it reaches the turrets.
        for (int i = 0; i < this.turretList.Length; i++)
            this.turretList[i].UpdateTurret(lookObj, isEndEntry && !isExplosion, false);
    }

}
