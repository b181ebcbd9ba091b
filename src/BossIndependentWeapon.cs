/*
 * Drives a breakable, independent boss part. Animation events play its sequence and model
 * animators, pick random attacks from a rotating list of patterns, and fire turret actions through
 * a coroutine. Explosion awards score, drops items, plays an effect and the "dead" animation, then
 * waits and deactivates the object. The isExplosion flag is shared state: once set, it blocks
 * further animation calls and pattern picks, and OnEnable clears it so the part can be reused.
 * Awake creates a separate effect parent that OnDestroy removes, and Update can remove or redirect
 * the part once its animation has started and it leaves the screen.
 */
using UnityEngine;
using System;

using System.Collections;
using System.Collections.Generic;

// ================================================================
// BOSS の部位破壊部分・独立武器の処理
// ================================================================
#region Class BossIndependentWeapon
public class BossIndependentWeapon : ObjectCharacter
{
    #region SerializeField
    //========================================
    // Editor セットアップ設定
    //----------------------------------------
    [SerializeField, Header("BossIndependentWeapon (独立武器) の設定")]
    private BossAnimator animatorSeque;
    /// <summary>
    /// animatorModel is an optional second animator that mirrors the sequence animator, and every
    /// path that uses it checks it for null first.
    /// </summary>
    [SerializeField]
    private BossAnimator animatorModel;
    [SerializeField]
    private BossParameterBase parentBoss;
    /// <summary>
    /// parentBoss supplies lookObj and the bullet area for shots, and the bullet manager cleared on
    /// explosion. It can also be set from script through SetParentBoss.
    /// </summary>
    [SerializeField]
    private Scriptableobject_Shot shotData;
    [SerializeField]
    private ScriptableObject_BossTurretAction turretAction;
    /// <summary>
    /// Each turret action in IECallBullet picks its turret from this array by turretID.
    /// </summary>
    [SerializeField]
    private BossTurret[] turretList;
    /// <summary>
    /// IwAnimatorCall_Pattern_Ex walks these entries in order and picks one animation name at
    /// random from the current entry's someField.
    /// </summary>
    [SerializeField]
    private BossParameter2nd.GenericList[] patternList;
    [SerializeField]
    private AnimatorFunction.OnCall onExplosion;
    /// <summary>
    /// IwAnimatorFunc invokes these callbacks by index from animation events.
    /// </summary>
    [SerializeField]
    private AnimatorFunction.OnCall[] onAnimatorFunc;
    [SerializeField, Header("ドロップアイテム設定")]
    private shooting.ItemType[] dropItems;

    [SerializeField, Header("アイテムドロップの親(未設定ならこのオブジェクト)")]
    private Transform transItemDropParent;
    [SerializeField, Header("爆発エフェクトの親にしたいTransform(未設定ならこのオブジェクト)")]
    private Transform transEffExplosionBase;

    // 爆発エフェクトの設定
    [Header("爆発エフェクトの発生位置のずれ幅（オブジェクトから見た上方向のみ）")] public float upHeight = 30;
    [SerializeField, Header("爆発エフェクトの回転設定を親と同じにするか")] private bool withEffExplosionRotation = true;
    //----------------------------------------
    [SerializeField, Header("アニメーション起動後 画面外に出ると自動で消滅させるか")]
    private bool deleteToScreenOut = false;
    [SerializeField, Header("deleteToScreenOutを使用する際の画面内判定の画面幅倍率")]
    private float deleteScreenBorder = 1;
    
    /// <summary>
    /// When this name is empty, leaving the screen deactivates the object outright.
    /// OnBecameInvisible empties it once the object has been rendered at least once.
    /// </summary>
    [SerializeField, Header("deleteToScreenOutのフラグが成立した際以下のアニメで消滅を差し替える")]
    private string screenOutAnimName;
    [SerializeField, Header("爆発時にリフレッシュ処理を呼ぶか")]
    private bool explosionRefresh = false;
    // 非表示までの待機時間
    [Header("非表示までの待機時間をdeadモーションと同期させるか(false時はExplosionDereteDelayを参照)")]
    public bool isDeleteDelayWithDeadMotion = true;
    #endregion

    // 爆発エフェクトを出すオブジェクト
    private Transform transEffExplosionParent;

    /// <summary>
    /// bulletArea and lookObj are refreshed from parentBoss on each IwAnimatorShot and passed to
    /// every turret shot.
    /// </summary>
    private GameObject bulletArea = null;
    private GameObject lookObj = null;

    /// <summary>
    /// patternId is the index of the next patternList entry. It wraps to 0 after the last entry and
    /// is reset on enable.
    /// </summary>
    private int patternId = 0;

    /// <summary>
    /// isExplosion is set during the explosion or on screen-out removal. Once set, IwAnimatorCall
    /// and its variants, Explosion, and the pattern picks all return early.
    /// </summary>
    private bool isExplosion = false;
    /// <summary>
    /// isActiveAnim only ever becomes true here, on the first IwAnimatorCall that gets through.
    /// Update's screen-out check waits for it.
    /// </summary>
    private bool isActiveAnim = false;

    private  bool isVisible = false;



    /// <summary>
    /// override
    /// </summary>
    #region [override] Awake()
    protected override void Awake()
    {
        base.Awake();
        // The effect parent is created as a sibling rather than a child, so deactivating this
        // object at the end of the explosion does not deactivate anything placed under it.
        GameObject objEffExplosionParent = new GameObject(name + "_ExplosionParent");
        transEffExplosionParent = objEffExplosionParent.transform;
        transEffExplosionParent.SetParent(trans.parent);
    }
    #endregion

    #region [override] OnDestroy()
    protected override void OnDestroy() {
        base.OnDestroy();
        // 爆発エフェクト用のオブジェクトを削除
        if (transEffExplosionParent != null) {
            // Because the effect parent is not a child, it would remain in the scene after this
            // object is destroyed unless it is removed here.
            Destroy(transEffExplosionParent.gameObject);
        }
    }
    #endregion

    #region [override] OnEnable()
    protected override void OnEnable()
    {
        base.OnEnable();
        // Explosion calls Invincible with float.MaxValue, and this call passes 0. Together with
        // the resets below, re-enabling restarts the weapon at full life from its first pattern
        // with the explosion flag cleared.
        Invincible(0, false);
        isExplosion = false;
        patternId = 0;
        life = lifeMax;

        PlayMeshEffectDefault();
    }
    #endregion

    #region Update()
    void Update()
    {
        if (isActiveAnim == false) { return; }
        if (deleteToScreenOut == false) { return; }
        // This check runs every frame while the object is off screen. With a screen-out animation
        // set, that animation is therefore requested again each frame until the object is back on
        // screen or removed.
        if (Rensaren.Singleton<CameraRect>.Instance.JudgeInScreen(trans.position, deleteScreenBorder) == false)
        {
            if (string.IsNullOrEmpty(screenOutAnimName) == true) {
                // isExplosion is set first so that no further animation runs. Listeners are then
                // told of the explosion without any score, items or effect.
                isExplosion = true;
                CallExplosionMessage();
                gameObject.SetActive(false);
            }
            else {
                IwAnimatorCall(screenOutAnimName);
            }
        }
    }

    /// <summary>
    /// 描画された際に呼ばれる
    /// </summary>
    void OnBecameVisible()
    {
        isVisible = true;
    }

    void OnBecameInvisible()
    {
        if (isVisible == true)
        {
            // もし一度でも描画されていれば（未描画で画面外判定が成るのは生成直後のみと想定）
            // 以後、画面外になる描画アニメを実行しない
            screenOutAnimName = "";
            isVisible = false;
        }
    }
    #endregion

    #region Animation関連処理
    /// <summary>
    /// 第2形態武器アニメSTART
    /// </summary>
    public void IwAnimatorStart()
    {
        // Reactivating the object also runs OnEnable, which clears isExplosion. Without that,
        // IwAnimatorCall would refuse the entry animation.
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        IwAnimatorCall("entry");
    }

    public void IwAnimatorFunc(int id)
    {
        // An id out of range or an empty slot is ignored, so an animation event with a bad id does
        // nothing.
        if (onAnimatorFunc != null && 0 <= id && id < onAnimatorFunc.Length && onAnimatorFunc[id] != null)
        {
            onAnimatorFunc[id].Invoke();
        }
    }

    /// <summary>
    /// 第2形態武器アニメ再生
    /// </summary>
    public void IwAnimatorCall(string animName)
    {
        // IEExplosion requests "dead" just before it sets isExplosion, so that call still passes
        // this guard.
        if (gameObject.activeSelf == false || isExplosion == true)
        {
            return;
        }
        // Animator errors are logged instead of thrown. If the sequence animator throws, the model
        // animator is skipped and isActiveAnim stays unchanged.
        try
        {
            animatorSeque.AnimatorAnim(0, animName);
            if (animatorModel != null)
            {
                animatorModel.AnimatorAnim(0, animName);
            }
            if (isActiveAnim == false)
            {
                isActiveAnim = true;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }
    }
    /// <summary>
    /// IwAnimatorCall_Seque uses the same guards as IwAnimatorCall, but drives only the sequence
    /// animator and never sets isActiveAnim.
    /// </summary>
    public void IwAnimatorCall_Seque(string animName)
    {
        if (gameObject.activeSelf == false || isExplosion == true)
        {
            return;
        }
        try
        {
            animatorSeque.AnimatorAnim(0, animName);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }
    }
    public void IwAnimatorCall_Model(string animName)
    {
        if (gameObject.activeSelf == false || isExplosion == true || animatorModel == null)
        {
            return;
        }
        try
        {
            animatorModel.AnimatorAnim(0, animName);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }
    }
    /// <summary>
    /// IwAnimatorCall_Model_Reverse plays the named state backwards on the model animator only,
    /// under the same guards as IwAnimatorCall_Model.
    /// </summary>
    public void IwAnimatorCall_Model_Reverse(string animName)
    {
        if (gameObject.activeSelf == false || isExplosion == true || animatorModel == null)
        {
            return;
        }
        try
        {
            animatorModel.ReversePlay(0, animName);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }
    }
    #endregion

    #region 攻撃処理(アニメーションイベントで叩く場所)
    /// <summary>
    /// 第2形態武器アニメランダム再生者
    /// </summary>
    public void IwAnimatorCall_Pattern(string delayTimeSplit)
    {
        if (isExplosion == true)
        {
            return;
        }
        // delayTimeSplit is a comma-separated list of numbers, and the delay is a random value
        // between its smallest and largest. For example, "0.5,2" waits 0.5 to 2 seconds, and "1"
        // waits exactly 1. A parse error is logged and leaves the delay at 0.
        float delay = 0;
        try
        {
            if (string.IsNullOrEmpty(delayTimeSplit)==false)
            {
                string[] delays = delayTimeSplit.Split(',');
                float[] dv = new float[delays.Length];
                for (int i = 0;i< dv.Length;i++) {
                    dv[i] = float.Parse(delays[i]);
                }
                delay = UnityEngine.Random.Range(Mathf.Min(dv), Mathf.Max(dv));
            }
        }
        catch(System.Exception ex) {
            Debug.LogError(ex);
        }
        if (0< delay)
        {
            // A positive delay defers the pick through Invoke by method name.
            // IwAnimatorCall_Pattern_Ex checks isExplosion again, because an explosion can start
            // during the wait.
            Invoke("IwAnimatorCall_Pattern_Ex", delay);
        }
        else
        {
            IwAnimatorCall_Pattern_Ex();
        }
    }
    
    public void IwAnimatorCall_Pattern_Ex()
    {
        if (isExplosion == true)
        {
            return;
        }
        // Entries are taken in order and each entry's options at random. With three entries,
        // successive calls use entries 0, 1, 2, 0 and so on.
        string[] pattern = patternList[patternId].someField;
        int rand = UnityEngine.Random.Range(0, pattern.Length);
        IwAnimatorCall(pattern[rand]);
        patternId++;
        if (patternId >= patternList.Length)
        {
            patternId = 0;
        }
    }
    #endregion

    #region 弾丸射出処理
    /// <summary>
    /// Without a parent boss, the values stored earlier (initially null) are passed to the turrets
    /// instead.
    /// </summary>
    public void IwAnimatorShot(int id)
    {
        if (parentBoss != null)
        {
            lookObj = parentBoss.lookObj;
            bulletArea = parentBoss.get_bulletArea;
        }
        // Each call starts its own coroutine, so overlapping shots run side by side.
        StartCoroutine(IECallBullet(id));
    }

    /// <summary>
    /// IECallBullet loops through three stages. First it picks an unused action whose Time the
    /// elapsed time has reached. Then it fires all of that action's turret actions. Finally it
    /// waits until none of those turrets reports isTurretAction, then pauses for waitTime. It ends
    /// after as many actions as the list holds.
    /// </summary>
    private IEnumerator IECallBullet(int id)
    {
        shooting.ActionList actionList = turretAction.actionList[id];
        shooting.Action? actionData = null;
        float delta = 0;
        int Cnt = 0;
        int maxCnt = actionList.actions.Count;
        bool isPlay = false;
        bool isShot = false;
        // endCallActions holds the indices already played, so each action runs once, chosen by
        // start time rather than list position.
        List<int> endCallActions = new List<int>();

        float oldTime = Time.time;

        yield return null;
        while (Cnt < maxCnt) {
            //アクションを取ってくる工程
            if (isPlay == false) {
                for (int i = 0; i < actionList.actions.Count; i++) {
                    // For example, with actions at Time 0 and 1.5, the first is picked on the
                    // first pass. The second is picked only after the first has finished and delta
                    // has reached 1.5.
                    if (endCallActions.Contains(i) == false && actionList.actions[i].Time <= delta) {
                        actionData = actionList.actions[i];
                        isPlay = true;
                        endCallActions.Add(i);
                        break;
                    }
                }
            }
            //発射工程
            else if (isShot == false) {
                for (int i = 0; i < actionData.Value.turretActions.Count; i++) {
                    // Each turret action addresses a turret by turretID and passes its action id,
                    // the shot data, its bullet id, the bullet area, the target and its own start
                    // wait.
                    turretList[actionData.Value.turretActions[i].turretID].CallShot(actionData.Value.turretActions[i].turretActionID,shotData, actionData.Value.turretActions[i].B_ID(), bulletArea, lookObj,actionData.Value.turretActions[i].startWait);
                }
                isShot = true;
            }

            //TurretActionの終了を確認する工程
            else {
                bool isPlayReturn = false;

                for (int i = 0; i < actionData.Value.turretActions.Count; i++) {
                    // A single turret that is still busy keeps the whole action in progress.
                    if (turretList[actionData.Value.turretActions[i].turretID].isTurretAction == true) {
                        isPlayReturn = true;
                        break;
                    }
                }
                if (isPlayReturn == false) {
                    float waittime = actionData.Value.waitTime;
                    // The stage flags are cleared so the next pass looks up a new action, but only
                    // after this action's waitTime has been spent.
                    isPlay = false;
                    isShot = false;
                    Cnt++;
                    actionData = null;
                    yield return null;
                    yield return new WaitForSeconds(waittime);
                }
            }

            // delta accumulates game time, including the waitTime pause, because oldTime is only
            // updated after that pause.
            delta += Mathf.Abs(oldTime - Time.time);
            oldTime = Time.time;
            yield return null;
        }
    }
    #endregion

    #region Call処理
    /// <summary>
    /// 爆破モーション(アニメーション再生とシークエンスを同期させる場合は専用(MOTION_DEAD)に設定する事)
    /// </summary>
    public override void Explosion()
    {
        // Only the first call has any effect. The coroutine sets isExplosion before its first
        // yield, so later calls are ignored until OnEnable clears the flag.
        if (isExplosion == false)
        {
            Invincible(float.MaxValue, false);
            StartCoroutine(IEExplosion());
        }
    }
    private IEnumerator IEExplosion()
    {
        // 得点を付与
        if (0 < explosionAddScore)
        {
            // Each player who is present receives the full explosionAddScore.
            if (ObjectPlayer<Player1>.instance != null)
            {
                PlayerInfo.p1_score += explosionAddScore;
            }
            if (ObjectPlayer<Player2>.instance != null)
            {
                PlayerInfo.p2_score += explosionAddScore;
            }
        }
        // アイテムドロップ配置処理
        if (enableItemDrop == true && dropItems != null && dropItems.Length != 0)
        {
            // Items spawn at transItemDropParent when it is set, otherwise at this object.
            Vector3 dropAxis = ObjectItem.GetDropItemAxis(this);
            ObjectItem.CreateItemObject(dropItems, transItemDropParent == null ? trans.position : transItemDropParent.position, dropAxis);
        }

        // エフェクトを再生して、deadアニメを再生する
        try
        {
            CallExplosionEffect(explosionEffId);
            IwAnimatorCall("dead");
            if (animatorSeque != null)
            {
                // Animator.Update(0) evaluates the requested state right away without advancing
                // time.
                animatorSeque.GetAnimator.Update(0);
            }
            if (animatorModel != null)
            {
                animatorModel.GetAnimator.Update(0);
            }
        }
        catch(System.Exception ex)
        {
            Debug.LogError(ex);
        }

        // The flag is set only after "dead" has been requested, because IwAnimatorCall refuses
        // every animation once the flag is true.
        isExplosion = true;

        //爆発時に残弾をクリアする場合
        if (explosionRefresh == true)
        {
            // When explosionRefresh is on, the parent boss's bullet manager clears its bullets as
            // the part explodes.
            parentBoss.get_s_manager.ClearBullet(false);
        }

        //Yield待機
        if (isDeleteDelayWithDeadMotion == true)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            // The wait is the longer of the two animators' current state lengths. For example, a
            // 1.2 s sequence and a 1.8 s model wait 1.8 s. With neither animator set, or on an
            // error, the wait is 0.
            float deadMotionLength = 0;
            try
            {
                if (animatorSeque != null)
                {
                    deadMotionLength = animatorSeque.GetAnimator.GetCurrentAnimatorStateInfo(0).length;
                }
                if (animatorModel != null)
                {
                    float modelLength = animatorModel.GetAnimator.GetCurrentAnimatorStateInfo(0).length;
                    if (modelLength > deadMotionLength)
                    {
                        deadMotionLength = modelLength;
                    }
                }
            }
            catch(System.Exception ex)
            {
                Debug.LogError(ex);
            }
            yield return new WaitForSeconds(deadMotionLength);
        }
        else
        {
            yield return new WaitForSeconds(explosionDereteDelay);
        }
        // Listeners are notified only after the wait, and then the object is deactivated.
        CallExplosionMessage();
        gameObject.SetActive(false);
    }

    // 爆発エフェクトを発生させる
    public void CallExplosionEffect(int _explosionEffId)
    {
        // The effect parent takes position, rotation and scale from transEffExplosionBase when it
        // is set, otherwise from this object, before the effect is spawned under it.
        if (transEffExplosionBase == null)
        {
            transEffExplosionParent.position = trans.position;
            transEffExplosionParent.rotation = trans.rotation;
            transEffExplosionParent.localScale = trans.localScale;
        }
        else
        {
            transEffExplosionParent.position = transEffExplosionBase.position;
            transEffExplosionParent.rotation = transEffExplosionBase.rotation;
            transEffExplosionParent.localScale = transEffExplosionBase.localScale;
            }
        // Bossのオブジェクトの子供のオブジェクトに対して配置するように変更
        EffectManager.CallWithBoss(_explosionEffId, transEffExplosionParent, upHeight, withEffExplosionRotation);
    }

    /// <summary>
    /// 爆発完了メッセージ１(AnimationFunctionで呼ばれる)
    /// </summary>
    public void CallExplosionMessage()
    {
        // CallExplosionMessage is called both when the explosion wait ends and when the object is
        // removed for leaving the screen.
        if (onExplosion != null)
        {
            onExplosion.Invoke();
        }
    }
    #endregion

    /// <summary>
    /// スクリプトから親ゲームオブジェクトからBOSSスクリプトを流し込みたい場合はこの関数を利用
    /// </summary>
    /// <param name="boss"></param>
    public void SetParentBoss(BossParameterBase boss)
    {
        // SetParentBoss replaces the Inspector value, and the next IwAnimatorShot and explosion
        // refresh use it.
        parentBoss = boss;
    }
}
#endregion
